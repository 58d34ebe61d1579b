// Stand-in for the Unity engine: Mathf, the float maths helpers the callers use (angles in degrees
// where the engine takes degrees; Round rounds halves to even, as .NET does; Sign(0) is 1).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }
        public static float Acos(float f) { return (float)Math.Acos(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Log(float f) { return (float)Math.Log(f); }

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int i) { return Math.Abs(i); }
        public static float Sign(float f) { return f < 0f ? -1f : 1f; }

        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Round(float f) { return (float)Math.Round(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }

        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Max(params float[] values)
        {
            float best = values.Length > 0 ? values[0] : 0f;
            foreach (float v in values) best = Math.Max(best, v);
            return best;
        }

        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

        public static float LerpUnclamped(float from, float to, float t) { return from + (to - from) * t; }
        public static float Lerp(float from, float to, float t) { return LerpUnclamped(from, to, Clamp01(t)); }

        // the short way round the circle, in degrees
        public static float LerpAngle(float from, float to, float t)
        {
            // IEEERemainder rounds a half to even, so a difference of exactly -180 stays -180
            // here, where Unity turns it into +180 and lerps the other way round.
            return from + (float)Math.IEEERemainder(to - from, 360.0) * Clamp01(t);
        }

        // a step of at most maxDelta toward the target, never past it
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return current < target ? Math.Min(current + maxDelta, target) : Math.Max(current - maxDelta, target);
        }

        // t folded into [0, length)
        public static float Repeat(float t, float length)
        {
            float r = t % length;
            if (r < 0f) r += length;
            return r >= length ? 0f : r;
        }

        // t going up to length and back down to 0, over and over
        public static float PingPong(float t, float length)
        {
            float r = Repeat(t, length * 2f);
            return r <= length ? r : length * 2f - r;
        }

        // gradient noise on the integer lattice, in [0,1]
        public static float PerlinNoise(float x, float y)
        {
            int xi = FloorToInt(x), yi = FloorToInt(y);
            float xf = x - xi, yf = y - yi;
            float u = Fade(xf), v = Fade(yf);
            float n00 = Grad(Hash(xi, yi), xf, yf);
            float n10 = Grad(Hash(xi + 1, yi), xf - 1f, yf);
            float n01 = Grad(Hash(xi, yi + 1), xf, yf - 1f);
            float n11 = Grad(Hash(xi + 1, yi + 1), xf - 1f, yf - 1f);
            return Clamp01(LerpUnclamped(LerpUnclamped(n00, n10, u), LerpUnclamped(n01, n11, u), v) * 0.5f + 0.5f);
        }
        static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }
        static int Hash(int x, int y)
        {
            unchecked
            {
                uint h = (uint)x * 374761393u + (uint)y * 668265263u;
                h = (h ^ (h >> 13)) * 1274126177u;
                return (int)((h ^ (h >> 16)) & 7);
            }
        }
        // one of eight directions, dotted with the offset
        static float Grad(int h, float x, float y)
        {
            switch (h)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                case 3: return -x - y;
                case 4: return x;
                case 5: return -x;
                case 6: return y;
                default: return -y;
            }
        }
    }
}
