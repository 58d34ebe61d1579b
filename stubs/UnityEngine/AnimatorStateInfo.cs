// Stand-in for the Unity engine: AnimatorStateInfo, what an Animator's layer is playing and how far.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal float m_NormalizedTime;

        public float normalizedTime { get { return m_NormalizedTime; } }
    }
}
