// Stand-in for the Unity engine: ControllerColliderHit, what a CharacterController ran into.
namespace UnityEngine
{
    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }

        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }
}
