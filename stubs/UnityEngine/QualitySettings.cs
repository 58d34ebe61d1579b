// Stand-in for the Unity engine: QualitySettings (held; nothing is drawn).
namespace UnityEngine
{
    public sealed class QualitySettings : Object
    {
        public static ColorSpace activeColorSpace = ColorSpace.Gamma;
    }
}
