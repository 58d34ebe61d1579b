// Stand-in for the FMOD Studio sound device (no sound is made): one instance of an event. It keeps
// its position and volume, plays from start() until stop(), and is invalid once released.
namespace FMOD.Studio
{
    public class EventInstance
    {
        private readonly string path;
        private bool released;
        private PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;
        private ATTRIBUTES_3D attributes;
        private float volume = 1f;

        public EventInstance(string path)
        {
            this.path = path;
        }

        public bool isValid()
        {
            return !released;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (released) return RESULT.ERR_INVALID_HANDLE;
            this.attributes = attributes;
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            if (released) return RESULT.ERR_INVALID_HANDLE;
            this.volume = volume;
            return RESULT.OK;
        }

        public RESULT start()
        {
            if (released) return RESULT.ERR_INVALID_HANDLE;
            state = PLAYBACK_STATE.PLAYING;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (released) return RESULT.ERR_INVALID_HANDLE;
            state = PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        public RESULT release()
        {
            if (released) return RESULT.ERR_INVALID_HANDLE;
            released = true;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(ref PLAYBACK_STATE state)
        {
            if (released) return RESULT.ERR_INVALID_HANDLE;
            state = this.state;
            return RESULT.OK;
        }

        public override string ToString()
        {
            return string.Format("{0} ({1}, volume {2}, at {3})", path, state, volume, attributes.position);
        }
    }
}
