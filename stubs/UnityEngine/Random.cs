// Stand-in for the Unity engine: Random, the engine's shared random numbers (drawn from System.Random).
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        static readonly System.Random source = new System.Random();

        // from 0 to 1, both ends included
        public static float value { get { return source.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        // min and max both included
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // max left out; an empty range gives min
        public static int Range(int min, int max) { return max > min ? source.Next(min, max) : min; }

        [Obsolete("Use Random.Range instead")]
        public static float RandomRange(float min, float max) { return Range(min, max); }

        // a point spread evenly over the disc of radius 1
        public static Vector2 insideUnitCircle
        {
            get
            {
                double turn = source.NextDouble() * 2.0 * Math.PI, radius = Math.Sqrt(source.NextDouble());
                return new Vector2((float)(radius * Math.Cos(turn)), (float)(radius * Math.Sin(turn)));
            }
        }
    }
}
