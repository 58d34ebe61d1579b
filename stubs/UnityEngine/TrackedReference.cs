// Stand-in for the Unity engine: TrackedReference, the base of the engine's handles (AnimationState):
// usable as a bool, true when there is one.
namespace UnityEngine
{
    public class TrackedReference
    {
        public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
    }
}
