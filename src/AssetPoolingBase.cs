/*
 * Gives each pool type a lazily found or created singleton and a set of per-name queues of
 * AssetPoolingItem objects. PushInPool files an item under its GameObject name, reparents it under
 * the pool, restores its stored transform and hides it. PullOutPool hands an item back, but when
 * only one is left it returns a clone instead, so the queue never runs empty. Loads go through
 * AssetLoader's frame queue, and Clear drops every queue and destroys all children of the pool's
 * transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Adding this component to a GameObject also adds DontDestroy.
/// </summary>
[RequireComponent(typeof(DontDestroy))]
public class AssetPoolingBase<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Keyed by GameObject name; each queue holds the inactive copies of one asset.
    /// </summary>
    protected Dictionary<string, Queue<AssetPoolingItem>> itemCache = new Dictionary<string, Queue<AssetPoolingItem>>();

    private static T m_Instance = null;
    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;
                // 当场景范围内无控件示例的时候, 自动创建一个作为单例
                if (m_Instance == null)
                {

                    // When no loaded scene has a T, a new GameObject carrying T is created and
                    // becomes the instance.
                    m_Instance = new GameObject("Singleton of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
                }
            }

            return m_Instance;
        }
    }

    #region UNITY API


    /// <summary>
    /// 防止漏写base.Awake(), 当当前实例为空的时候, 将脚本绑定的控件记录到m_Instance中
    /// </summary>
    public virtual void Awake()
    {
        if (m_Instance == null)
        {
            // The first instance to wake becomes the singleton; later ones leave m_Instance as it
            // is.
            m_Instance = this as T;
        }
    }
    /// <summary>
    /// 防止漏写base.OnDestroy()
    /// </summary>
    public virtual void OnDestroy()
    {
    }

    /// <summary>
    /// 在程序退出之前, 将实例设置为空,单例不存在
    /// </summary>
    public virtual void OnApplicationQuit()
    {
        // Cleared so that Instance looks the object up again instead of returning one destroyed at
        // quit.
        m_Instance = null;
    }
    #endregion

    protected virtual string AssetPath { get { return string.Empty; } }
    protected void GetAsset(string name, System.Action<Object> callback = null)
    {
        // The callback runs later, when AssetLoader's queue reaches this request; AssetPath is put
        // in front of name.
        MBSingleton<AssetLoader>.Instance.LoadAssetAsy<Object>(name, AssetPath, (o) =>
        {
            if (callback != null)
            {
                callback(o);
            }
        });
    }

    //把对象放到池子中
    public void PushInPool(AssetPoolingItem go)
    {
        if (go == null)
        {
            Debug.LogError("Push Null Object Into Pool!");
            return;
        }
        // Blocks queuing the same item twice.
        if (go.inPool)
        {
            Debug.LogWarning("Pushed Object Is Already In Pool!");
            return;
        }

        // The key is go.name, so pooled clones must keep that exact name; PullOutPool renames its
        // clones for this reason.
        if (!itemCache.ContainsKey(go.name))
        {
            itemCache[go.name] = new Queue<AssetPoolingItem>();
        }
        itemCache[go.name].Enqueue(go);

        // Reparents the item under the pool and restores the transform values captured in its
        // Awake.
        go.Reset(this.transform);
        go.gameObject.SetActive(false);
        go.inPool = true;
    }

    //把对象从池子中拿出来
    public AssetPoolingItem PullOutPool(string name)
    {
        AssetPoolingItem go = null;

        // name must already have been pushed, because a missing key throws KeyNotFoundException;
        // with 1 queued, every pull returns a new clone and the original stays.
        if (itemCache[name].Count == 1)
        {
            //只剩最后一个对象的时候, 复制该对象, 保证池子里面有对象
            go = GameObject.Instantiate(itemCache[name].Peek().gameObject).GetComponent<AssetPoolingItem>();
            go.gameObject.name = name;
            // The clone gets the same parent as the queued original, which is the pool.
            go.transform.parent = itemCache[name].Peek().transform.parent;
        }
        else
        {
            // With two or more queued, the oldest item is removed and returned.
            go = itemCache[name].Dequeue();
        }

        go.gameObject.SetActive(true);
        go.inPool = false;

        return go;
    }

    public bool IsPoolingObject(string name)
    {
        return itemCache.ContainsKey(name);
    }

    //清空所有的对象池
    public virtual void InitPool(int minCount = 0)
    {
        Clear();
        
    }
    public virtual int PoolMinCount(string name)
    {
        return 1;
    }

    public override string ToString()
    {
        return string.Format("[AssetPoolingBase]");
    }

    public virtual void Clear()
    {
        itemCache.Clear();

        int childCount = transform.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            // Destroy takes effect at the end of the frame, so indexing the children by i still
            // works inside this loop.
            Destroy(transform.GetChild(i).gameObject);
        }
    }

}

[System.Obsolete("暂时不用")]
public class AssetPoolingInitializer
{
}
