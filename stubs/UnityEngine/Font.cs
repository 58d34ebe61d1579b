// Stand-in for the Unity engine: Font, an asset holding its name and material; it rasterizes nothing.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Material material;

        public Font() { }
    }
}
