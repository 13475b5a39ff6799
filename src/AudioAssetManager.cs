/*
 * Plays pooled AudioSources and sorts each clip by length: a clip longer than backgroundLength
 * becomes the single background track, and anything shorter is a sound effect. Play loads and
 * caches clips by name, pulls a source from the pool and hands it to RecycleSource, which returns
 * it to the pool either now or on a CustomerUpdateMono timer. timerDict keeps at most one pending
 * timer per source, so a reused source is not returned by an older timer. Muting uses pitch 0
 * driven by the MusicOff and SoundOff save keys, while the SoundOff property silences the whole
 * AudioListener.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 声音资源管理
/// </summary>
public class AudioAssetManager : AssetPoolingBase<AudioAssetManager>
{
    private bool soundOff = false;

    // 缓存
    private Dictionary<string, AudioClip> audioClipCache = new Dictionary<string, AudioClip>();

    public float defaultVolume = 1;
    /// <summary>
    /// With the default of 15, a 20 s clip is background and a 3 s clip is an effect. A clip
    /// exactly 15 s long counts as an effect.
    /// </summary>
    public float backgroundLength = 15; // 背景音乐的长度(少于该长度不视为背景音乐)
    private AudioSource backgroundAs = null; // 当前正在播放的背景音乐
    private const string key_audioSource = "_AudioSource"; // 对象池的key
    /// <summary>
    /// Keyed by AudioSource instance id. The coroutines run on CustomerUpdateMono, so they must be
    /// stopped through that instance.
    /// </summary>
    private Dictionary<int, Coroutine> timerDict = new Dictionary<int, Coroutine>();
    protected override string AssetPath { get { return "Audio/"; } }
    public bool SoundOff
    {
        get
        {
            return soundOff;
        }
        set
        {
            soundOff = value;
            // Global: AudioListener.volume scales every source, background included, independently
            // of the pitch-based muting in Play.
            AudioListener.volume = soundOff ? 0 : defaultVolume;
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    public void Play(string name, bool loop = false, int time = 1)
    {
        //从该文件夹下加载资源
        if (false == audioClipCache.ContainsKey(name))
        {
            Debug.LogWarning("audioclip not preloaded :" + name);

            // A failed load stores null, so later calls skip the load and hit the null-clip branch
            // below every time.
            audioClipCache[name] = AssetLoader.Instance.LoadAsset<AudioClip>(name, AssetPath);
        }

        AudioSource ad = PullOutPool(key_audioSource).GetComponent<AudioSource>();
        ad.clip = audioClipCache[name];
        ad.loop = loop;

        if (ad.clip == null)
        {
            Debug.LogError("audioclip is null :" + name);
            // The source is returned before playing, so a missing clip does not keep a pooled
            // object out of the pool.
            PushInPool(ad.GetComponent<AssetPoolingItem>());
            return;
        }
        float length = ad.clip.length;
        // 长度大于back长度,认为是背景音乐
        if (length > backgroundLength)
        {
            if (backgroundAs)
            {
                // Only one background track exists at a time: the previous one is stopped and
                // pooled immediately.
                RecycleSource(backgroundAs, 0);
            }
            //从缓存中读取背景音乐开关状态

            ad.pitch = SaveDataHelper.GetBool(SaveDataKeys_C.MusicOff) ? 0 : 1;
            backgroundAs = ad;
            backgroundAs.Play();
            if (!loop)
            {
                // Looping background music gets no timer and stays until another background clip
                // or a Stop call replaces it.
                RecycleSource(backgroundAs, length);
            }
        }
        else
        {
            ad.pitch = SaveDataHelper.GetBool(SaveDataKeys_C.SoundOff) ? 0 : 1;
            if (!loop)
            {
                ad.PlayOneShot(ad.clip);  // 非背景音乐可以使用,不会打断后续音乐的播放。
                // Pooled after the clip's own length, e.g. 3 s for a 3 s clip.
                RecycleSource(ad, length);
            }
            else
            {
                ad.Play();
                // A looping effect lasts 'time' seconds, not the clip length. Time 5 keeps a 1 s
                // loop going five times, and time 0 recycles it at once without sound.
                RecycleSource(ad, time);
            }
        }
    }

    /// <summary>
    /// Names played through CheckPlay. An entry blocks replays until Stop clears the list or
    /// Stop(name) removes it.
    /// </summary>
    List<string> checkList = new List<string>();
    /// <summary>
    /// 每种音效单独检查
    /// </summary>
    public void CheckPlay(string name, bool loop = false, int time = 1)
    {
        if (checkList.Contains(name))
        {
            return;
        }
        checkList.Add(name);
        Play(name, loop, time);
    }

    /// <summary>
    /// 检查指定声音是否正在播放
    /// </summary>
    public bool IsPlaying(string name)
    {
        // GetComponentsInChildren skips inactive objects by default, so only sources on active
        // objects under this manager are checked.
        AudioSource[] allcomponets = GetComponentsInChildren<AudioSource>();
        for (int i = 0, max = allcomponets.Length; i < max; i++)
        {
            if (name == allcomponets[i].clip.name && allcomponets[i].isPlaying)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 计时器,时间到了以后 会被回收对象池.如果直接设置为0,会立即回收对象池(不播放).
    /// </summary>
    /// <param name="t"></param>
    private void RecycleSource(AudioSource ad, float t)
    {
        int instanceID = ad.GetInstanceID();
        // Dropping any pending timer first means only the latest schedule decides when this source
        // is pooled.
        if (this.timerDict.ContainsKey(instanceID))
        {
            CustomerUpdateMono.Instance.StopCoroutine(this.timerDict[instanceID]);
            this.timerDict.Remove(instanceID);
        }
        // Approximately treats tiny values as zero, so t of 0 stops and pools the source at once.
        if (Mathf.Approximately(t, 0))
        {
            ad.Stop();
            this.PushInPool(ad.GetComponent<AssetPoolingItem>());
            // A pooled source is no longer the background: once reused, Play would stop it.
            if (backgroundAs == ad)
                backgroundAs = null;
        }
        else
        {
            // Runs on scaled time (realTime false), so Time.timeScale 0 also delays the return to
            // the pool.
            this.timerDict.Add(instanceID, CustomerUpdateMono.Instance.SetTimer(t, delegate
            {
                ad.Stop();
                this.PushInPool(ad.GetComponent<AssetPoolingItem>());
                if (backgroundAs == ad)
                    backgroundAs = null;
            }
            , false));
        }
    }

    // 停止所有播放中的声音
    public void Stop()
    {
        AudioSource[] allcomponets = GetComponentsInChildren<AudioSource>();
        for (int i = 0, max = allcomponets.Length; i < max; i++)
        {
            RecycleSource(allcomponets[i], 0);
        }
        checkList.Clear();
    }

    public void Stop(string name)
    {
        AudioSource[] allcomponets = GetComponentsInChildren<AudioSource>();
        for (int i = 0, max = allcomponets.Length; i < max; i++)
        {
            if (name == allcomponets[i].clip.name)
            {
                RecycleSource(allcomponets[i], 0);
                // Only the first source whose clip has this name is recycled.
                break;
            }
        }
        // Also drops CheckPlay entries that carry a folder prefix, e.g. 'ui/click' for name
        // 'click'.
        checkList.RemoveAll(n => n == name || n.EndsWith("/" + name));
    }

    public bool IsPlayBackground
    {
        get
        {
            if (backgroundAs == null || backgroundAs.isPlaying == false)
                return false;

            return true;
        }
    }

    public bool PauseBackground
    {
        set
        {
            if (backgroundAs != null)
            {
                // Pitch 0 halts the track without releasing it. Passing false sets pitch 1
                // regardless of the MusicOff setting.
                backgroundAs.pitch = value ? 0 : 1;
            }
        }
    }


    public void SetScale(float scale, bool excepteBackground = true)
    {
        AudioSource[] allcomponets = GetComponentsInChildren<AudioSource>();
        for (int i = 0, max = allcomponets.Length; i < max; i++)
        {
            if (excepteBackground)
            {
                if (backgroundAs != null && allcomponets[i] == backgroundAs)
                    continue;
            }
            // Pitch changes speed and tone, so a scale of 0.5 plays sources at half speed. The
            // background track is skipped by default.
            allcomponets[i].pitch = scale;
        }
    }

    public override void InitPool(int minCount = 10)
    {
        base.InitPool(minCount);
        // Each object gets an AudioSource and an AssetPoolingItem, which Play and PushInPool look
        // up by component.
        for (int i = 0; i < minCount; i++)
        {
            GameObject go = new GameObject(key_audioSource);
            AudioSource ad = go.AddComponent<AudioSource>();
            PushInPool(go.AddComponent<AssetPoolingItem>());
        }
    }
}
