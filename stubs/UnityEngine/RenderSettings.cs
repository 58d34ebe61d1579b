// Stand-in for the Unity engine: RenderSettings, the scene's fog, ambient and flare settings as the game
// sets them (held, not drawn).
namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        public static bool fog;
        public static FogMode fogMode = FogMode.ExponentialSquared;
        public static Color fogColor;
        public static float fogDensity;
        public static float fogStartDistance;
        public static float fogEndDistance;
        public static Color ambientLight;
        public static float haloStrength;
        public static float flareStrength;
        public static float flareFadeSpeed;
    }
}
