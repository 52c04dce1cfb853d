// Stands in for the engine's audio: sources keep their settings and play state, no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        bool? m_Playing;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float time;
        public void Play() { m_Playing = true; time = 0f; }
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { m_Playing = false; time = 0f; }
    }
}
