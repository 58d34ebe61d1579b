// Stand-in for the Unity engine: AnimationClip, a named clip with a length and wrap mode (it moves nothing).
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        float m_Length;

        public WrapMode wrapMode;

        public float length { get { return m_Length; } internal set { m_Length = value; } }
    }
}
