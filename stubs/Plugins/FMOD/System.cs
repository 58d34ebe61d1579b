using System.Collections.Generic;

// Stand-in for the FMOD Studio sound device (no sound is made): the studio system, holding the
// banks loaded from files and handing out event instances.
namespace FMOD.Studio
{
    public class System
    {
        private readonly List<Bank> banks = new List<Bank>();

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
            return RESULT.OK;
        }
    }
}
