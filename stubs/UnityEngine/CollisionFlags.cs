// Stand-in for the Unity engine: CollisionFlags of CharacterController.Move.
namespace UnityEngine
{
    [System.Flags]
    public enum CollisionFlags
    {
        None = 0,
        CollidedSides = 1
    }
}
