// Stand-in for the Unity engine: the legacy ParticleEmitter; holds whether it emits; emits nothing.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool emit = true;

        public void ClearParticles() { }
    }
}
