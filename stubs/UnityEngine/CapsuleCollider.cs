// Stand-in for the Unity engine: CapsuleCollider (center, radius, height along the axis given by direction:
// 0 X, 1 Y, 2 Z).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Bounds LocalBounds()
        {
            float d = radius * 2f;
            Vector3 size = new Vector3(d, d, d);
            size[Mathf.Clamp(direction, 0, 2)] = Mathf.Max(height, d);
            return new Bounds(center, size);
        }
    }
}
