using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using cytazo.indiegame;

namespace renbezo.storymaker
{
    /// <summary>
    /// What the executors share: the born object of a prefab, keeping an object, a walk along
    /// points.
    /// </summary>
    static class SMRuntime
    {
        /// <summary>
        /// The object that an SABorn of this prefab created in the running story.
        /// </summary>
        public static GameObject Born(SMTimeLine timeLine, GameObject prefab)
        {
            return timeLine.GetRuntimeObj(prefab.GetInstanceID());
        }

        /// <summary>
        /// Hands an object that outlives the story to the level's scene, which takes it away.
        /// </summary>
        public static void Keep(GameObject go)
        {
            SceneManager.MoveGameObjectToScene(go, SceneManager.GetSceneByName(RuntimeGlobalValue.CurrentLevelName));
        }

        /// <summary>
        /// Moves through the points in turn, each leg taking an equal share of the duration.
        /// </summary>
        public static Sequence MovePath(Transform target, List<Vector3> points, float duration)
        {
            Sequence seq = DOTween.Sequence();
            for (int i = 0; i < points.Count; i++)
            {
                seq.Append(target.DOMove(points[i], duration / points.Count).SetEase(Ease.Linear));
            }
            return seq;
        }
    }

    /// <summary>
    /// Creates the object at its place, looping its animation as the default one. It is destroyed
    /// with the story; with dontDestroy the story lets it go at the action's end and it stays until
    /// the level's scene unloads.
    /// </summary>
    public class Executor_Born : SMExecutor
    {
        GameObject go;

        public Executor_Born(SMAction action, SMTimeLine timeLine) : base(action, timeLine)
        {
        }

        protected override void OnStart()
        {
            SABorn data = GetAction<SABorn>();
            go = Object.Instantiate(data.obj, data.pos, Quaternion.Euler(data.euler));
            SMAnimationCtr ctr = go.AddMissingComponent<SMAnimationCtr>();
            if (!string.IsNullOrEmpty(data.anim))
            {
                ctr.SetDefault(data.anim);
            }
            timeLine.SetRuntimeObj(data.obj.GetInstanceID(), go);
        }

        protected override void OnComplete()
        {
            OnCancel();
        }

        protected override void OnCancel()
        {
            SABorn data = GetAction<SABorn>();
            if (data.dontDestroy && go != null)
            {
                timeLine.RemoveRuntimeObj(data.obj.GetInstanceID());
                SMRuntime.Keep(go);
            }
        }
    }

    /// <summary>
    /// Plays the animation on the born object for the duration, then back to its default; with
    /// SMLoopType.Loop it goes on until the story ends.
    /// </summary>
    public class Executor_Animation : SMExecutor
    {
        SMAnimationCtr ctr;

        public Executor_Animation(SMAction action, SMTimeLine timeLine) : base(action, timeLine)
        {
        }

        protected override void OnStart()
        {
            SAAnimation data = GetAction<SAAnimation>();
            ctr = SMRuntime.Born(timeLine, data.obj).GetComponent<SMAnimationCtr>();
            ctr.Play(data.anim);
        }

        protected override void OnComplete()
        {
            if (action.loopType == SMLoopType.None)
            {
                ctr.Stop();
            }
        }
    }

    /// <summary>
    /// Walks the born object along its points over the duration with the move animation.
    /// </summary>
    public class Executor_Move : SMExecutor
    {
        Tween tween;
        SMAnimationCtr ctr;

        public Executor_Move(SMAction action, SMTimeLine timeLine) : base(action, timeLine)
        {
        }

        protected override void OnStart()
        {
            SAMove data = GetAction<SAMove>();
            GameObject go = SMRuntime.Born(timeLine, data.obj);
            ctr = go.GetComponent<SMAnimationCtr>();
            if (!string.IsNullOrEmpty(data.anim))
            {
                ctr.Play(data.anim);
            }
            tween = SMRuntime.MovePath(go.transform, data.points, data.duration);
        }

        protected override void OnComplete()
        {
            tween.Kill(true);
            ctr.Stop();
        }
    }

    /// <summary>
    /// Turns the born object to its angles over the duration with the animation.
    /// </summary>
    public class Executor_Rotate : SMExecutor
    {
        Tween tween;
        SMAnimationCtr ctr;

        public Executor_Rotate(SMAction action, SMTimeLine timeLine) : base(action, timeLine)
        {
        }

