// Stand-in for the Unity engine: AudioListener, the ear of the scene (no sound here).
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }
}
