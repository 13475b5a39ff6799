// Stand-in of the DOTween plug-in (Demigiant): the shortcut tweens on Transform and Material that
// src/ calls, each with its Transform or Material as target (for DOTween.Kill and DORestart).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Moves to a world position; with snapping every value is rounded to whole units.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Create(target, Plugins.TweenPlugins.Vector3(
                () => target.position,
                x => target.position = snapping ? new Vector3(Mathf.Round(x.x), Mathf.Round(x.y), Mathf.Round(x.z)) : x,
                endValue), duration);
        }

        /// <summary>
        /// Moves the world Y only; X and Z stay free.
        /// </summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Create(target, Plugins.TweenPlugins.Float(
                () => target.position.y,
                y =>
                {
                    Vector3 p = target.position;
                    p.y = y;
                    target.position = p;
                },
                endValue), duration);
        }

        /// <summary>
        /// Moves the local Y only; X and Z stay free.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Create(target, Plugins.TweenPlugins.Float(
                () => target.localPosition.y,
                y =>
                {
                    Vector3 p = target.localPosition;
                    p.y = y;
                    target.localPosition = p;
                },
                endValue), duration);
        }

        /// <summary>
        /// Turns to the world rotation given as Euler angles, the shortest way (RotateMode.Fast).
        /// Speed based, the speed is in degrees per second.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Create(target, Plugins.TweenPlugins.Rotation(
                () => target.rotation,
                q => target.rotation = q,
                Quaternion.Euler(endValue),
                null), duration);
        }

        /// <summary>
        /// Turns to face the world point; the rotation to reach is worked out when the tween
        /// starts, from where the transform is then.
        /// </summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            return DOTween.Create(target, Plugins.TweenPlugins.Rotation(
                () => target.rotation,
                q => target.rotation = q,
                target.rotation,
                () =>
                {
                    Vector3 dir = towards - target.position;
                    return dir == Vector3.zero ? target.rotation : Quaternion.LookRotation(dir, Vector3.up);
                }), duration);
        }

        /// <summary>
        /// Scales the local scale to the given vector.
        /// </summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Create(target, Plugins.TweenPlugins.Vector3(
                () => target.localScale,
                s => target.localScale = s,
                endValue), duration);
        }

        /// <summary>
        /// Scales the local scale uniformly to the given value on all three axes.
        /// </summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Scales the local Y only.
        /// </summary>
        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Create(target, Plugins.TweenPlugins.Float(
                () => target.localScale.y,
                y =>
                {
                    Vector3 s = target.localScale;
                    s.y = y;
                    target.localScale = s;
                },
                endValue), duration);
        }

        /// <summary>
        /// Fades the alpha of the named colour property; the other channels stay free.
        /// </summary>
        public static Tweener DOFade(this Material target, float endValue, string property, float duration)
        {
            return DOTween.Create(target, Plugins.TweenPlugins.Float(
                () => target.GetColor(property).a,
                a =>
                {
                    Color c = target.GetColor(property);
                    c.a = a;
                    target.SetColor(property, c);
                },
                endValue), duration);
        }

        /// <summary>
        /// Tweens the named float property.
        /// </summary>
        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return DOTween.Create(target, Plugins.TweenPlugins.Float(
                () => target.GetFloat(property),
                v => target.SetFloat(property, v),
                endValue), duration);
        }

        /// <summary>
        /// Tweens the texture offset of the named texture property.
        /// </summary>
        public static Tweener DOOffset(this Material target, Vector2 endValue, string property, float duration)
        {
            return DOTween.Create(target, Plugins.TweenPlugins.Vector2(
                () => target.GetTextureOffset(property),
                o => target.SetTextureOffset(property, o),
                endValue), duration);
        }

        /// <summary>
        /// Restarts every running tween whose target is this component (with its delay if
        /// includeDelay). Returns how many were restarted.
        /// </summary>
        public static int DORestart(this Component target, bool includeDelay = true)
        {
            int count = 0;
            foreach (var t in TweenManager.Running())
            {
                if (ReferenceEquals(t.target, target))
                {
                    t.Restart(includeDelay);
                    count++;
                }
            }
            return count;
        }
    }
}
