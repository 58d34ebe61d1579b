using System.Collections.Generic;
using Csv;

/// <summary>
/// The language the game shows (UseLanguage, saved by SysSettingLoader) and its texts.
/// Init reads the text tables through CsvReader.LoadURL, which takes a non-Chinese language's
/// copy from Data/Config_en/: Language.csv (column 0 the Chinese source text or code, column 1
/// the text shown) for GetCodeText, and CGLanguage.csv (same columns) for the story and movie
/// texts of GetCGText. A text with no row stays as it is; the Chinese game needs no rows.
/// </summary>
public class ComLanguage
{
    /// <summary>
    /// The value is the language's id (saved as "LanguagePackId", listed in LanguageTypesCN).
    /// </summary>
    public enum Language
    {
        CN = 0,
        EN = 1,
    }

    public static readonly string[] LanguageTypesCN = new string[] { "中文", "English" };

    public const string CodeTextFile = "Data/Config/Language.csv";
    public const string CGTextFile = "Data/Config/CGLanguage.csv";

    static ComLanguage sInstance = new ComLanguage();

    public static ComLanguage instance
    {
        get { return sInstance; }
    }

    public Language UseLanguage
    {
        get;
        private set;
    }

    Dictionary<string, string> mCodeTexts = new Dictionary<string, string>();
    Dictionary<string, string> mCGTexts = new Dictionary<string, string>();

    /// <summary>
    /// An id that is no language keeps the language in use.
    /// </summary>
    public void SetLanguage(int id)
    {
        if (System.Enum.IsDefined(typeof(Language), id))
        {
            UseLanguage = (Language)id;
        }
        else
        {
            Debuger.LogWarning("ComLanguage.SetLanguage id:{0} is no language!", id);
        }
    }

    public void Init()
    {
        Dictionary<string, string> codes = new Dictionary<string, string>();
        Dictionary<string, string> cgs = new Dictionary<string, string>();
        Load(CodeTextFile, codes);
        Load(CGTextFile, cgs);
        mCodeTexts = codes;
        mCGTexts = cgs;
    }

    static void Load(string file, Dictionary<string, string> texts)
    {
        CsvReader reader = new CsvReader();
        reader.LoadURL(file, ',');
        for (int i = 0; i < reader.getYCount(); i++)
        {
            string key = reader.getStr(i, 0);
            if (string.IsNullOrEmpty(key))
            {
                continue;
            }
            texts[key] = reader.getStr(i, 1);
        }
    }

    /// <summary>
    /// The text of a code or source text; null when there is none.
    /// </summary>
    public string GetCodeText(string code)
    {
        string text;
        if (code != null && mCodeTexts.TryGetValue(code, out text) && !string.IsNullOrEmpty(text))
        {
            return text;
        }
        return null;
    }

    /// <summary>
    /// A story text in the language in use (the text itself when it has no row).
    /// </summary>
    public string GetCGText(string text)
    {
        string value;
        if (text != null && mCGTexts.TryGetValue(text, out value) && !string.IsNullOrEmpty(value))
        {
            return value;
        }
        return text;
    }
}
