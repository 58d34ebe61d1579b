/// <summary>
/// Settings of the rune screen, from Data/Config/RuneInfo.csv (ConfigLoad rows: key in column 2,
/// value in column 3): runeWithIsOpen (above 0: the rune link is open) and runeWitnOpenNum (how
/// many highest runes the link needs).
/// </summary>
public static class UIRuneInfoConfig
{
    public static int runeWithIsOpen = 0;
    public static int runeWitnOpenNum = 0;

    public static void InitConfig()
    {
        ConfigLoad configLoad = new ConfigLoad();
        configLoad.Load("Data/Config/RuneInfo.csv");
        configLoad.TryGetIntValue("runeWithIsOpen", out runeWithIsOpen, 0);
        configLoad.TryGetIntValue("runeWitnOpenNum", out runeWitnOpenNum, 0);
    }
}
