// Stand-in for the Unity engine: Input. There is no keyboard, mouse or touch screen: nothing is pressed.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }

        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }

        public static float GetAxis(string axisName) { return 0f; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, J = 106, Z = 122 }
}
