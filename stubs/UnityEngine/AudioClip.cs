// Stand-in for the Unity engine: AudioClip, a sound that is never heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
