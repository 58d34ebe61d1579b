// Stand-in for the Unity engine: Bounds, an axis-aligned box, kept as its low and high corners.
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 lo, hi;

        public Bounds(Vector3 center, Vector3 size)
        {
            lo = center - size * 0.5f;
            hi = center + size * 0.5f;
        }

        public Vector3 min { get { return lo; } set { lo = value; } }
        public Vector3 max { get { return hi; } set { hi = value; } }
        public Vector3 size { get { return hi - lo; } set { this = new Bounds(center, value); } }
        public Vector3 center
        {
            get { return (lo + hi) * 0.5f; }
            set { Vector3 shift = value - center; lo += shift; hi += shift; }
        }

        // grow to take in the point
        public void Encapsulate(Vector3 point) { lo = Vector3.Min(lo, point); hi = Vector3.Max(hi, point); }

        public bool Contains(Vector3 p)
        {
            return lo.x <= p.x && p.x <= hi.x && lo.y <= p.y && p.y <= hi.y && lo.z <= p.z && p.z <= hi.z;
        }

        public bool IntersectRay(Ray ray) { float distance; return IntersectRay(ray, out distance); }

        // clip the ray's line by the three pairs of faces; what is left of it, if anything, is inside the box.
        // A ray that starts inside gives a negative distance (back to where the line came in).
        public bool IntersectRay(Ray ray, out float distance)
        {
            Vector3 from = ray.origin, dir = ray.direction;
            float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = from[axis], d = dir[axis], a = lo[axis], b = hi[axis];
                if (d == 0f)
                {
                    if (o < a || o > b) return false;
                    continue;
                }
                float near = ((d > 0f ? a : b) - o) / d, far = ((d > 0f ? b : a) - o) / d;
                if (near > enter) enter = near;
                if (far < leave) leave = far;
            }
            if (enter > leave || leave < 0f) return false;
            distance = enter;
            return true;
        }

        // the world box around a local box carried by a transform (position, rotation, scale): the box
        // around its eight moved corners
        internal static Bounds Transformed(Bounds local, Transform t)
        {
            if (t == null) return local;
            Bounds world = new Bounds(t.TransformPoint(local.lo), Vector3.zero);
            for (int corner = 1; corner < 8; corner++)
            {
                Vector3 c = new Vector3((corner & 1) != 0 ? local.hi.x : local.lo.x, (corner & 2) != 0 ? local.hi.y : local.lo.y, (corner & 4) != 0 ? local.hi.z : local.lo.z);
                world.Encapsulate(t.TransformPoint(c));
            }
            return world;
        }
    }
}
