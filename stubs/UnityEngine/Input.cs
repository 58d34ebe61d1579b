// Stand-in for the Unity engine: Input. There is no keyboard, mouse or touch screen: nothing is pressed but
// the one press the host (the player program or a test) makes with Press and Release, which reads as mouse
// button 0 (the finger) held at that screen position.
namespace UnityEngine
{
    public static class Input
    {
        static bool s_Pressed;
        static int s_PressFrame = -1;
        static Vector3 s_Position;

        public static Vector3 mousePosition { get { return s_Position; } }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }

        public static bool GetMouseButton(int button) { return button == 0 && s_Pressed; }
        public static bool GetMouseButtonDown(int button) { return GetMouseButton(button) && Time.frameCount == s_PressFrame; }

        public static float GetAxis(string axisName) { return 0f; }

        /// <summary>The host's press: mouse button 0 (the finger) goes down at that screen position, from the
        /// next frame on, until Release.</summary>
        public static void Press(Vector3 position)
        {
            s_Pressed = true;
            s_PressFrame = Time.frameCount + 1;
            s_Position = position;
        }

        /// <summary>The host's press is let go where it is.</summary>
        public static void Release()
        {
            s_Pressed = false;
        }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, J = 106, Z = 122 }
}
