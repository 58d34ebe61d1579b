// Stand-in for the FMOD Studio sound device (no sound is made): an event a bank declares. No bank is read
// here, so none is ever listed.
namespace FMOD.Studio
{
    public class EventDescription
    {
        public RESULT getPath(ref string path)
        {
            path = null;
            return RESULT.OK;
        }
    }
}
