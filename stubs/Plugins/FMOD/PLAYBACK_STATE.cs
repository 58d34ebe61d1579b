// Stand-in for the FMOD Studio sound device (no sound is made): the state an event reports.
namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        STOPPED,
    }
}
