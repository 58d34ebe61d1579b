// Stand-in for the Unity engine: Vector2, a point or direction in the plane (screen and UI space).
// It turns into a Vector3 with z = 0 and back (dropping z) without a cast, as the callers write it.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Holds a plane point as two floats. == treats vectors closer than 1e-5 as equal, while Equals
    /// and GetHashCode use the exact floats, so two vectors can be == yet hash differently.
    /// </summary>
    public struct Vector2
    {
        const float Tolerance = 1e-5f;

        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public float this[int axis]
        {
            get { return axis == 0 ? x : axis == 1 ? y : throw new IndexOutOfRangeException("Vector2 axis " + axis); }
            set
            {
                if (axis == 0) x = value;
                else if (axis == 1) y = value;
                else throw new IndexOutOfRangeException("Vector2 axis " + axis);
            }
        }

        public static Vector2 zero { get { return new Vector2(); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }

        public float sqrMagnitude { get { return x * x + y * y; } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public Vector2 normalized
        {
            get
            {
                float len = magnitude;
                return len > Tolerance ? new Vector2(x / len, y / len) : new Vector2();
            }
        }

        public void Set(float newX, float newY) { x = newX; y = newY; }

        public static float Distance(Vector2 a, Vector2 b) { return (b - a).magnitude; }

        // unsigned, in degrees
        public static float Angle(Vector2 from, Vector2 to)
        {
            float cross = from.x * to.y - from.y * to.x;
            return Math.Abs((float)Math.Atan2(cross, from.x * to.x + from.y * to.y)) * Mathf.Rad2Deg;
        }

        public static Vector2 ClampMagnitude(Vector2 v, float maxLength)
        {
            float len = v.magnitude;
            return len > maxLength ? v * (maxLength / len) : v;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 v, float k) { return new Vector2(v.x * k, v.y * k); }
        public static Vector2 operator /(Vector2 v, float k) { return new Vector2(v.x / k, v.y / k); }
        public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < Tolerance * Tolerance; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

        public override bool Equals(object other) { return other is Vector2 v && x == v.x && y == v.y; }
        public override int GetHashCode() { return HashCode.Combine(x, y); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", x, y); }
    }
}
