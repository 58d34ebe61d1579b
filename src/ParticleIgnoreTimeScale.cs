using UnityEngine;

public class ParticleIgnoreTimeScale : MonoBehaviour
{
    private ParticleSystem[] m_particles;
    private float m_lastRealTime;
    private float m_realDeltaTime;

    // Use this for initialization
    void Start()
    {
        m_particles = this.GetComponentsInChildren<ParticleSystem>();
        m_lastRealTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    void Update()
    {
        // Simulate pauses the systems, so they advance by real time alone, also while timeScale is
        // zero.
        if (m_particles == null || m_particles.Length == 0)
            return;

        m_realDeltaTime = Time.realtimeSinceStartup - m_lastRealTime;

        foreach (ParticleSystem particle in m_particles)
        {
            // Each system in the array is advanced by real elapsed time from its current state,
            // without restarting.
            particle.Simulate(m_realDeltaTime, false, false);
        }

        // Updated only after a run, so skipped time adds to the next delta.
        m_lastRealTime = Time.realtimeSinceStartup;
    }
}
