// Stand-in for the Unity engine: AudioSource. It plays no sound; it holds its clip, settings and play state.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float minDistance = 1f;
        public float maxDistance = 500f;

        bool m_Playing;
        float m_StartedAt;

        public float time
        {
            get { return m_Playing ? Time.time - m_StartedAt : 0f; }
            set { m_StartedAt = Time.time - value; }
        }

        // playing until the clip's length has run out (for ever when looping)
        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (loop || clip == null) return clip != null;
                return Time.time - m_StartedAt < clip.length / Mathf.Max(pitch, 0.0001f);
            }
        }

        public void Play() { m_Playing = true; m_StartedAt = Time.time; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
