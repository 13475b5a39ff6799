/*
 * Wraps the first legacy Animation component found under this object and drives its named clips.
 * It can play, cross-fade or queue them with a layer, wrap mode and speed, sample a single pose,
 * pause them, or run a clip on unscaled time. Most methods return quietly, or return 0, when the
 * component, the name or the clip state is missing. CrossAnimation also skips names held in an
 * ignore list. Freeze holds the current pose of a clip through Sample, which stops all playback
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationController : MonoBehaviour
{
    private const string TAG = "AnimationController";

    /// <summary>
    /// Awake assigns this from the children, the object itself included, so a value set in the
    /// Inspector is replaced.
    /// </summary>
    public Animation _animation;
    /// <summary>
    /// Gates Freeze only; Awake sets it back to true.
    /// </summary>
    public bool canFreeze = true;
    
    /// <summary>
    /// Holds names that CrossAnimation refuses to start; it may hold duplicates because AddIgnore
    /// appends without checking.
    /// </summary>
    private List<string> ignoreList = new List<string>();

    void Awake()
    {
        _animation = GetComponentInChildren<Animation>();
        canFreeze = true;
    }
    public void Stop(string animName)
    {
        if(_animation != null)
        {
            _animation.Stop(animName);
        }
    }
    
    public void StopAll()
    {
        if(_animation != null)
        {
            _animation.Stop();
        }
    }

    /// <summary>
    /// Holds the clip at its current point, because Sample stops playback and poses the clip there.
    /// For a looping clip normalizedTime can pass 1, and Sample clamps it, so 2.3 poses the last
    /// frame.
    /// </summary>
    public void Freeze(string name)
    {
        if(canFreeze && _animation != null)
        {
            Sample(name, _animation[name].normalizedTime);
            Debug.Log(TAG+" Freeze:"+name);
        }
    }

    public void PauseAll(bool b)
    {
        // Sets every clip state, so a custom speed from SetSpeed or PlayAnimation becomes 1 on
        // resume.
        foreach (AnimationState item in _animation)
        {
            item.speed = b ? 0 : 1;
        }
    }

    public bool IsPlayting(string name)
    {
        return _animation.IsPlaying(name);
    }

    public float CurrrentTime(string name)
    {
        return _animation[name].time;
    }

    public void AddIgnore(params string[] names)
    {
        ignoreList.AddRange(names);
    }

    public void RemoveIgnore(params string[] names)
    {
        foreach (var item in names)
        {
            // List.Remove drops one match per call, so the loop clears every copy.
            while(ignoreList.Contains(item))
            {
                ignoreList.Remove(item);
            }
        }
    }

	/// <summary>
	/// 动作平滑过度
	/// </summary>
	/// <param name="animationName">Animation name.</param>
	/// <param name="mode">Mode.</param>
	/// <param name="layer">Layer.</param>
    /// <param name="fadeTime"></param>
	/// <param name="speed">Speed.</param>
    public void CrossAnimation(string animationName, WrapMode mode = WrapMode.Loop, int layer = 0, float fadeTime=0.5f, float speed = 1.0f) {
        if (_animation == null) {
			return;
		}
		
		if (string.IsNullOrEmpty (animationName)) {
			return;
		}
		
		if (_animation [animationName] == null) {
            return;
		}

        // Only this method checks the ignore list; PlayAnimation, Sample and CrossFadeQueued still
        // run ignored names.
        if(ignoreList.Contains(animationName))
        {
            return;
        }

            _animation[animationName].layer = layer;
            _animation[animationName].wrapMode = mode;
            _animation[animationName].speed = speed;
            _animation[animationName].weight = 1.0f;
            // Fades this clip in over fadeTime seconds and fades other clips on the same layer
            // out.
            _animation.CrossFade(animationName, fadeTime);
        Debug.Log(TAG+" CrossAnimation:" + animationName);
	}


    public void PlayAnimation(string animationName, WrapMode mode = WrapMode.Loop, int layer = 0, float speed = 1.0f)
    {

        if (_animation == null) {
            return;
        }

        if (string.IsNullOrEmpty(animationName))
        {
            return;
        }

        if (_animation[animationName] == null)
        {
            return;
        }
        
        _animation[animationName].layer = layer;
        _animation[animationName].wrapMode = mode;
        _animation[animationName].speed = speed;
        _animation[animationName].weight = 1.0f;
        _animation[animationName].blendMode = AnimationBlendMode.Blend;
        // Play switches at once, stopping other clips on the same layer, unlike the fade in
        // CrossAnimation.
        _animation.Play(animationName);
    }

    public void Sample(string animationName, float offset)
    {
        if (_animation == null)
        {
            return;
        }
        
        if (string.IsNullOrEmpty(animationName))
        {
            return;
        }

        if (_animation[animationName] == null)
        {
            return;
        }

        // Offset is a fraction of the clip length, clamped to 0..1; with a 2 s clip, 0.25 gives a
        // time of 0.5 s.
        if (offset < 0)
        {
            offset = 0;
        }

        if (offset > 1)
        {
            offset = 1;
        }

        // Stopping first keeps other running clips from blending into the sampled pose.
        if (_animation.isPlaying)
        {
            _animation.Stop();
        }

        _animation[animationName].weight = 1.0f;
        _animation[animationName].time = _animation[animationName].length * offset;
        _animation[animationName].enabled = true;
        _animation.Sample();
        // Disabling the state after the sample leaves the pose in place without the clip advancing
        // on later frames.
        _animation[animationName].enabled = false;
    }

    public float AnimationLength(string animationName)
    {
        if (_animation == null)
        {
            return 0;
        }

        if (string.IsNullOrEmpty(animationName))
        {
            return 0;
        }

        if (_animation[animationName] == null)
        {
            return 0;
        }

        return _animation[animationName].length;
    }

    public void SetSpeed(string animationName, float val)
    {
        if (_animation == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(animationName))
        {
            return;
        }
        if (_animation[animationName] == null)
        {
            return;
        }

        _animation[animationName].speed = val;
        _animation[animationName].blendMode = AnimationBlendMode.Blend;
    }

    public void CrossFadeQueued(string animationName, WrapMode mode = WrapMode.Loop, int layer = 0, float speed = 1.0f)
    {
        if (_animation == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(animationName))
        {
            return;
        }
        if (_animation[animationName] == null)
        {
            return;
        }
        
        _animation[animationName].wrapMode = mode;
        _animation[animationName].layer = layer;
        _animation[animationName].speed = speed;

        // With zero fade the clip starts once the other playing clips have finished; weight and
        // blend mode are left as they were.
        _animation.CrossFadeQueued(animationName, 0f);
    }

    public void PlayUnScale(string animationName, WrapMode mode = WrapMode.Once)
    {
        // Runs the clip on real time, so it keeps moving while Time.timeScale is 0.
        StartCoroutine(OnPlayUnScale(animationName, mode));
    }
    
    private IEnumerator OnPlayUnScale(string animationName, WrapMode mode = WrapMode.Once)
    {
        AnimationState _currState = _animation[animationName];
        _currState.wrapMode = mode;

        bool isPlaying = true;
        float _progressTime = 0.0f;
        _animation.Play(animationName);

        while (isPlaying)
        {
            _progressTime += Time.unscaledDeltaTime;
            // The pose is set by hand from elapsed unscaled seconds; with a 1.5 s clip, 0.75 s
            // gives normalizedTime 0.5.
            _currState.normalizedTime = _progressTime / _currState.length;
            _animation.Sample();

            // A looping clip restarts its count at 0; any other wrap mode ends the coroutine once
            // the full length has passed.
            if (_progressTime >= _currState.length)
            {
                if (_currState.wrapMode != WrapMode.Loop)
                {
                    isPlaying = false;
                }
                else
                {
                    _progressTime = 0.0f;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }
}
