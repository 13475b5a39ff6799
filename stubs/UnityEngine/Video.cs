// Stand-in of the Unity engine: VideoPlayer. No frames are decoded: a player with a URL that exists
// starts on a frame after it is enabled (play on awake) and reports it through `started`.
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoAspectRatio { FitVertically = 1 }

    public class VideoPlayer : Behaviour, IEngineComponent
    {
        public delegate void EventHandler(VideoPlayer source);

        [SerializeField] internal string m_Url = "";
        [SerializeField] internal bool m_PlayOnAwake = true;
        [SerializeField] internal VideoAspectRatio m_AspectRatio = VideoAspectRatio.FitVertically;
        bool pending;

        public event EventHandler started;
        public event EventHandler prepareCompleted;

        public string url { get { return m_Url; } set { m_Url = value; } }
        public VideoAspectRatio aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; } }
        public bool isPlaying { get; private set; }
        public bool isPrepared { get; private set; }

        static VideoPlayer()
        {
            Engine.FrameHooks += () =>
            {
                foreach (var v in Object.FindObjectsOfType<VideoPlayer>())
                {
                    v.Tick();
                }
            };
        }

        void Tick()
        {
            if (!pending || !isActiveAndEnabled)
            {
                return;
            }
            // A file that does not exist leaves the player waiting with no error event, unlike
            // Unity, which raises errorReceived.
            string file = Http.LocalFile(m_Url) ?? m_Url;
            if (!File.Exists(file))
            {
                return;
            }
            pending = false;
            isPrepared = true;
            prepareCompleted?.Invoke(this);
            isPlaying = true;
            Debug.Log("[VideoPlayer] playing " + m_Url);
            started?.Invoke(this);
        }

        void IEngineComponent.OnAwake() { }
        void IEngineComponent.OnEnabled() { if (m_PlayOnAwake) { pending = true; } }
        void IEngineComponent.OnDisabled() { isPlaying = false; }
        void IEngineComponent.OnStart() { }
        void IEngineComponent.OnDestroyed() { }
    }
}
