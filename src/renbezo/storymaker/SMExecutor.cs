/*
 * Base for the object that runs one story action against the timeline's clock. Each Update call
 * moves it through Ready, Started and Complete, firing the OnStart and OnComplete hooks for
 * subclasses, and a finished non-looping executor removes itself from its timeline.
 */
using UnityEngine;

namespace renbezo.storymaker
{
    /// <summary>
    /// 故事执行器
    /// </summary>
    public abstract class SMExecutor
    {
        //父时间线
        protected SMTimeLine timeLine;
        //执行数据
        protected SMAction action;
        //状态
        protected ExecutorState state = ExecutorState.Ready;

        /// <summary>
        /// SMTimeLine builds subclasses by reflection with the arguments (action, timeline), so a
        /// subclass needs a constructor accepting those two.
        /// </summary>
        public SMExecutor(SMAction action, SMTimeLine timeLine)
        {
            this.action = action;
            this.timeLine = timeLine;
            state = ExecutorState.Ready;
        }

        /// <summary>
        /// 获取设置数据
        /// </summary>
        public T GetAction<T>() where T : SMAction
        {
            // Throws InvalidCastException if the action is not a T.
            return (T)action;
        }

        /// <summary>
        /// 更新状态
        /// </summary>
        public void Update(float time)
        {
            // Only one state step happens per call, so each transition waits for a later frame.
            // With startTime 2 and duration 3, OnStart fires on the first call with time 2 or
            // more, OnComplete on the first with 5 or more, and removal on the call after that.
            switch (state)
            {
                case ExecutorState.Ready:
                    {
                        if (time >= action.startTime)
                        {
                            state = ExecutorState.Started;
                            OnStart();
                        }
                    }
                    break;
                case ExecutorState.Started:
                    {
                        if (time >= action.startTime + action.duration)
                        {
                            state = ExecutorState.Complete;
                            OnComplete();
                        }
                    }
                    break;
                case ExecutorState.Complete:
                    {
                        if (action.loopType == SMLoopType.None)
                        {
                            state = ExecutorState.None;
                            timeLine.RemoveExecutor(this);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 整体停止
        /// </summary>
        public void Dispose()
        {
            state = ExecutorState.None;
            OnCancel();
        }

        /// <summary>
        /// 开始回调
        /// </summary>
        protected virtual void OnStart()
        {

        }

        /// <summary>
        /// 结束回调
        /// </summary>
        protected virtual void OnComplete()
        {

        }

        /// <summary>
        /// 取消
        /// </summary>
        protected virtual void OnCancel()
        {

        }
    }
}
