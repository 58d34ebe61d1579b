// Stand-in for the Unity engine: ColorSpace.
namespace UnityEngine
{
    public enum ColorSpace
    {
        Gamma = 0,
        Linear = 1
    }
}
