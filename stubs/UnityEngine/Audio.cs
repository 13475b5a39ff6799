// Stand-in of the Unity engine: audio. A clip is a silent placeholder whose WAV header gives its
// length; an AudioSource plays it for that length (or loops) on real time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Simulates playback by timing alone. A clip keeps only the length, rate and channel count
    /// read from a WAV header, with no samples. Each frame, a live source counts unscaled frame
    /// time times the absolute pitch against that length. So, unlike Unity, nothing is heard and
    /// volume has no effect.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;

        /// <summary>
        /// Reads the length from a RIFF/WAVE header: data size / (rate × channels × bytes).
        /// </summary>
        internal static AudioClip FromWav(byte[] bytes)
        {
            var clip = new AudioClip();
            int rate = 44100, ch = 1, bits = 16;
            int i = 12;
            while (i + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, i, 4);
                int size = BitConverter.ToInt32(bytes, i + 4);
                if (id == "fmt ")
                {
                    ch = BitConverter.ToInt16(bytes, i + 10);
                    rate = BitConverter.ToInt32(bytes, i + 12);
                    bits = BitConverter.ToInt16(bytes, i + 22);
                }
                else if (id == "data")
                {
                    clip.length = (float)size / (rate * ch * Math.Max(1, bits / 8));
                    break;
                }
                i += 8 + size;
            }
            clip.frequency = rate;
            clip.channels = ch;
            return clip;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour, IEngineComponent
    {
        [SerializeField] internal AudioClip m_Clip;
        [SerializeField] internal bool m_Loop;
        [SerializeField] internal bool m_PlayOnAwake = true;
        [SerializeField] internal float m_Pitch = 1f;
        [SerializeField] internal bool m_Mute;
        bool m_Playing;
        bool m_Paused;
        float m_Time;
        readonly List<(AudioClip clip, float left)> oneShots = new List<(AudioClip, float)>();

        static readonly List<AudioSource> live = new List<AudioSource>();

        static AudioSource()
        {
            Engine.FrameHooks += () =>
            {
                foreach (var a in live.ToArray())
                {
                    a.Tick();
                }
            };
            Engine.ResetHooks += () => live.Clear();
            Engine.RegisterScreenReporter(sb =>
            {
                var names = live.Where(a => !a.destroyed && a.isPlaying && a.m_Clip != null).Select(a => a.m_Clip.name + (a.m_Pitch == 0f || a.m_Mute ? " (muted)" : "")).Distinct().ToArray();
                if (names.Length > 0)
                {
                    sb.AppendLine("audio: " + string.Join(", ", names));
                }
            });
        }

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }

        public bool isPlaying
        {
            get { return m_Playing && !m_Paused || oneShots.Count > 0; }
        }

        void Track()
        {
            if (!live.Contains(this))
            {
                live.Add(this);
            }
        }

        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            m_Playing = true;
            m_Paused = false;
            m_Time = 0f;
            Track();
        }

        /// <summary>
        /// volumeScale is ignored in this stub, unlike Unity, which scales the one-shot's loudness
        /// by it.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale = 1f)
        {
            if (c == null)
            {
                return;
            }
            oneShots.Add((c, c.length));
            Track();
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
            oneShots.Clear();
        }

        void Tick()
        {
            if (destroyed)
            {
                live.Remove(this);
                return;
            }
            if (AudioListener.pause || !isActiveAndEnabled)
            {
                return;
            }
            float dt = Time.unscaledDeltaTime * Mathf.Abs(m_Pitch);
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                var s = oneShots[i];
                s.left -= dt;
                if (s.left <= 0f)
                {
                    oneShots.RemoveAt(i);
                }
                else
                {
                    oneShots[i] = s;
                }
            }
            if (!m_Playing || m_Paused || m_Clip == null)
            {
                return;
            }
            m_Time += dt;
            if (m_Time >= m_Clip.length)
            {
                if (m_Loop && m_Clip.length > 0f)
                {
                    m_Time = Mathf.Repeat(m_Time, m_Clip.length);
                }
                else
                {
                    m_Playing = false;
                    m_Time = 0f;
                }
            }
        }

        void IEngineComponent.OnAwake()
        {
        }

        void IEngineComponent.OnEnabled()
        {
        }

        void IEngineComponent.OnDisabled()
        {
            m_Playing = false;
            oneShots.Clear();
        }

        void IEngineComponent.OnStart()
        {
            // The clip starts at the Start step in this stub, not when the source awakes as in
            // Unity.
            if (m_PlayOnAwake && m_Clip != null)
            {
                Play();
            }
        }

        void IEngineComponent.OnDestroyed()
        {
            live.Remove(this);
        }
    }
}
