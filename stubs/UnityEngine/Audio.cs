// Stand-in for the Unity engine: AudioSource and AudioListener (they hold their values; nothing is heard).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private float m_pitch = 1f;
        [SerializeField]
        private float m_volume = 1f;
        private bool m_playing;

        public float pitch
        {
            get { return m_pitch; }
            set { m_pitch = value; }
        }

        public float volume
        {
            get { return m_volume; }
            set { m_volume = value; }
        }

        /// <summary>
        /// Playing lasts until Stop (there is no clip length).
        /// </summary>
        public bool isPlaying { get { return m_playing; } }

        public void Play()
        {
            m_playing = true;
        }

        public void Stop()
        {
            m_playing = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
