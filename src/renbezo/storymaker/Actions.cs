using System;
using System.Collections.Generic;
using UnityEngine;

namespace renbezo.storymaker
{
    /// <summary>
    /// 故事行为
    /// </summary>
    [Serializable]
    public abstract class SMAction : ScriptableObject
    {
        /// <summary>
        /// 故事行为的循环类型
        /// </summary>
        public SMLoopType loopType;

        /// <summary>
        /// 执行时间
        /// </summary>
        public float startTime;

        /// <summary>
        /// 是否激活
        /// </summary>
        public bool enable = true;

        /// <summary>
        /// 故事行为执行时间
        /// </summary>
        public float duration = 100f;
    }

    /////////////////////
    /// 出生动作
    /////////////////////
    [Serializable]
    [SMClass("出生", 1)]
    public class SABorn : SMAction
    {
        /// <summary>
        /// 出生的物体
        /// </summary>
        public GameObject obj;

        /// <summary>
        /// 出生的位置
        /// </summary>
        public Vector3 pos;

        /// <summary>
        /// 出生方向
        /// </summary>
        public Vector3 euler;

        /// <summary>
        /// 出生的动画名称
        /// </summary>
        public string anim;

        /// <summary>
        /// 是否不清理（会被清理的对象为出生时创建的对象）
        /// </summary>
        public bool dontDestroy = false;
    }

    //////////////////////
    /// 播放动作
    //////////////////////
    [Serializable]
    [SMClass("动画", 2)]
    public class SAAnimation : SMAction
    {
        /// <summary>
        /// 动画的对象
        /// </summary>
        public GameObject obj;

        /// <summary>
        /// 播放的动画名
        /// </summary>
        public string anim;
    }

    /////////////////////
    /// 移动动作
    /////////////////////
    [Serializable]
    [SMClass("移动", 3)]
    public class SAMove : SMAction
    {
        /// <summary>
        /// 对象
        /// </summary>
        public GameObject obj;

        /// <summary>
        /// 移动动画名
        /// </summary>
        public string anim;

        /// <summary>
        /// 移动路径
        /// </summary>
        public List<Vector3> points = new List<Vector3>();
    }

    /////////////////////
    /// 旋转动作
    /////////////////////
    [Serializable]
    [SMClass("旋转", 4)]
    public class SARotate : SMAction
    {
        /// <summary>
        /// 对象
        /// </summary>
        public GameObject obj;

        /// <summary>
        /// 角度
        /// </summary>
        public Vector3 euler;

        /// <summary>
        /// 动画名
        /// </summary>
        public string anim;
    }

    /////////////////////
    /// 声音动作
    /////////////////////
    [Serializable]
    [SMClass("声音", 5)]
    public class SAAudio : SMAction
    {
        /// <summary>
        /// 音频
        /// </summary>
        public AudioClip clip;
    }

    /////////////////////
    /// 对话动作
    /////////////////////
    [Serializable]
    [SMClass("UI对话", 9)]
    public class SATalk : SMAction
    {
        /// <summary>
        /// 框的样式
        /// </summary>
        public SATalkLayout layout;

        /// <summary>
        /// 说话的文本
        /// </summary>
        public string text;
    }

    ////////////////////////
    /// 相机聚焦动作
    ////////////////////////
    [Serializable]
    [SMClass("相机聚焦", 6)]
    public class SACameraFocus : SMAction
    {
        /// <summary>
        /// 聚焦类型
        /// </summary>
        public SACameraFocusType cameraType;

        /// <summary>
        /// 聚焦对象
        /// </summary>
        public GameObject obj;

        /// <summary>
        /// 聚焦位置
        /// </summary>
        public Vector3 pos;
    }

    ////////////////////////
    /// 相机变换动作
    ////////////////////////
    [Serializable]
    [SMClass("相机变换", 7)]
    public class SACameraMove : SMAction
    {
        /// <summary>
        /// 相机动作类型
        /// </summary>
        public SACameraMoveType cameraType;

        /// <summary>
        /// 相机尺寸
        /// </summary>
        public float size;

        /// <summary>
        /// 相机角度
        /// </summary>
        public Vector3 euler;

        /// <summary>
        /// 相机移动路径
        /// </summary>
        public List<Vector3> points = new List<Vector3>();
    }

    ///////////////////////
    /// 粒子动作
    ///////////////////////
    [Serializable]
    [SMClass("粒子特效", 8)]
    public class SAParticle : SMAction
    {
        /// <summary>
        /// 对象
        /// </summary>
        public GameObject obj;

        /// <summary>
        /// 位置
        /// </summary>
        public Vector3 pos;

        /// <summary>
        /// 角度
        /// </summary>
        public Vector3 euler;

        /// <summary>
        /// 是否不删除
        /// </summary>
        public bool dontDestory = false;
    }

}
