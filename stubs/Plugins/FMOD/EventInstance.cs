// Stand-in for the FMOD Studio sound device (no sound is made): one instance of an event. It is playing
// from start() until stop(), and every call on it fails once it is released.
namespace FMOD.Studio
{
    public class EventInstance
    {
        bool gone;
        PLAYBACK_STATE now = PLAYBACK_STATE.STOPPED;

        public EventInstance(string path) { }

        public bool isValid() { return !gone; }

        RESULT Do(global::System.Action change)
        {
            if (gone) return RESULT.ERR_INVALID_HANDLE;
            change?.Invoke();
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) { return Do(null); }
        public RESULT setVolume(float volume) { return Do(null); }
        public RESULT start() { return Do(() => now = PLAYBACK_STATE.PLAYING); }
        public RESULT stop(STOP_MODE mode) { return Do(() => now = PLAYBACK_STATE.STOPPED); }
        public RESULT release() { return Do(() => gone = true); }

        public RESULT getPlaybackState(ref PLAYBACK_STATE state)
        {
            if (gone) return RESULT.ERR_INVALID_HANDLE;
            state = now;
            return RESULT.OK;
        }
    }
}
