/// <summary>
/// Holds static flags and a text string shared across the program as globals.
/// </summary>
public class ParseGMTools
{
    private static bool s_testload;
    public  static bool s_testloadPause;
    public static string s_uiText;

    public static bool s_testcg = false;

    
}
