/*
 * Pool of scene interaction objects loaded from the Interact/ asset path. InitPool loads one asset
 * per InteractItemType name and pre-fills the pool with PoolMinCount clones of it, each given a
 * ScenceInteractItem and an AssetPoolingItem. GetSII pulls a pooled object. RecycleSII either just
 * deactivates the object or calls End on it and returns it to the pool.
 */
using UnityEngine;
using System;
using cytazo.indiegame;

namespace renbezo.levelmaker
{
    public class InteractAssetManager : AssetPoolingBase<InteractAssetManager>
    {
        protected override string AssetPath
        {
            get
            {
                return "Interact/";
            }
        }

        public ScenceInteractItem GetSII(string name)
        {
            // Names outside the pool log an error and return null, so callers must check the
            // result.
            if (!IsPoolingObject(name))
            {
                Debug.LogError("Use No Pooling Ojbect! Name:" + name);
                return null;
            }
            return PullOutPool(name).GetComponent<ScenceInteractItem>();
        }

        public void RecycleSII(ScenceInteractItem sii, bool immediately = false)
        {
            // The default path only deactivates the object; it is not pushed back into the pool.
            if (!immediately)
            {
                sii.gameObject.SetActive(false);
            }
            else
            {
                sii.GetComponent<SIIControlBase>().End();
                PushInPool(sii.GetComponent<AssetPoolingItem>());
            }
        }

        public override void InitPool(int minCount = 1)
        {
            base.InitPool(minCount);
            var names = Enum.GetNames(typeof(InteractItemType));
            foreach (var name in names)
            {
                GetAsset(name, (obj) => {
                    if (!obj)
                    {
                        Debug.LogWarning(string.Format("Not Find Resource \"{0}\" In {1}.", name, GetType()));
                    }
                    // A missing asset is logged above but still produces empty GameObjects named
                    // after the type, so the pool reaches its minimum count either way.
                    for (int i = 0; i < PoolMinCount(name); ++i)
                    {
                        //初始化池中数量
                        GameObject clone = obj ? GameObject.Instantiate(obj as GameObject) : new GameObject();
                        clone.name = name;
                        clone.AddComponent<ScenceInteractItem>();
                        PushInPool(clone.AddComponent<AssetPoolingItem>());
                    }
                });
            }
        }

        public override int PoolMinCount(string name)
        {
            return base.PoolMinCount(name);
        }
    }
}
