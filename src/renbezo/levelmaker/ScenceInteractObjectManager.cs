/*
 * Singleton that spawns interact items from a level file. The LoadInteractObjects event, carrying
 * a file name, starts AddObjects. That coroutine clones every loaded item into readyQueue and then
 * raises LoadInteractObjects_Ok, so the event means the items are queued, not yet spawned.
 * LateUpdate then spawns one item per frame from a pool while the root object is active. Spawned
 * items go into doneQueue, which GetItemsByType searches and Clear returns to the pool. CreatItem
 * spawns an item at once, skipping the queue.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace renbezo.levelmaker
{
    public class ScenceInteractObjectManager : MBSingleton<ScenceInteractObjectManager>
    {
        private GameObject _allRoot;
        /// <summary>
        /// Created on first access, so SetVisible and LateUpdate create the root if none exists.
        /// </summary>
        private GameObject allRoot
        {
            get
            {
                if (_allRoot == null)
                {
                    _allRoot = new GameObject("_ScenceInteractObjects");
                }
                return _allRoot;
            }
        }

        public void SetVisible(bool b)
        {
            if (allRoot)
                allRoot.SetActive(b);
        }
        /// <summary>带有数据的队列</summary>
        Queue<InteractItem> readyQueue = new Queue<InteractItem>();
        /// <summary>已经加载过的队列</summary>
        Queue<ScenceInteractItem> doneQueue = new Queue<ScenceInteractItem>();

        public override void Awake()
        {
            base.Awake();
            // Add Listener to SingleEvent
            GlobalEvent.Instance.Subscribe(GlobalEventKey_C.LoadInteractObjects, OnEvent);
        }
        public override void OnDestroy()
        {
            base.OnDestroy();
            GlobalEvent.Instance.Unsubscribe(GlobalEventKey_C.LoadInteractObjects, OnEvent);
        }

        private void OnEvent(string eventId, object para)
        {
            if (eventId == GlobalEventKey_C.LoadInteractObjects)
            {
                // The payload is cast to string; any other type arrives as a null file name.
                StartCoroutine("AddObjects", (para as string));
            }
        }

        void LateUpdate()
        {
            // While the root is hidden, spawning pauses and queued items wait.
            if (allRoot && !allRoot.activeInHierarchy)
                return;

            if (readyQueue.Count != 0)
            {
                // Only one item is spawned per frame, e.g. a level of 120 items takes 120 frames
                // to appear.
                AddObject(readyQueue.Dequeue());
            }
        }

        public void Clear()
        {
            ClearSIIQueue(doneQueue);
            readyQueue.Clear();
        }

        /// <summary>
        /// Recycles every spawned item through the pool, emptying the queue.
        /// </summary>
        private void ClearSIIQueue(Queue<ScenceInteractItem> queue)
        {
            if (queue.Count == 0)
                return;
            while (queue.Count > 0)
            {
                AssetPoolingBase<InteractAssetManager>.Instance.RecycleSII(queue.Dequeue(), true);
            }
            queue.Clear();
        }

        /// <summary>
        /// Has no yield other than yield break, so it runs to completion inside the StartCoroutine
        /// call.
        /// </summary>
        IEnumerator AddObjects(string fileName)
        {
            var list = LMAssets.LoadFile(fileName);
            if (list == null)
            {
                Debug.LogError("Not Find File:" + fileName);
                yield break;
            }
            for (int i = 0, max = list.Count; i < max; i++)
            {
                // Cloned so the objects assigned to scene items are separate from the list the
                // loader returned.
                var ii = list[i].Clone() as InteractItem;
                readyQueue.Enqueue(ii);
            }

            GlobalEvent.Instance.Notify(GlobalEventKey_C.LoadInteractObjects_Ok, null);
        }

        private void AddObject(InteractItem ii)
        {
            ScenceInteractItem go = AssetPoolingBase<InteractAssetManager>.Instance.GetSII(ii.type.ToString());
            go.transform.parent = allRoot.transform;
            go.InnerData = ii;

            doneQueue.Enqueue(go);
        }

        /// <summary>
        /// Copies doneQueue, leaving it unchanged. Items whose GameObject was destroyed compare
        /// equal to null and are filtered out.
        /// </summary>
        public List<ScenceInteractItem> GetItemsByType(params InteractItemType[] types)
        {
            List<ScenceInteractItem> list = new List<ScenceInteractItem>();
            list.AddRange(doneQueue);
            list = list.FindAll((f) =>
                {
                    return f != null && f.InnerData != null && types.Contains(f.InnerData.type);
                });
            return list;
        }

        /// <summary>
        /// Gets a default collider parameter, like ChangeItemType. Unlike AddObject, the new item
        /// is not parented under the root, so SetVisible does not hide it.
        /// </summary>
        public ScenceInteractItem CreatItem(InteractItemType itemType, Vector3 worldPos, int modelId = -1)
        {
            var ii = new InteractItem();
            ii.type = itemType;
            ii.position = worldPos;
            ii.rotation = new Vector3(0, 0, 0);
            ii.scale = new Vector3(1, 1, 1);
            ii.AddParam<IIParam_Collider>();
            ScenceInteractItem go = AssetPoolingBase<InteractAssetManager>.Instance.GetSII(itemType.ToString());
            go.InnerData = ii;
            doneQueue.Enqueue(go);
            return go;
        }
    }
}
