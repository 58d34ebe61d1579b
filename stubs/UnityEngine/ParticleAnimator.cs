// Stand-in for the Unity engine: the legacy ParticleAnimator; holds its settings.
namespace UnityEngine
{
    public class ParticleAnimator : Component
    {
        public bool autodestruct;
        public bool doesAnimateColor = true;
        public Color[] colorAnimation = new Color[5];
        public Vector3 force;
        public float damping = 1f;
    }
}