        protected override void OnStart()
        {
            SARotate data = GetAction<SARotate>();
            GameObject go = SMRuntime.Born(timeLine, data.obj);
            ctr = go.GetComponent<SMAnimationCtr>();
            if (!string.IsNullOrEmpty(data.anim))
            {
                ctr.Play(data.anim);
            }
            tween = go.transform.DORotate(data.euler, data.duration).SetEase(Ease.Linear);
        }

        protected override void OnComplete()
        {
            tween.Kill(true);
            ctr.Stop();
        }
    }

    /// <summary>
    /// Plays the clip on a source of its own, stopped at the action's end, or with SMLoopType.Loop
    /// looped until the story ends and destroys it.
    /// </summary>
    public class Executor_Audio : SMExecutor
    {
        AudioSource source;

        public Executor_Audio(SMAction action, SMTimeLine timeLine) : base(action, timeLine)
        {
        }

        protected override void OnStart()
        {
            GameObject go = new GameObject("SMAudio");
            source = go.AddComponent<AudioSource>();
            source.clip = GetAction<SAAudio>().clip;
            source.loop = action.loopType == SMLoopType.Loop;
            source.Play();
            timeLine.SetRuntimeObj(action.GetInstanceID(), go);
        }

        protected override void OnComplete()
        {
            if (action.loopType == SMLoopType.None)
            {
                source.Stop();
            }
        }
    }

    /// <summary>
    /// Shows UI_Talk with the text key for the duration; UI_Talk localizes it and hides itself.
    /// </summary>
    public class Executor_Talk : SMExecutor
    {
        public Executor_Talk(SMAction action, SMTimeLine timeLine) : base(action, timeLine)
        {
        }

        protected override void OnStart()
        {
            TalkData data = new TalkData();
            data.text = GetAction<SATalk>().text;
            data.duration = action.duration;
            MBSingleton<UIManager>.Instance.ShowUI<UI_Talk>(data);
        }
    }

    /// <summary>
    /// Creates the story camera and points it at the born object, which it then follows, or at the
    /// position.
    /// </summary>
    public class Executor_CameraFocus : SMExecutor
    {
        public Executor_CameraFocus(SMAction action, SMTimeLine timeLine) : base(action, timeLine)
        {
        }

        protected override void OnStart()
        {
            SACameraFocus data = GetAction<SACameraFocus>();
            SMCameraCtr.Create(timeLine);
            if (data.cameraType == SACameraFocusType.Object)
            {
                SMCameraCtr.Instance.Follow(SMRuntime.Born(timeLine, data.obj).transform);
            }
            else
            {
                SMCameraCtr.Instance.Follow(null);
                SMCameraCtr.Instance.transform.position = data.pos;
            }
        }
    }

    /// <summary>
    /// Over the duration, moves the story camera along the points, turns it to the angles or
    /// changes its size.
    /// </summary>
    public class Executor_CameraMove : SMExecutor
    {
        Tween tween;

        public Executor_CameraMove(SMAction action, SMTimeLine timeLine) : base(action, timeLine)
        {
        }

        protected override void OnStart()
        {
            SACameraMove data = GetAction<SACameraMove>();
            SMCameraCtr.Create(timeLine);
            Transform rig = SMCameraCtr.Instance.transform;
            if (data.cameraType == SACameraMoveType.Move)
            {
                SMCameraCtr.Instance.Follow(null);
                tween = SMRuntime.MovePath(rig, data.points, data.duration);
            }
            else if (data.cameraType == SACameraMoveType.Rotate)
            {
                tween = rig.DORotate(data.euler, data.duration).SetEase(Ease.Linear);
            }
            else
            {
                Camera cam = SMCameraCtr.Camera;
                tween = DOTween.To(() => cam.orthographicSize, x => cam.orthographicSize = x, data.size, data.duration).SetEase(Ease.Linear);
            }
        }

        protected override void OnComplete()
        {
            tween.Kill(true);
        }
    }

    /// <summary>
    /// Creates the effect at its place; it is destroyed with the story, or with dontDestory stays
    /// until the level's scene unloads.
    /// </summary>
    public class Executor_Particle : SMExecutor
    {
        public Executor_Particle(SMAction action, SMTimeLine timeLine) : base(action, timeLine)
        {
        }

        protected override void OnStart()
        {
            SAParticle data = GetAction<SAParticle>();
            GameObject go = Object.Instantiate(data.obj, data.pos, Quaternion.Euler(data.euler));
            if (data.dontDestory)
            {
                SMRuntime.Keep(go);
            }
            else
            {
                timeLine.SetRuntimeObj(action.GetInstanceID(), go);
            }
        }
    }
}
