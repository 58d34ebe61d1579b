using UnityEngine;

// Stand-in for the FMOD Studio sound device (no sound is made): its Unity helpers, which turn a
// position into 3D attributes and log failed calls.
namespace FMOD.Studio
{
    public static class UnityUtil
    {
        public static ATTRIBUTES_3D to3DAttributes(Vector3 pos)
        {
            ATTRIBUTES_3D attributes = new ATTRIBUTES_3D();
            attributes.position = pos;
            attributes.forward = Vector3.forward;
            attributes.up = Vector3.up;
            return attributes;
        }

        public static bool ERRCHECK(RESULT result)
        {
            if (result != RESULT.OK)
            {
                LogError("FMOD error: " + result);
                return false;
            }
            return true;
        }

        public static void Log(string msg)
        {
            Debug.Log(msg);
        }

        public static void LogError(string msg)
        {
            Debug.LogError(msg);
        }
    }
}
