/*
 * Creates and disposes effect GameObjects from the 'Effect/' folder, preferring pooled copies over
 * new instances. Each CreateEffect overload fills in one placement mode and funnels into
 * CreateEffectBase. That method either pulls a pooled copy at once or instantiates the asset
 * inside GetAsset's callback. OnCreateEffect then places the object and passes it to the caller's
 * callback. DestroyEffect returns objects with a pooled name to the pool and destroys the rest,
 * while InitPool fills the pool from the folder's preload list.
 */
using System;
using UnityEngine;

/*
  1 特效
  2 序列帧
*/
/// <summary>
/// 特效(动画)资源管理类
/// </summary>
public class EffectAssetManager : AssetPoolingBase<EffectAssetManager>
{
    protected override string AssetPath { get { return "Effect/"; } }

    /**
* 创建特效
*/
    public void CreateEffect(string name, Vector3 pos, Action<GameObject> callback = null)
    {
        CreateEffectBase(name, callback, pos);
    }

    /**
 * 创建特效 根据父级目录
 */
    public void CreateEffect(string name, Transform parent, Action<GameObject> callback = null)
    {
        CreateEffectBase(name, callback, null, parent);
    }

    /**
 * 创建特效 根据父级目录  创建后哦所有点对准宠物节点
 */
    public void CreateEffect(string name, int pmp, Transform player, Action<GameObject> callback = null)
    {
        CreateEffectBase(name, callback, null, player, pmp);
    }
    /**
* 创建特效
*/
    private void CreateEffectBase(string name, Action<GameObject> callback, Vector3? pos, Transform parent = null, int? pmp = null)
    {
        //优先使用对象池
        if (IsPoolingObject(name))
        {
            OnCreateEffect(PullOutPool(name).gameObject, name, callback, pos, parent, pmp);
        }
        else
        {
            //从该文件夹下加载资源
            GetAsset(name, delegate (UnityEngine.Object o)
            {
                if (!o)
                {
                    // A missing asset ends here silently, and the caller's callback is never
                    // invoked.
                    return;
                }
                // Instantiate leaves Unity's '(Clone)' suffix on the name, and that name is what
                // DestroyEffect later checks.
                OnCreateEffect(UnityEngine.Object.Instantiate(o) as GameObject, name, callback, pos, parent, pmp);
            });
        }
    }

    /**
* 创建特效
*/
    private void OnCreateEffect(GameObject obj, string name, Action<GameObject> callback, Vector3? pos, Transform parent, int? pmp)
    {

        // A position wins over a parent. With neither, the transform is left as it was.
        if (pos != null)
        {
            // Detaching first makes the position absolute, and the rotation is reset to identity.
            obj.transform.parent = null;
            obj.transform.position = (Vector3)pos;
            obj.transform.rotation = Quaternion.identity;
        }
        else
        {
            if (parent && pmp == null)
            {
                // Setting parent keeps the current world position; only the local rotation is
                // reset.
                obj.transform.parent = parent;
                obj.transform.localRotation = Quaternion.identity;
            }
            else
            {
                if (pmp != null && parent)
                {
                    // The anchor is the child named by pmp's text, e.g. pmp 3 looks for a child
                    // named '3'. If none exists, the effect sits at the parent's origin instead.
                    Transform target = Helper.FindChildByName(parent, pmp.ToString());
                    if (target != null)
                    {
                        obj.transform.parent = target;
                    }
                    else
                    {
                        obj.transform.parent = parent;
                    }
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localRotation = Quaternion.identity;
                }
            }
        }
        if (callback != null)
        {
            callback(obj);
        }
    }
    /// <summary>
    /// 销毁特效物体
    /// </summary>
    /// <param name="obj"></param>
    public void DestroyEffect(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (IsPoolingObject(obj.name))
        {
            this.PushInPool(obj.GetComponent<AssetPoolingItem>());
        }
        else
        {
            GameObject.Destroy(obj);
        }
    }
    /// <summary>
    /// 销毁特效物体
    /// </summary>
    /// <param name="obj"></param>
    public void DestroyEffect(GameObject obj, float t)
    {
        // Uses scaled time. The returned Coroutine is discarded, so this scheduled destroy cannot
        // be cancelled.
        CustomerUpdateMono.Instance.SetTimer(t, delegate
        {
            DestroyEffect(obj);
        }, false);
    }

    /// <summary>
    /// 对象池初始化
    /// </summary>
    public override void InitPool(int minCount = 1)
    {
        base.InitPool(minCount);
        string[] filelist = AssetLoader.Instance.GetPreloadList(AssetPath);
        foreach (var item in filelist)
        {
            GetAsset(item, delegate (UnityEngine.Object obj)
            {
                //obj为空.没有载入到预制体
                if (!obj)
                {
                    Debug.LogWarning("Not Find Resource In " + this.GetType());
                    return;
                }
                // Copies are renamed to the asset's own name, which drops the '(Clone)' suffix
                // that DestroyEffect's IsPoolingObject check sees.
                for (int i = 0; i < PoolMinCount(base.name); i++)
                {
                    GameObject go = GameObject.Instantiate(obj as GameObject);
                    go.name = obj.name;
                    PushInPool(go.AddComponent<AssetPoolingItem>());
                }
            });
        }
    }
}
