// Stand-in for the Unity engine: CharacterController. Nothing collides: Move carries the transform by the
// motion and reports no collision.
namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public Vector3 center;
        public float slopeLimit = 45f;
        public float stepOffset = 0.3f;

        CollisionFlags m_Flags;

        public CollisionFlags collisionFlags { get { return m_Flags; } }

        internal override Bounds LocalBounds()
        {
            float d = radius * 2f;
            return new Bounds(center, new Vector3(d, Mathf.Max(height, d), d));
        }

        public CollisionFlags Move(Vector3 motion)
        {
            transform.position += motion;
            m_Flags = CollisionFlags.None;
            return m_Flags;
        }
    }
}
