// Stand-in for the Unity engine: ParticleSystem. It emits and draws nothing; it holds the settings the
// game gives it, and since there are no particles, clearing them or running them on changes nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public float startRotation;
        public bool enableEmission = true;
        public float gravityModifier;

        public void Clear() { }

        public void Simulate(float t, bool withChildren, bool restart) { }
    }
}
