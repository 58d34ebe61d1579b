// Stand-in for the FMOD Studio sound device (no sound is made): one instance of an event. It plays
// from start() until stop(); the device reads no banks, so it takes an event under event:/music/ or
// event:/amb/ for a loop, which plays until stopped, and any other for a one-shot, which ends a
// second after it started. Every call on it fails once it is released.
namespace FMOD.Studio
{
    public class EventInstance
    {
        const float OneShotLength = 1f;

        public readonly string path;
        bool gone;
        PLAYBACK_STATE now = PLAYBACK_STATE.STOPPED;
        float volume = 1f;
        float startedAt;

        public EventInstance(string path) { this.path = path; }

        public bool isValid() { return !gone; }

        bool loops { get { return path.StartsWith("event:/music/") || path.StartsWith("event:/amb/"); } }

        RESULT Do(global::System.Action change)
        {
            if (gone) return RESULT.ERR_INVALID_HANDLE;
            change?.Invoke();
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes) { return Do(null); }
        public RESULT setVolume(float volume) { return Do(() => this.volume = volume); }
        public RESULT start() { return Do(() => { now = PLAYBACK_STATE.PLAYING; startedAt = UnityEngine.Time.unscaledTime; }); }
        public RESULT stop(STOP_MODE mode) { return Do(() => now = PLAYBACK_STATE.STOPPED); }
        public RESULT release() { return Do(() => gone = true); }

        public RESULT getVolume(out float volume, out float finalvolume)
        {
            volume = finalvolume = this.volume;
            return Do(null);
        }

        public RESULT getPlaybackState(ref PLAYBACK_STATE state)
        {
            if (gone) return RESULT.ERR_INVALID_HANDLE;
            if (now == PLAYBACK_STATE.PLAYING && !loops && UnityEngine.Time.unscaledTime - startedAt >= OneShotLength)
                now = PLAYBACK_STATE.STOPPED;
            state = now;
            return RESULT.OK;
        }
    }
}
