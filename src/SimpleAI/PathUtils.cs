using UnityEngine;

namespace SimpleAI
{
    public static class PathUtils
    {
        //----------------------------------------------------------------------
        public static bool AreVertsTheSame(Vector3 v1, Vector3 v2)
        {
            // The threshold is squared, so points within about 0.001 units count as the same.
            return (v1 - v2).sqrMagnitude < 1.0000001e-06f;
        }

        //----------------------------------------------------------------------
        // This method returns the angle between dir1 and dir2 in the clock-wise direction
        // Observe in the code that the cross product is always crossed with the up, so we're
        // computing the angle in the XZ plane.
        public static float CalcClockwiseAngle(Vector3 dir1, Vector3 dir2)
        {
            // Height is dropped so that only the XZ direction matters.
            dir1.y = 0.0f; dir2.y = 0.0f;
            dir1.Normalize();
            dir2.Normalize();

            // Determine the rotation axis
            Vector3 rotationAxis = Vector3.Cross(dir1, Vector3.up);
            rotationAxis.Normalize();

            float dot = Vector3.Dot(dir2, rotationAxis);
            float angle = 0.0f;

            float val = Vector3.Dot(dir1, dir2);

            // The result is in [0, 2π). With dir1 forward (+z), dir2 right (+x) gives π/2 and dir2
            // left gives 3π/2.
            if (dot > 0)
                angle = (Mathf.PI * 2.0f) - Mathf.Acos(val);
            else
                angle = Mathf.Acos(val);

            return angle;
        }
    }
}
