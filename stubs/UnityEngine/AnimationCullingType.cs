// Stand-in for the Unity engine: AnimationCullingType.
namespace UnityEngine
{
    public enum AnimationCullingType
    {
        AlwaysAnimate = 0
    }
}
