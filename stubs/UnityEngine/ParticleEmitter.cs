// Stand-in for the Unity engine: the legacy ParticleEmitter; holds its settings, emits nothing.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public bool enabled = true;
        public float minSize = 0.1f;
        public float maxSize = 0.1f;
        public float minEnergy = 3f;
        public float maxEnergy = 3f;
        public float minEmission = 50f;
        public float maxEmission = 50f;
        public bool useWorldSpace = true;

        public void ClearParticles() { }
    }
}
