// Stand-in for the Unity engine: AudioClip, a sound that is never heard; holds its length and format.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public int samples { get; internal set; }
        public int channels { get; internal set; }
        public int frequency { get; internal set; }
    }
}
