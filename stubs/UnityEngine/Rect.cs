// Stand-in for the Unity engine: Rect, a box in the plane kept as corner (x, y) and size. Moving one
// edge (xMin, yMax, ...) keeps the opposite edge where it was.
namespace UnityEngine
{
    public struct Rect
    {
        float left, bottom, w, h;

        public Rect(float x, float y, float width, float height) { left = x; bottom = y; w = width; h = height; }

        public float x { get { return left; } set { left = value; } }
        public float y { get { return bottom; } set { bottom = value; } }
        public float width { get { return w; } set { w = value; } }
        public float height { get { return h; } set { h = value; } }

        public float xMin { get { return left; } set { w += left - value; left = value; } }
        public float yMin { get { return bottom; } set { h += bottom - value; bottom = value; } }
        public float xMax { get { return left + w; } set { w = value - left; } }
        public float yMax { get { return bottom + h; } set { h = value - bottom; } }

        // the low edges belong to the box, the high edges do not
        public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }

        public static bool operator ==(Rect a, Rect b) { return a.left == b.left && a.bottom == b.bottom && a.w == b.w && a.h == b.h; }
        public static bool operator !=(Rect a, Rect b) { return !(a == b); }
        public override bool Equals(object other) { return other is Rect r && this == r; }
        public override int GetHashCode() { return System.HashCode.Combine(left, bottom, w, h); }
    }
}
