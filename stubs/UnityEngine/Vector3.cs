// Stand-in for the Unity engine: Vector3, a point or direction in the engine's left-handed space (Y up,
// Z forward). == says "close enough" (within 1e-5), Equals compares exactly, as the callers expect.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Holds a point or direction as three floats, with the arithmetic, products and interpolation
    /// built on them. magnitude, normalized, Angle and ProjectOnPlane all go through Dot, and Slerp
    /// combines Cross, Angle and Quaternion.AngleAxis. Vectors no longer than 1e-5 count as having
    /// no direction: normalized gives zero, and Slerp falls back to Lerp.
    /// </summary>
    public struct Vector3
    {
        const float Tolerance = 1e-5f;

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0f) { }

        public float this[int axis]
        {
            get { return axis == 0 ? x : axis == 1 ? y : axis == 2 ? z : throw new IndexOutOfRangeException("Vector3 axis " + axis); }
            set
            {
                if (axis == 0) x = value;
                else if (axis == 1) y = value;
                else if (axis == 2) z = value;
                else throw new IndexOutOfRangeException("Vector3 axis " + axis);
            }
        }

        public static Vector3 zero { get { return new Vector3(); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float sqrMagnitude { get { return Dot(this, this); } }
        public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }

        // unit length, or zero when too short to give a direction
        public Vector3 normalized
        {
            get
            {
                float len = magnitude;
                return len > Tolerance ? this * (1f / len) : new Vector3();
            }
        }
        public void Normalize() { this = normalized; }

        public static float Distance(Vector3 a, Vector3 b) { return (b - a).magnitude; }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - b.y * a.z, a.z * b.x - b.z * a.x, a.x * b.y - b.x * a.y);
        }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
        public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

        // the unsigned angle between two directions, in degrees (0 when either is zero)
        public static float Angle(Vector3 from, Vector3 to)
        {
            return (float)Math.Atan2(Cross(from, to).magnitude, Dot(from, to)) * Mathf.Rad2Deg;
        }

        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }

        // turns the direction along the arc from a to b, and blends the length in a straight line
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            float lenA = a.magnitude, lenB = b.magnitude;
            if (lenA <= Tolerance || lenB <= Tolerance) return Lerp(a, b, t);
            Vector3 axis = Cross(a, b);
            if (axis.magnitude <= Tolerance * lenA * lenB)
            {
                if (Dot(a, b) > 0f) return Lerp(a, b, t);
                // opposite ways: swing round through any side
                axis = Cross(a, Math.Abs(a.x) < 0.9f * lenA ? right : up);
            }
            Vector3 dir = Quaternion.AngleAxis(Angle(a, b) * t, axis) * (a * (1f / lenA));
            return dir * (lenA + (lenB - lenA) * t);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 rest = target - current;
            float left = rest.magnitude;
            if (left == 0f || left <= maxDistanceDelta) return target;
            return current + rest * (maxDistanceDelta / left);
        }

        // what is left of the vector once its part along the plane's normal is taken away
        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
        {
            float nn = Dot(planeNormal, planeNormal);
            if (nn == 0f) return vector;
            return vector - planeNormal * (Dot(vector, planeNormal) / nn);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 v) { return new Vector3(-v.x, -v.y, -v.z); }
        public static Vector3 operator *(Vector3 v, float k) { return new Vector3(v.x * k, v.y * k, v.z * k); }
        public static Vector3 operator *(float k, Vector3 v) { return v * k; }
        public static Vector3 operator /(Vector3 v, float k) { return new Vector3(v.x / k, v.y / k, v.z / k); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < Tolerance * Tolerance; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
        }
    }
}
