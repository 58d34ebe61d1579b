// Stand-in for the Unity engine: QueueMode of Animation.PlayQueued.
namespace UnityEngine
{
    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2
    }
}
