// Stand-in for the FMOD Studio sound device (no sound is made): an event a bank declares.
namespace FMOD.Studio
{
    public class EventDescription
    {
        private readonly string path;

        public EventDescription(string path)
        {
            this.path = path;
        }

        public RESULT getPath(ref string path)
        {
            path = this.path;
            return RESULT.OK;
        }
    }
}
