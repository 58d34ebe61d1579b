// Stand-in for the Unity engine: FogMode.
namespace UnityEngine
{
    public enum FogMode
    {
        ExponentialSquared = 3
    }
}
