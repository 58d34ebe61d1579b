// Stand-in for the Unity engine: Color32, a colour as four bytes; a Color turns into one without a cast.
namespace UnityEngine
{
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public static implicit operator Color32(Color c)
        {
            return new Color32 { r = Channel(c.r), g = Channel(c.g), b = Channel(c.b), a = Channel(c.a) };
        }

        // 0..1 to 0..255, rounded to the nearest step
        static byte Channel(float v)
        {
            if (v <= 0f) return 0;
            if (v >= 1f) return 255;
            return (byte)(v * 255f + 0.5f);
        }
    }
}
