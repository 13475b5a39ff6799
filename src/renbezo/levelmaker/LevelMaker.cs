/*
 * Manages the level items placed as children of this object and keeps them in one list that serves
 * as the level's contents. New items are created as empty children, existing ones can be
 * registered, and removal destroys the game object only when the list held it. InnerList turns
 * that list to and from plain item data, so reading snapshots the level and writing appends new
 * children carrying the given data.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

namespace renbezo.levelmaker
{
    public class LevelMaker : MonoBehaviour
    {
        public static LevelMaker Instances = null;

        public DownloadHelper downloadHelper;

        public List<string> recentFiles = new List<string>();
        public int recentFileId = 0;
        public UnityEngine.Object textAsset;
        public string configFileName = string.Empty;
        public List<LevelItem> _scenceInteractList = new List<LevelItem>();

        public GameObject lv_Root { get { return gameObject; } }
        public List<InteractItem> InnerList
        {
            get
            {
                // A new list is built on each read, so changing it does not change the level.
                List<InteractItem> rtnList = new List<InteractItem>();
                _scenceInteractList.ForEach(delegate (LevelItem o) {
                    rtnList.Add(o.InnerData);
                });
                return rtnList;
            }
            set
            {
                if (lv_Root != null)
                {
                    // Existing items are kept; each entry is appended as a new child through
                    // AddInteract.
                    value.ForEach(delegate (InteractItem o)
                    {
                            LevelItem lv = AddInteract();
                        lv.InnerData = o;
                    });
                }
            }
        }
        public bool multiSelectFlag = true;


        void Awake()
        {
            // Passing the component keeps the whole game object, and with it every item child,
            // across scene loads.
            DontDestroyOnLoad(this);
        }

        public LevelItem AddInteract()
        {
            if (lv_Root == null)
            {
                Debug.LogError("Not find interact root!");
                return null;
            }
            GameObject go = new GameObject("[New]");
            go.transform.parent = lv_Root.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            LevelItem sii = go.AddComponent<LevelItem>();
            _scenceInteractList.Add(sii);
            return sii;
        }

        public void AddInteract(LevelItem sii)
        {
            if (!_scenceInteractList.Contains(sii))
            {
                _scenceInteractList.Add(sii);
                // The first child, if any, is taken as the item's visual object.
                if (sii.transform.childCount > 0)
                {
                    sii.child = sii.transform.GetChild(0).gameObject;
                }
            }
        }

        public void RemoveInteract(int idx)
        {
            // Indexes at or past Count are ignored.
            if (idx < _scenceInteractList.Count)
            {
                RemoveInteract(_scenceInteractList[idx]);
            }
        }

        public void RemoveInteract(LevelItem item)
        {
            if (_scenceInteractList.Remove(item))
            {
                Destroy(item.gameObject);
            }

        }
        public void ClearNull()
        {
            _scenceInteractList.RemoveAll(o => o == null);
        }

        public void ClearAll()
        {
            // Dropping entries whose components were already destroyed first keeps the gameObject
            // access below from failing on them.
            ClearNull();
            _scenceInteractList.ForEach(obj =>
            {
                Destroy(obj.gameObject);
            });
            _scenceInteractList.Clear();
        }

    }
}
