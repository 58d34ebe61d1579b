// Stand-in for the Unity engine: Screen, the size of a window that is never drawn. The size comes from the
// settings UNITY_SCREEN_WIDTH / UNITY_SCREEN_HEIGHT (default 1280x720); SetResolution changes it.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        static int s_Width = Setting("UNITY_SCREEN_WIDTH", 1280);
        static int s_Height = Setting("UNITY_SCREEN_HEIGHT", 720);

        static int Setting(string name, int fallback)
        {
            int v;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out v) && v > 0 ? v : fallback;
        }

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = s_Width, height = s_Height }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
