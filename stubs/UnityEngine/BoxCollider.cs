// Stand-in for the Unity engine: BoxCollider (center and size in the object's space).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBounds() { return new Bounds(center, size); }
    }
}
