// Stand-in for the Unity engine: the legacy ParticleAnimator; holds its autodestruct setting.
namespace UnityEngine
{
    public class ParticleAnimator : Component
    {
        public bool autodestruct;
    }
}
