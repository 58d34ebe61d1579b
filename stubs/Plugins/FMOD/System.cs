using System.Collections.Generic;

// Stand-in for the FMOD Studio sound device (no sound is made): the studio system, holding the
// banks loaded from files and handing out event instances; what it holds now (the instances not
// released) is its "instances".
namespace FMOD.Studio
{
    public class System
    {
        private readonly List<Bank> banks = new List<Bank>();
        private readonly List<EventInstance> made = new List<EventInstance>();

        public EventInstance[] instances
        {
            get { lock (made) { made.RemoveAll(i => !i.isValid()); return made.ToArray(); } }
        }

        public RESULT loadBankFile(string filename, out Bank bank)
        {
            bank = null;
            if (!global::System.IO.File.Exists(filename)) return RESULT.ERR_FILE_NOTFOUND;
            bank = new Bank(filename);
            banks.Add(bank);
            return RESULT.OK;
        }

        public RESULT getBankList(ref Bank[] array)
        {
            array = banks.ToArray();
            return RESULT.OK;
        }

        public RESULT getEvent(string path, out EventInstance instance)
        {
            instance = null;
            if (string.IsNullOrEmpty(path) || !path.StartsWith("event:/")) return RESULT.ERR_EVENT_NOTFOUND;
            instance = new EventInstance(path);
            lock (made) { made.RemoveAll(i => !i.isValid()); made.Add(instance); }
            return RESULT.OK;
        }
    }
}
