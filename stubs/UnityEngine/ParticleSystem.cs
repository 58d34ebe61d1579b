// Stand-in for the Unity engine: ParticleSystem. It emits and draws nothing; it holds its settings and
// its play state, and its time runs with the game clock while it plays.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float startSize = 1f;

        public float startRotation;

        public float duration = 5f;
        public bool loop = true;

        public float playbackSpeed = 1f;

        public bool enableEmission = true;

        public float gravityModifier;
        public float simulationTime;

        bool m_Playing;
        bool m_Paused;
        float m_PlayedFrom;   // Time.time when the running stretch began
        float m_Elapsed;      // time run before that stretch

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public float time
        {
            get
            {
                float t = m_Elapsed + (isPlaying ? (Time.time - m_PlayedFrom) * playbackSpeed : 0f);
                return loop || duration <= 0f ? (duration > 0f ? Mathf.Repeat(t, duration) : t) : Mathf.Min(t, duration);
            }
            set { m_Elapsed = value; m_PlayedFrom = Time.time; }
        }

        ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public void Clear() { }

        // moves the system's clock on by t (from zero when restart) and leaves it paused there
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem ps in Targets(withChildren))
            {
                float from = restart ? 0f : ps.time;
                ps.m_Elapsed = from + t;
                ps.m_Playing = true;
                ps.m_Paused = true;
                ps.simulationTime = ps.m_Elapsed;
            }
        }
    }
}
