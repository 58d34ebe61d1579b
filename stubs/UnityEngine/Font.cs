// Stand-in for the Unity engine: Font, an asset holding its name, material and size settings; it rasterizes nothing.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Material material;
        public string[] fontNames = new string[0];
        public int fontSize;
        public bool dynamic { get { return true; } }

        public Font() { }
        public Font(string name) { this.name = name; }
    }
}
