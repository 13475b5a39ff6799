using System;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif



namespace renbezo.storymaker
{
    /// <summary>
    /// 故事数据
    /// </summary>
    [Serializable]
    public class SMAssets : ScriptableObject
    {
        /// <summary>
        /// 故事执行时间长度
        /// </summary>
        public float length;

        /// <summary>
        /// 触发类型
        /// </summary>
        public TriggerType triggerType;

        /// <summary>
        /// 触发器位置
        /// </summary>
        public Vector3 triggerPos = Vector3.zero;

        /// <summary>
        /// 触发器朝向
        /// </summary>
        public Vector3 triggerEuler = Vector3.zero;

        /// <summary>
        /// 触发器尺寸
        /// </summary>
        public Vector3 triggerSize = Vector3.one;

        public bool GotoNextLevel;

        /// <summary>
        /// 故事动作列表
        /// </summary>
        public List<SMAction> actionList = new List<SMAction>();

        public const string DataFolder = "Assets/GameKit/StoryMaker/SMOutput/Resources";

        /// <summary>
        /// 加载
        /// </summary>
        public static SMAssets LoadFile(string name)
        {
            return Resources.Load<SMAssets>(name);
        }

        /// <summary>
        /// 创建
        /// </summary>
        public static SMAssets CreateFile(string name)
        {
            return null;
        }

        /// <summary>
        /// 保存
        /// </summary>
        public static void SaveFile(SMAssets assets)
        {
        }
    }
}
