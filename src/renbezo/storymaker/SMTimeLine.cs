/*
 * Plays one story asset: Run turns each enabled action into an executor and sets the total length,
 * Update advances a clock and passes it to every executor, and reaching the total ends the run.
 * Ending calls the completion callback once and destroys this component, whose OnDestroy disposes
 * executors, destroys every registered runtime object and destroys the story camera. Executors
 * share the run through AddExecutor and RemoveExecutor and through the id map of runtime objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace renbezo.storymaker
{
    /// <summary>
    /// 时间线
    /// </summary>
    public class SMTimeLine : MonoBehaviour
    {
        //停止状态
        public bool isRunning { get; private set; }

        //数据
        private SMAssets runData;

        //完成回调
        private Action completeCallback;

        //执行动作
        private List<SMExecutor> executorlist = new List<SMExecutor>();

        //运行时生成的对象
        private Dictionary<int, GameObject> runtimeObjDict = new Dictionary<int, GameObject>();

        //当前时间
        private float time = 0;

        //总时间
        public float totalTime { get; private set; }

        //剩余时间
        public float leftTime
        {
            get
            {
                // Clamped so the last frame's overshoot reads 0: totalTime 10 and time 10.02 give
                // 0.
                return Mathf.Max(0f, totalTime - time);
            }
        }


        void Awake()
        {
            DontDestroyOnLoad(this);
        }

        private void OnDestroy()
        {
            Clear();
        }

        /// <summary>
        /// 清理一次动画执行
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < executorlist.Count; i++)
            {
                if (executorlist[i] != null)
                {
                    executorlist[i].Dispose();
                }
            }
            executorlist.Clear();
            //清除生成的对象
            var itr = runtimeObjDict.GetEnumerator();
            while (itr.MoveNext())
            {
                Destroy(itr.Current.Value);
            }
            runtimeObjDict.Clear();
            //清理相机
            SMCameraCtr.Destroy();
        }

        /// <summary>
        /// 执行一次动画
        /// </summary>
        public void Run(SMAssets asset, Action onComplete = null)
        {
            runData = asset;
            // A null asset leaves isRunning and the callback unchanged.
            if (runData == null) { return; }
            time = 0;
            totalTime = 0;
            completeCallback = onComplete;
            //生产动画执行实例
            for (int i = 0; i < runData.actionList.Count; i++)
            {
                SMAction action = runData.actionList[i];
                // Skipped actions add no executor and do not count toward totalTime.
                if (action == null || action.enable == false)
                {
                    continue;
                }
                //创建执行实例
                CreateExecutor(action);
                //计算总时间
                float endTime = action.startTime + action.duration;
                // Actions at (start 0, duration 100) and (start 50, duration 20) give totalTime
                // 100; an empty list gives 0, so the next Update ends the run at once.
                if (endTime > totalTime)
                {
                    totalTime = endTime;
                }
            }
            isRunning = true;
        }

        /// <summary>
        /// 增加执行实例
        /// </summary>
        public void AddExecutor(SMExecutor executor)
        {
            // A null comes from CreateExecutor when no executor type matches; that action then
            // does nothing but still counts toward totalTime.
            if (executor == null) { return; }
            executorlist.Add(executor);
        }

        /// <summary>
        /// 移除执行实例
        /// </summary>
        public void RemoveExecutor(SMExecutor executor)
        {
            executorlist.Remove(executor);
        }

        /// <summary>
        /// 获取运行时关联的对象
        /// </summary>
        public GameObject GetRuntimeObj(int id)
        {
            GameObject obj = null;
            runtimeObjDict.TryGetValue(id, out obj);
            // A found object is reactivated before being returned; an unknown id returns null.
            if (obj != null)
            {
                obj.SetActive(true);
            }
            return obj;
        }

        /// <summary>
        /// 关联对象
        /// </summary>
        public void SetRuntimeObj(int id, GameObject obj)
        {
            // Replaces an object already under the id without destroying it.
            runtimeObjDict[id] = obj;
        }

        /// <summary>
        /// 移除关联对象
        /// </summary>
        public void RemoveRuntimeObj(int id)
        {
            runtimeObjDict.Remove(id);
        }

        private void Update()
        {
            // The end check comes before the clock advances, so executors see the frame that
            // crosses totalTime and the run ends on the next frame.
            if (isRunning == false) { return; }
            //计时结束，回调结束
            if (time >= totalTime)
            {
                isRunning = false;
                if (completeCallback != null)
                {
                    completeCallback();
                    completeCallback = null;
                }
                // Removes only this component; OnDestroy then runs Clear.
                Destroy(this);
                return;
            }
            //叠加时间
            time += Time.deltaTime;
            //执行各个行为
            // Over a copy, so an executor that removes itself does not make the next one skip a
            // frame.
            var executors = executorlist.ToArray();
            for (int i = 0; i < executors.Length; i++)
            {
                executors[i].Update(time);
            }
        }

        /// <summary>
        /// 创建动作执行器
        /// </summary>
        private void CreateExecutor(SMAction action)
        {
            if (action == null) { return; }
            Type t = action.GetType();
            //构造执行器类型
            string typeName = t.Namespace + ".Executor_" + t.Name.Replace("SA", string.Empty);
            //实例化
            SMExecutor executor = SMTools.CreateObjectByFullName<SMExecutor>(typeName, new object[] { action, this });
            AddExecutor(executor);
        }

        private void OnGUI()
        {
        }
    }
}
