/*
 * Loads, caches and saves lists of data objects as JSON text, leaving the actual file reading and
 * writing to the LoadFileFunc and SaveFileFunc delegates that the host assigns. DataFileManager is
 * a lazily created singleton with two caches keyed by file name. GetData fills its cache through
 * IDataCell.DeserializeList. That method decodes a JSON array, re-encodes each element and hands
 * the text to a fresh instance's virtual Deserialize. SetData goes the other way: each item's
 * SerializeTable goes into one JSON array, which is passed to SaveFileFunc. Until the delegates
 * are set, loads return null and saves do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace renbezo.levelmaker
{
    [Serializable]
    public class SimpleData
    {
        public Vector3[] positions;
    }

    public class DataFileManager
    {
        /// <summary>
        /// Takes a file name and returns its text. IsDataExist treats a null return as a missing
        /// file.
        /// </summary>
        public Func<string, string> LoadFileFunc;
        public Action<string, string> SaveFileFunc;
        static DataFileManager _instance;
        public static DataFileManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DataFileManager();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Stores items typed as the base class, so one dictionary can serve GetData for any T.
        /// </summary>
        Dictionary<string, List<IDataCell>> dataCache = new Dictionary<string, List<IDataCell>>();
        Dictionary<string, List<InteractItem>> iiDataCache = new Dictionary<string, List<InteractItem>>();
        DataFileManager()
        {
            
        }

        /// <summary>
        /// Empties only dataCache; entries in iiDataCache are kept.
        /// </summary>
        public void ClearCache()
        {
            dataCache.Clear();
        }

        /// <summary>
        /// Load Text Data from data fileName, Throw Exception when type convert fail.
        /// </summary>
        public List<T> GetData<T>(string name) where T : IDataCell, new()
        {
            string key = name;

            // A cache hit builds a new list each call, but the item objects in it are the cached
            // ones. Elements are cast with as, so they come back as T only if they were cached as
            // that type.
            if (dataCache.ContainsKey(key))
            {
                var list = new List<T>();
                dataCache[key].ForEach(o => list.Add(o as T));
                return list;
            }

            if (LoadFileFunc != null)
            {
                var saveList = new List<IDataCell>();
                // The caller gets this list, while the cache keeps a separate list holding the
                // same objects.
                var list = IDataCell.DeserializeList<T>(LoadFileFunc(name));
                list.ForEach(o => saveList.Add(o));
                dataCache[key] = saveList;
                return list;
            }
            return null;
        }

        /// <summary>
        /// Caches by name but decodes the data text passed in; LoadFileFunc is only checked for
        /// null here, never called.
        /// </summary>
        public List<InteractItem> GetIIData(string name, string data)
        {
            string key = name;
            if (iiDataCache.ContainsKey(key))
                return iiDataCache[key];

            if (LoadFileFunc != null)
            {
                iiDataCache[key] = IDataCell.DeserializeList<InteractItem>(data);
                return iiDataCache[key];
            }
            return null;
        }

        public void SetData<T>(string name, List<T> list) where T : IDataCell
        {
            if (SaveFileFunc != null)
            {
                SaveFileFunc(name, IDataCell.SerializeList<T>(list));
            }
        }

        /// <summary>
        /// Invokes the loader, reading the whole file, just to see whether it returns non-null
        /// text.
        /// </summary>
        public bool IsDataExist(string name)
        {
            if (LoadFileFunc != null)
            {
                return LoadFileFunc(name) != null;
            }
            return false;
        }
    }

    /// <summary>
    /// Base for serializable data items. Subclasses override SerializeTable to write and
    /// Deserialize to read.
    /// </summary>
    public class IDataCell
    {
        public string Serialize()
        {
            return MiniJSON_ForLM.JsonEncode(SerializeTable());
        }

        public virtual Hashtable SerializeTable()
        {
            return new Hashtable();
        }

        /// <summary>
        /// The base version returns null, so Deserialize&lt;T&gt; yields null for any subclass that
        /// does not override it.
        /// </summary>
        protected virtual IDataCell Deserialize(string json)
        {
            return default(IDataCell);
        }

        public static string SerializeList<T>(List<T> objs) where T : IDataCell
        {
            ArrayList arry = new ArrayList();
            foreach (T obj in objs)
            {
                arry.Add(obj.SerializeTable());
            }
            return MiniJSON_ForLM.JsonEncode(arry);
        }

        public static T Deserialize<T>(string json) where T : IDataCell, new()
        {
            var obj = System.Activator.CreateInstance<T>();
            return obj.Deserialize(json) as T;
        }

        public static T Deserialize<T>(string json, T overrideObj) where T : IDataCell, new()
        {
            return overrideObj.Deserialize(json) as T;
        }

        /// <summary>
        /// If the JSON does not decode to an array, the result is an empty list rather than null.
        /// Each element is re-encoded to text because the per-item Deserialize takes a string.
        /// </summary>
        public static List<T> DeserializeList<T>(string json) where T : IDataCell, new()
        {
            List<T> objs = new List<T>();

            ArrayList arry = MiniJSON_ForLM.JsonDecode(json) as ArrayList;
            if (arry != null)
            {
                foreach (object o in arry)
                {
                    objs.Add(Deserialize<T>(MiniJSON_ForLM.JsonEncode(o)));
                }
            }

            return objs;
        }

        public virtual bool IsDefault
        {
            get { return false; }
        }
    }

}
