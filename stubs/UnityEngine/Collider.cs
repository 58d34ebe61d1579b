// Stand-in for the Unity engine: Collider, the base of the physics shapes. Nothing collides; a collider
// holds its settings and gives its world box (bounds), which Physics' raycasts test.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        // the shape's box in the object's own space
        internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

        public Bounds bounds
        {
            get
            {
                if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return new Bounds(Vector3.zero, Vector3.zero);
                return Bounds.Transformed(LocalBounds(), transform);
            }
        }
    }
}
