/*
 * Plays and switches clips on the first legacy Animation found on this object or its children,
 * falling back to a looping default clip when stopped.
 */
using UnityEngine;

namespace renbezo.storymaker
{
    /// <summary>
    /// 动画播放控制
    /// </summary>
    public class SMAnimationCtr : MonoBehaviour
    {
        private Animation _animation = null;
        private string defaultAnim;

        private void Awake()
        {
            // Searches this object too, not only its children; without a match every call below
            // returns early.
            _animation = gameObject.GetComponentInChildren<Animation>();
        }

        /// <summary>
        /// 设置默认动画播放
        /// </summary>
        public void SetDefault(string name)
        {
            defaultAnim = name;
            Play(name, WrapMode.Loop);
        }

        /// <summary>
        /// 播放动画
        /// 也可以理解成动画切换
        /// </summary>
        /// <param name="name">播放的动画名</param>
        /// <param name="wrapMode">播放循环类型</param>
        public void Play(string name, WrapMode wrapMode = WrapMode.Loop)
        {
            if (_animation == null) { return; }
            _animation[name].wrapMode = wrapMode;
            // Blends from the current clip over 0.1 seconds instead of cutting.
            _animation.CrossFade(name, 0.1f);
        }

        /// <summary>
        /// 停止动画，如果有默认动画也切换到默认动画上
        /// </summary>
        public void Stop()
        {
            if (_animation == null) { return; }
            // With a default set, stopping replays it looped rather than halting.
            if (!string.IsNullOrEmpty(defaultAnim))
            {
                Play(defaultAnim);
            }
            else
            {
                _animation.Stop();
            }
        }
    }
}
