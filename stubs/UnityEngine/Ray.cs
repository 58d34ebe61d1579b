// Stand-in for the Unity engine: Ray, a start point and a unit direction.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 start, heading;

        public Ray(Vector3 origin, Vector3 direction) { start = origin; heading = direction.normalized; }

        public Vector3 origin { get { return start; } set { start = value; } }
        public Vector3 direction { get { return heading; } set { heading = value.normalized; } }

        public Vector3 GetPoint(float distance) { return start + heading * distance; }
    }
}
