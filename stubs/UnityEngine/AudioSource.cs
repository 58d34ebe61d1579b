// Stand-in for the Unity engine: AudioSource. It plays no sound; it holds its clip.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
    }
}
