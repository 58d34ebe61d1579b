// Stand-in for the Unity engine: AudioListener, the ear of the scene (no sound here); holds the master volume.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
