// Stand-in for the Unity engine: Quaternion, a rotation (x, y, z: the axis part, w: the angle part).
// Euler angles follow the engine: turn about Z first, then X, then Y; read back in [0, 360).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        Vector3 Axis { get { return new Vector3(x, y, z); } }
        static Quaternion Make(Vector3 axisPart, float w) { return new Quaternion(axisPart.x, axisPart.y, axisPart.z, w); }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            if (n == Vector3.zero) return identity;
            double half = angle * Mathf.Deg2Rad / 2.0;
            return Make(n * (float)Math.Sin(half), (float)Math.Cos(half));
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }
        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        // read back from where the rotation sends the three axes: forward gives pitch (x) and yaw (y),
        // the heights of right and up give the roll (z); looking straight up or down, the roll is 0
        public Vector3 eulerAngles
        {
            get
            {
                Quaternion q = Normalized(this);
                Vector3 f = q * Vector3.forward, r = q * Vector3.right, u = q * Vector3.up;
                double pitch = Math.Asin(Math.Max(-1f, Math.Min(1f, -f.y)));
                double yaw, roll;
                if (Math.Abs(f.y) < 0.9999f)
                {
                    yaw = Math.Atan2(f.x, f.z);
                    roll = Math.Atan2(r.y, u.y);
                }
                else
                {
                    yaw = Math.Atan2(-r.z, r.x);
                    roll = 0.0;
                }
                return new Vector3(Degrees360(pitch), Degrees360(yaw), Degrees360(roll));
            }
            set { this = Euler(value); }
        }

        static float Degrees360(double radians)
        {
            float d = (float)(radians * Mathf.Rad2Deg) % 360f;
            if (d < 0f) d += 360f;
            return d >= 360f ? 0f : d;
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 axis = Vector3.Cross(fromDirection, toDirection);
            if (axis.magnitude > 1e-6f * fromDirection.magnitude * toDirection.magnitude)
                return AngleAxis(Vector3.Angle(fromDirection, toDirection), axis);
            if (Vector3.Dot(fromDirection, toDirection) >= 0f) return identity;
            // opposite: half a turn about any axis square to the direction
            Vector3 side = Vector3.Cross(fromDirection, Vector3.right);
            if (side.sqrMagnitude < 1e-8f) side = Vector3.Cross(fromDirection, Vector3.up);
            return AngleAxis(180f, side);
        }

        public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

        // first swing the forward axis onto the view direction, then roll about it until up is as asked
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            if (forward == Vector3.zero) return identity;
            Quaternion swing = FromToRotation(Vector3.forward, forward);
            Vector3 f = forward.normalized;
            Vector3 wantedUp = Vector3.Cross(f, Vector3.Cross(upwards, f));
            if (wantedUp.sqrMagnitude < 1e-10f) return swing;
            Vector3 up = swing * Vector3.up;
            float roll = (float)Math.Atan2(Vector3.Dot(Vector3.Cross(up, wantedUp), f), Vector3.Dot(up, wantedUp));
            return AngleAxis(roll * Mathf.Rad2Deg, f) * swing;
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n == 0f) return identity;
            return Make(q.Axis * (-1f / n), q.w / n);
        }

        static Quaternion Normalized(Quaternion q)
        {
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            if (n == 0f) return identity;
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        // the turn that takes a to b, on the short way round
        static Quaternion Between(Quaternion a, Quaternion b)
        {
            Quaternion d = Inverse(Normalized(a)) * Normalized(b);
            return d.w < 0f ? new Quaternion(-d.x, -d.y, -d.z, -d.w) : d;
        }

        // the angle, in degrees, of the turn that takes a to b
        public static float Angle(Quaternion a, Quaternion b)
        {
            Quaternion d = Between(a, b);
            return 2f * (float)Math.Atan2(d.Axis.magnitude, d.w) * Mathf.Rad2Deg;
        }

        // componentwise blend, kept on the short way round, then brought back to unit length
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
            return Normalized(new Quaternion(
                a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t,
                a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t));
        }

        // the share t of the turn from a to b, at an even angular speed
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            Quaternion d = Between(a, b);
            float angle = 2f * (float)Math.Atan2(d.Axis.magnitude, d.w) * Mathf.Rad2Deg;
            if (angle < 1e-4f) return Lerp(a, b, t);
            return Normalized(a) * AngleAxis(angle * t, d.Axis);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            Vector3 va = a.Axis, vb = b.Axis;
            return Make(vb * a.w + va * b.w + Vector3.Cross(va, vb), a.w * b.w - Vector3.Dot(va, vb));
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = q.Axis;
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        // the same rotation, give or take rounding
        public static bool operator ==(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w > 0.999999f; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

        public override bool Equals(object other) { return other is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w; }
        public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0}, {3:0.0})", x, y, z, w);
        }
    }
}
