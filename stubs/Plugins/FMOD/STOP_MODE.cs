// Stand-in for the FMOD Studio sound device (no sound is made): how an event is stopped.
namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }
}
