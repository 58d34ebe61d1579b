using UnityEngine;

// Stand-in for the FMOD Studio sound device (no sound is made): where a 3D event sounds from.
namespace FMOD
{
    public struct ATTRIBUTES_3D
    {
        public Vector3 position;

        public Vector3 forward;
        public Vector3 up;
    }
}
