// Stand-in for the FMOD Studio sound device (no sound is made): a loaded bank file. The device
// cannot read the bank format, so a bank lists no events.
namespace FMOD.Studio
{
    public class Bank
    {
        private readonly string path;
        private readonly EventDescription[] events = new EventDescription[0];

        public Bank(string path)
        {
            this.path = path;
        }

        public RESULT getEventList(ref EventDescription[] array)
        {
            array = events;
            return RESULT.OK;
        }

        public RESULT getPath(ref string path)
        {
            path = this.path;
            return RESULT.OK;
        }
    }
}
