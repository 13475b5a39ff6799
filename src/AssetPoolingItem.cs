/*
 * Marks an object for pooling and records its local position, rotation and scale in Awake, so
 * Reset can reparent it under a pool and restore those values. The pool sets and reads inPool to
 * refuse a second push.
 */
using UnityEngine;
/*
 * 池化控制对象, 需要池化的对象附加该脚本, 管理其基础状态, 可被作为存放池的父节点
 */
public class AssetPoolingItem : MonoBehaviour
{
    public bool inPool = false;		//标示对象是否在池子里面

    private Vector3 defaultPosition = Vector3.zero;
    private Vector3 defaultEulerAngles = Vector3.zero;
    private Vector3 defaultScale = Vector3.one;

    //对象的ID, 主要用于挂载对象标识, 如玩家数据管理对象
    public int ID { get { return GetInstanceID(); } }

    #region UNITY API
    // Use this for initialization
    void Awake()
    {
        defaultPosition = transform.localPosition;
        defaultEulerAngles = transform.localEulerAngles;
        defaultScale = transform.localScale;
    }

    #endregion
    public void Reset(Transform parent)
    {
        transform.parent = parent;
        transform.localPosition = defaultPosition;
        transform.localEulerAngles = defaultEulerAngles;
        transform.localScale = defaultScale;
    }
}
