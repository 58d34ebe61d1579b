// Stand-in for the Unity engine: PlayMode of Animation.Play.
namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }
}
