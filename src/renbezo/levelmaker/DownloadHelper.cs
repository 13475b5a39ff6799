/*
 * Loads scenes and item prefabs, either locally (scenes by name, items from Resources) or as asset
 * bundles downloaded over HTTP. LoadScene cancels all pending work and runs OnLoadScene. LoadItem
 * starts OnLoadItem at once, or queues the request in downloadCache while isLoading is set. When a
 * scene or item finishes, the next queued item is started, so queued items run one after another.
 * The loaded prefab is passed to the item callback, or null when a remote download fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using renbezo;
using renbezo.levelmaker;

namespace renbezo.levelmaker
{
    /// <summary>
    /// 远程资源加载管理器
    /// </summary>
    public class DownloadHelper : MonoBehaviour
    {
        /// <summary>
        /// LoadItem reads this to choose between starting a load now and queueing it.
        /// </summary>
        [HideInInspector]
        public bool isLoading;
        /// <summary>
        /// The single in-flight request, shared by scene and item loads; LoadScene disposes it
        /// before starting a new scene.
        /// </summary>
        WWW www;
        [HideInInspector]
        public string url = string.Empty;
        /// <summary>
        /// Remote URLs are this root, then "/Scene/" or "/Building/", the name and extName; for
        /// example, scene "Level1" ends in "/Scene/Level1.assetbundle".
        /// </summary>
        public string urlRoot = "http://192.168.0.164:6061/";
        [HideInInspector]
        public string extName = ".assetbundle";
        /// <summary>
        /// True loads scenes from the build and items from Resources; false fetches both as asset
        /// bundles.
        /// </summary>
        public bool localLoad = true;
        public string currentScene = string.Empty;
        /// <summary>
        /// Set only after a scene load completes, so Start and OnEnable skip a scene that is
        /// already loaded.
        /// </summary>
        string lastLevelName = string.Empty;
        /// <summary>
        /// Holds item requests made while another load runs; LoadScene clears it, and those
        /// callbacks are never called.
        /// </summary>
        Queue<LoadData> downloadCache = new Queue<LoadData>();
        private void Start()
        {
            // OnEnable has already begun (or finished) loading the scene when playing.
            if (!string.IsNullOrEmpty(this.currentScene) && !isLoading && this.lastLevelName != this.currentScene)
            {
                LoadScene(this.currentScene);
            }
        }
        /// <summary>
        /// Runs on every enable during play, so re-enabling the component reloads currentScene
        /// unless that scene was the last one to finish loading.
        /// </summary>
        private void OnEnable()
        {
            if (Application.isPlaying)
            {
                if (!string.IsNullOrEmpty(this.currentScene))
                {
                    if (this.lastLevelName != this.currentScene)
                    {
                        LoadScene(this.currentScene);
                    }
                }
            }
        }
        IEnumerator OnLoadScene(string name, Action callback)
        {
            isLoading = true;
            if (!localLoad)
            {
                url = urlRoot + "/Scene/" + name + extName;
                www = new WWW(url);
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError(www.error);
                    // A failed download runs no callback, but frees the loader for queued items.
                    isLoading = false;
                    LoadQueued();
                    yield break;
                }
                // The bundle must be loaded before LoadLevelAsync can find the scene by name;
                // Unload(false) then frees the bundle but keeps the loaded scene objects.
                yield return www.assetBundle;
                yield return Application.LoadLevelAsync(name);
                www.assetBundle.Unload(false);
            }
            else
            {
                yield return Application.LoadLevelAsync(name);
                if (GetBackground() != string.Empty)
                {
                    yield return Application.LoadLevelAdditiveAsync(GetBackground());
                }
            }
            // Cleared before LoadQueued because a started item coroutine sets it back to true on
            // its first step; a LoadItem call made from the callback therefore queues behind that
            // item.
            isLoading = false;
            lastLevelName = name;
            LoadQueued();
            if (callback != null)
            {
                callback();
            }
        }
        /// <summary>
        /// Starts the first item queued while a scene loaded; OnLoadItem then loads the rest.
        /// </summary>
        void LoadQueued()
        {
            if (downloadCache.Count > 0)
            {
                var data = downloadCache.Dequeue();
                StartCoroutine(this.OnLoadItem(data.name, data.callback));
            }
        }
        private string GetBackground()
        {
            return string.Empty;
        }
        /// <summary>
        /// Calls back with the prefab, then runs the next queued item and waits for it with yield
        /// return StartCoroutine, so isLoading stays true until the queue is empty.
        /// </summary>
        IEnumerator OnLoadItem(string name, Action<GameObject> callback)
        {
            isLoading = true;
            if (!localLoad)
            {
                url = urlRoot + "/Building/" + name + extName;
                www = new WWW(url);
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogError(www.error);
                    if (callback != null)
                    {
                        callback(null);
                    }
                }
                else
                {
                    yield return www.assetBundle;
                    // The callback gets null if the bundle's main asset is not a GameObject; the
                    // bundle is unloaded only after the callback, so the prefab can be
                    // instantiated first.
                    GameObject prefab = www.assetBundle.mainAsset as GameObject;
                    if (callback != null)
                    {
                        callback(prefab);
                    }
                    www.assetBundle.Unload(false);
                }
            }
            else
            {
                try
                {
                    GameObject prefab = Resources.Load<GameObject>(LMAssets.ItemFolder + "/" + name);
                    if (callback != null)
                    {
                        callback(prefab);
                    }
                }
                catch
                {
                    // If loading throws, the callback gets an empty GameObject named after the
                    // item, so the caller still receives an object.
                    if (callback != null)
                    {
                        callback(new GameObject(name));
                    }
                }
            }
            if (downloadCache.Count > 0)
            {
                var data = downloadCache.Dequeue();
                yield return StartCoroutine(this.OnLoadItem(data.name, data.callback));
            }
            isLoading = false;
        }

        /// <summary>
        /// Null or empty names are ignored. Otherwise the call also stops running item loads, and
        /// their callbacks never run; OnLoadScene sets isLoading again on its first step.
        /// </summary>
        public void LoadScene(string name, Action callback = null)
        {
            if (!string.IsNullOrEmpty(name))
            {
                if (www != null)
                {
                    if (www.isDone && www.assetBundle != null)
                    {
                        // Frees a finished bundle that is still loaded before disposing, so the
                        // next scene does not conflict with it.
                        www.assetBundle.Unload(false);
                    }
                    www.Dispose();
                }
                StopAllCoroutines();
                downloadCache.Clear();
                StartCoroutine(OnLoadScene(name, callback));
            }
        }

        /// <summary>
        /// Null or empty names are ignored, and the callback is not called.
        /// </summary>
        public void LoadItem(string name, Action<GameObject> callback = null)
        {
            if (!string.IsNullOrEmpty(name))
            {
                if (!isLoading)
                {
                    StartCoroutine(OnLoadItem(name, callback));
                }
                else
                {
                    downloadCache.Enqueue(new LoadData { name = name, callback = callback });
                }
            }
        }
        /// <summary>
        /// One queued item request: its name and the callback to run with the loaded prefab.
        /// </summary>
        public class LoadData
        {
            public string name;
            public Action<GameObject> callback;
        }
    }
}
