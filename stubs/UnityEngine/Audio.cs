// Stand-in for the Unity engine: AudioSource and AudioListener (they hold their values; nothing is heard).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private float m_pitch = 1f;

        public float pitch
        {
            get { return m_pitch; }
            set { m_pitch = value; }
        }

        public void Play()
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
