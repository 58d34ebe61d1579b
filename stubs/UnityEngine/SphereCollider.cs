// Stand-in for the Unity engine: SphereCollider (center and radius in the object's space).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds LocalBounds() { return new Bounds(center, Vector3.one * (radius * 2f)); }
    }
}
