// Stand-in for the Unity engine: Vector4, four floats (the callers keep UI clip regions and shader
// values in it). == says "close enough" (within 1e-5), as for the other vectors.
using System;

namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Vector4 zero { get { return new Vector4(); } }

        public static Vector4 operator *(Vector4 v, float k) { return new Vector4(v.x * k, v.y * k, v.z * k, v.w * k); }
        public static bool operator ==(Vector4 p, Vector4 q)
        {
            float dx = p.x - q.x, dy = p.y - q.y, dz = p.z - q.z, dw = p.w - q.w;
            return dx * dx + dy * dy + dz * dz + dw * dw < 1e-10f;
        }
        public static bool operator !=(Vector4 p, Vector4 q) { return !(p == q); }

        public override bool Equals(object other) { return other is Vector4 v && x == v.x && y == v.y && z == v.z && w == v.w; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
    }
}
