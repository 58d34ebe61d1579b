// Stand-in for the Unity engine: QualitySettings (held; nothing is drawn).
namespace UnityEngine
{
    public sealed class QualitySettings : Object
    {
        public static ColorSpace activeColorSpace = ColorSpace.Gamma;
        public static int antiAliasing;
        public static int vSyncCount = 1;
        public static int pixelLightCount = 4;
        public static float shadowDistance = 150f;
    }
}
