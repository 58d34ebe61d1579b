using System.Collections.Generic;
using System.IO;

/// <summary>
/// Loads the sound banks from the resource pack's "Sound/" folder (ResourcesPath.LocalBasePath)
/// into the FMOD studio system: first the master banks FMOD needs before any other
/// (LoadPlugins), then the login screen's bank (LoadLoginBank), then every other bank
/// (LoadAllBanks, on a background thread). A bank that is missing is logged and skipped.
/// </summary>
public static class FMOD_FileRead
{
    public const string MasterBank = "Master Bank.bank";
    public const string MasterStringsBank = "Master Bank.strings.bank";
    public const string LoginBank = "Login.bank";

    static HashSet<string> sLoaded = new HashSet<string>();

    public static string BankPath
    {
        get;
        private set;
    }

    public static void InitPath()
    {
        BankPath = ResourcesPath.LocalBasePath + "Sound/";
    }

    static bool LoadBank(string file)
    {
        if (BankPath == null)
        {
            InitPath();
        }
        lock (sLoaded)
        {
            if (sLoaded.Contains(file))
            {
                return true;
            }
        }
        FMOD.Studio.Bank bank;
        FMOD.RESULT result = FMOD_StudioSystem.System.loadBankFile(BankPath + file, out bank);
        if (result != FMOD.RESULT.OK)
        {
            Debuger.LogWarning("FMOD bank:{0} {1}", file, result);
            return false;
        }
        lock (sLoaded)
        {
            sLoaded.Add(file);
        }
        return true;
    }

    public static void LoadPlugins()
    {
        LoadBank(MasterBank);
        LoadBank(MasterStringsBank);
    }

    public static void LoadLoginBank()
    {
        LoadBank(LoginBank);
    }

    public static void LoadAllBanks()
    {
        if (BankPath == null)
        {
            InitPath();
        }
        if (!Directory.Exists(BankPath))
        {
            return;
        }
        string[] files = Directory.GetFiles(BankPath, "*.bank");
        System.Array.Sort(files, System.StringComparer.Ordinal);
        foreach (string file in files)
        {
            LoadBank(Path.GetFileName(file));
        }
    }
}
