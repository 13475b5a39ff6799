/*
 * A singleton that loads assets from Resources, the local download cache, StreamingAssets, remote
 * URLs and byte bundles stored in Resources. LoadAssetAsy puts a closure on _loadCache, and the
 * coroutine started in Awake drains that queue. Queued loads run back to back, and the coroutine
 * yields a frame only when the queue is empty. A scene loaded from the cache first pulls its _tex,
 * _shader and _prefab bundles through LoadCachedShared, which keeps them in _sharedAssetCache
 * until ClearSharedAsset unloads them. The coroutine loaders report through optional callbacks,
 * and OnFitDevice swaps cutout shaders when the graphics device name matches one fixed string.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 资源加载器 只针对一次性调用的资源类(Prefab Texture, Sounnd so on)
/// </summary>
public class AssetLoader : MBSingleton<AssetLoader>
{
    public const float loadInterval = 0.01f;                        //资源加载间距
    /// <summary>
    /// Pending loads, which OnLoadAssetAsy runs in FIFO order.
    /// </summary>
    private Queue<Action> _loadCache = new Queue<Action>();         //资源加载队列
    /// <summary>
    /// Keyed by the file name passed to LoadCachedShared; once a key is present, later calls for
    /// that name return at once.
    /// </summary>
    private Dictionary<string, AssetBundle> _sharedAssetCache = new Dictionary<string, AssetBundle>();          //加载缓存

    #region Unity API
    //初始化 按帧加载
    public override void Awake()
    {
        base.Awake();
        // Started by string name, so StopCoroutine with the same name can stop it.
        StartCoroutine("OnLoadAssetAsy");
    }
    //资源释放和清理
    public override void OnDestroy()
    {
        base.OnDestroy();
        // Pending loads are discarded, and their callbacks never run.
        _loadCache.Clear();
    }
    #endregion
    /// <summary>
    /// 帧加载
    /// </summary>
    IEnumerator OnLoadAssetAsy()
    {
        // Runs for the object's life; while the queue is not empty, every pending load runs in the
        // same frame without yielding.
        while (true)
        {
            //如果队列中有数据
            if (_loadCache.Count > 0)
            {
                // Invokes the dequeued action, which calls LoadAsset and the caller's callback
                // synchronously.
                _loadCache.Dequeue()();
            }
            else
            {
                yield return null;
            }
        }
    }

    public string GetPatchPath(string name, string path)
    {
        // For example, name "hero" and path "Prefabs/" give "/Prefabs/hero", so path carries its
        // own trailing separator.
        return "/" + path + name;
    }

    /// <summary>
    /// 立即加载资源
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="name"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public T LoadAsset<T>(string name, string path = "") where T : UnityEngine.Object
    {
        // path is joined directly to name, so it must end with '/' when it is not empty; "UI/" +
        // "Panel" loads UI/Panel from Resources.
        T obj = Resources.Load<T>(path + name);
        // Assets that are not GameObjects become null through the as cast, and OnFitDevice returns
        // at once for null.
        OnFitDevice(obj as GameObject);

        return obj;
    }


    /// <summary>
    /// 异步加载
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="name"></param>
    /// <param name="path"></param>
    /// <param name="callback"></param>
    public void LoadAssetAsy<T>(string name, string path, Action<T> callback) where T : UnityEngine.Object
    {
        // The load runs on a later pass of OnLoadAssetAsy, not inside this call; with a null
        // callback, nothing is loaded.
        _loadCache.Enqueue(delegate ()
        {
            if (callback != null)
            {
                callback(this.LoadAsset<T>(name, path));
            }
        });
    }

    /// <summary>
    /// 立即加载场景, 是否叠加加载
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="additive"></param>
    public IEnumerator LoadScene(string fileName, bool additive = true, Action<GameObject> callBack = null)
    {
        LoadSceneMode loadSceneMode = additive ? LoadSceneMode.Additive : LoadSceneMode.Single;
        AsyncOperation async = SceneManager.LoadSceneAsync(fileName, loadSceneMode);
        // Resumes once the scene has finished loading; the callback receives null, not a scene
        // object.
        yield return async;

        if (callBack != null)
        {
            callBack(null);
        }

    }

    public void UnLoadScene(string fileName)
    {
        // Starts an asynchronous unload and does not wait for it.
        SceneManager.UnloadSceneAsync(fileName);
    }

    /// <summary>
    /// 清理场景共享资源
    /// </summary>
    public void ClearSharedAsset()
    {
        foreach (KeyValuePair<string, AssetBundle> kvp in _sharedAssetCache)
        {
            // Unload(true) also destroys every object loaded from these bundles, so anything still
            // using them loses those assets.
            kvp.Value.Unload(true);
        }

        _sharedAssetCache.Clear();
    }

    /// <summary>
    /// 加载本地下载的公共资源
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="callBack"></param>
    /// <returns></returns>
    public IEnumerator LoadCachedShared(string fileName, Action<GameObject> callBack = null)
    {
        string url;
  
        // A bundle already cached under this name is not loaded again.
        if (_sharedAssetCache.ContainsKey(fileName))
        {
           yield break;
        }

        // Shared bundles sit under /Scene/ in the download cache, next to the scene bundle.
        url = AssetPath_C.GetCachedAssetUrl("/Scene/" + fileName);

        WWW www = new WWW(url);
        www.threadPriority = ThreadPriority.Low;
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            // On failure the error is logged and nothing is cached, so a later call tries again.
            Debug.LogError(www.error);
            yield break;
        }

        yield return www.assetBundle;

        // The bundle stays loaded until ClearSharedAsset unloads it.
        _sharedAssetCache[fileName] = www.assetBundle;

    }

    /// <summary>
    /// 加载本地下载的场景资源
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="callBack"></param>
    /// <returns></returns>
    public IEnumerator LoadCachedScene(string fileName, bool additive, Action<GameObject> callBack = null)
    {
        string url = AssetPath_C.GetCachedAssetUrl("/Scene/" + fileName);
        string sharedName = fileName;

        // The three shared bundles are awaited one after another before the scene bundle; fileName
        // "Town" needs Town_tex, Town_shader and Town_prefab.
        yield return StartCoroutine(LoadCachedShared(sharedName + "_tex", null));
        yield return StartCoroutine(LoadCachedShared(sharedName + "_shader", null));
        yield return StartCoroutine(LoadCachedShared(sharedName + "_prefab", null));

        WWW www = new WWW(url);
        www.threadPriority = ThreadPriority.Low;

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            yield break;
        }
        yield return www.assetBundle;

        // The scene is loaded by name once its bundle is open; additive keeps the scenes already
        // loaded.
        if(additive)
        {
            yield return Application.LoadLevelAdditiveAsync(fileName);
        }
        else
        {
            yield return Application.LoadLevelAsync(fileName);
        }


        // Frees the scene bundle but keeps the objects already loaded from it.
        www.assetBundle.Unload(false);

        if (callBack != null)
        {
            callBack(null);
        }

    }


    /// <summary>
    /// 加载本地下载的资源
    /// </summary>
    /// <param name="shortUrl"></param>
    /// <param name="callBack"></param>
    public IEnumerator LoadCachedAsset(string shortUrl, Action<UnityEngine.Object> callBack = null)
    {
        string url = AssetPath_C.GetCachedAssetUrl(shortUrl);
        WWW www = new WWW(url);
        www.threadPriority = ThreadPriority.Low;

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            UnityEngine.Debug.LogError(www.error);
            yield break;
        }

        yield return www.assetBundle;

        if (callBack != null)
        {
            // The callback receives the bundle's mainAsset before the bundle is unloaded below.
            callBack(www.assetBundle.mainAsset);
        }

        // Unload(false) drops the bundle data but keeps the asset already handed over, so the
        // same bundle can be loaded again.
        www.assetBundle.Unload(false);
    }

    /// <summary>
    /// 加载本地安装包里的资源
    /// </summary>
    /// <param name="shortUrl"></param>
    /// <param name="callBack"></param>
    public IEnumerator LoadStreamingAsset(string shortUrl, Action<WWW> callBack = null)
    {
        string url = AssetPath_C.GetStreamingAssetUrl(shortUrl);
        WWW www = new WWW(url);
        // High priority, while the cached loaders use Low.
        www.threadPriority = ThreadPriority.High;

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            // On error only a log is written, and callBack is skipped.
            UnityEngine.Debug.LogError(www.error);
            yield break;
        }

        if (callBack != null)
        {
            callBack(www);
        }

        yield return null;
    }

    /// <summary>
    /// 加载外部连接资源
    /// </summary>
    /// <param name="shortUrl"></param>
    /// <param name="callBack"></param>
    public IEnumerator LoadWWWAsset(string shortUrl, Action<WWW> callBack = null)
    {
        string url = AssetPath_C.GetWWWAssetPath(shortUrl, "assetbundle");

        WWW www = new WWW(url);

        www.threadPriority = ThreadPriority.Normal;

        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            if (callBack != null)
            {
                callBack(www);
            }

            yield break;
        }

        yield return www.assetBundle;

        if (callBack != null)
        {
            callBack(www);
        }
    }

    /// <summary>
    /// 加载远端页面
    /// </summary>
    /// <param name="shortUrl"></param>
    /// <param name="callBack"></param>
    /// <returns></returns>
    public IEnumerator LoadWWWText(string shortUrl, Action<string> callBack = null)
    {
        // A fresh GUID in the query makes each request URL unique, so a cached response is not
        // reused.
        string url = AssetPath_C.GetWWWAssetPath(shortUrl, "txt?" + Guid.NewGuid().ToString());
        WWW www = new WWW(url);

        www.threadPriority = ThreadPriority.Normal;

        // www超时判定
        bool timeOut = false;
        CustomerUpdateMono.Instance.SetTimer(4f, delegate ()
        {
            if (www != null && www.progress == 0)
            {
                timeOut = true;
            }
        });

        // 等待完成或超时
        while (!www.isDone && !timeOut)
        {
            // Polls once per frame until the request finishes or timeOut is set.
            yield return null;
        }

        if (timeOut) // 超时迫使www终止, 返回超时结果
        {
            if (callBack != null)
            {
                // Timeouts and request errors both pass the string "error" to the callback.
                callBack("error");
            }

            // Dispose aborts the request and releases it.
            www.Dispose();
            www = null;
            yield break;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            if (callBack != null)
            {
                callBack("error");
            }
            www.Dispose();
            www = null;
            yield break;
        }

        // Waits one more frame before handing over the text.
        yield return null;

        if (callBack != null)
        {
            callBack(www.text);
        }


        // www所用资源释放
        www.Dispose();
        www = null;
    }

    public string LoadStreamText(string shortUrl)
    {
        // Points into the assets folder of the Android package, which Application.dataPath names;
        // WWW reads jar:file URLs there.
        string url = "jar:file://" + Application.dataPath + "!/assets" + shortUrl;
        WWW www = new WWW(url);
        // Busy-waits on the calling thread until the request completes, which holds up the frame.
        while (!www.isDone)
        {

        }

        return www.text;
    }

    public Texture2D LoadStreamTexture(string shortUrl)
    {
        // Appends .png, so shortUrl is given without an extension.
        string url = "jar:file://" + Application.dataPath + "!/assets" + shortUrl + ".png";
        WWW www = new WWW(url);
        while (!www.isDone)
        {

        }

        return www.texture;
    }


    public IEnumerator LoadLocalBytesAsset(string fileName, Action<GameObject> callBack = null)
    {
        // The bundle is stored as a TextAsset under Resources/AssetBundles, and its raw bytes are
        // opened as a bundle in memory.
        TextAsset txt = Resources.Load("AssetBundles/" + fileName, typeof(TextAsset)) as TextAsset;

        AssetBundleCreateRequest br = AssetBundle.LoadFromMemoryAsync(txt.bytes);

        yield return br;
        UnityEngine.Object prefab;
        // Prefers an asset named "mainAsset" and otherwise falls back to the bundle's mainAsset
        // property.
        if(br.assetBundle.Contains("mainAsset"))
        {
            prefab = br.assetBundle.LoadAsset("mainAsset");
        }
        else
        {
            prefab = br.assetBundle.mainAsset;
        }
        if (prefab != null)
        {
            Instantiate(prefab);
        }

        // Unload(false) keeps the instantiated object while freeing the bundle.
        br.assetBundle.Unload(false);
    }


    #region 资源适配
    /// <summary>
    /// 适配设备
    /// </summary>
    /// <param name="obj"></param>
    public static void OnFitDevice(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        // An exact, case-sensitive comparison of the device name; on any other device the shaders
        // are left as they are.
        if (SystemInfo.graphicsDeviceName.Equals("adreno 205"))
        {
            Helper.ForEachMaterial(obj,
            mat =>
            {
                // Both cutout diffuse variants become Diffuse, and both unlit cutout variants
                // become Unlit/Texture.
                if (mat.shader.name == "Custom/Transparent/Cutout/Diffuse" || mat.shader.name == "Transparent/Cutout/Diffuse")
                {
                    mat.shader = Shader.Find("Diffuse");
                }
                else if (mat.shader.name == "Custom/Unlit/Transparent Cutout" || mat.shader.name == "Unlit/Transparent Cutout")
                {
                    mat.shader = Shader.Find("Unlit/Texture");
                }

            });
        }
    }

    public static void OnFixedShader(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        Helper.ForEachMaterial(obj,
           mat =>
           {
               // Looks each shader up again by its own name and assigns the result back to the
               // material.
               mat.shader = Shader.Find(mat.shader.name);
           }, true);
    }
    #endregion


    public string[] GetPreloadList(string path)
    {
        // Expects PreloadList to hold a JSON array; each element goes through ToString, so
        // ["a","b"] gives { "a", "b" }.
        var content = LoadAsset<TextAsset>("PreloadList", path).text;

        ArrayList ary = MiniJSON.JsonDecode(content) as ArrayList;
        int count = ary.Count;

        string[] list = new string[count];

        for (int i = 0; i < count; i++)
        {
            list[i] = ary[i].ToString();
        }

        return list;
    }



}
