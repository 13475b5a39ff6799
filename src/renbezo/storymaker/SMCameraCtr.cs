/*
 * Runs the story camera as a single instance created from a Resources prefab: the clone's Awake
 * registers it, OnDestroy clears it, and the static Create and Destroy act through that
 * registration. While a follow target is set, the rig tracks it on the ground plane each frame.
 */
using UnityEngine;

namespace renbezo.storymaker
{
    public class SMCameraCtr : MonoBehaviour
    {
        /// <summary>
        /// 静态单列
        /// </summary>
        public static SMCameraCtr Instance { get; private set; }

        /// <summary>
        /// 相机静态对象
        /// </summary>
        public static Camera Camera
        {
            get
            {
                if (Instance != null)
                {
                    // Searched on every access rather than cached.
                    return Instance.GetComponentInChildren<Camera>();
                }
                return null;
            }
        }

        /// <summary>
        /// 跟随目标
        /// </summary>
        private Transform followTarget;

        private void Awake()
        {
            Instance = this;
            //找场景原有的AudioListener
            AudioListener listener = GameObject.FindObjectOfType<AudioListener>();
            // A listener is added only when the scene has none, so the story camera does not add a
            // second one.
            if (listener == null)
            {
                //找不到要添加
                listener =NGUITools.AddMissingComponent<AudioListener>(gameObject);
            }
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// 静态销毁对象
        /// </summary>
        public static void Destroy()
        {
            if (Instance != null)
            {
                // Qualified because the static Destroy here hides the inherited one.
                Object.Destroy(Instance.gameObject);
            }
        }

        /// <summary>
        /// 静态创建
        /// </summary>
        public static void Create(SMTimeLine timeLine)
        {
            if (Instance != null)
            {
                return;
            }
            GameObject go = Resources.Load<GameObject>("StroyCamera");
            Instantiate(go);
        }

        /// <summary>
        /// 跟随对象
        /// </summary>
        public void Follow(Transform target)
        {
            followTarget = target;
        }

        private void LateUpdate()
        {
            if (followTarget == null) { return; }
            Vector3 targetPos = followTarget.position;
            //锁定高度
            targetPos.y = 0f;
            // A target at (3, 5, 2) puts the rig at (3, 0, 2); LateUpdate runs after targets have
            // moved in Update.
            transform.position = targetPos;

        }
    }
}
