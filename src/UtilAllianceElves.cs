/*
 * Turns the help assistant's reply text into the chat label's markup. StandardText strips a
 * leading "A:", notes the not-recognised prefix and cuts everything from the <默认回复> tag onward. It
 * then fills @rolename, @server and @id from the player and rewrites <ask q=arg(...)>, <ask>,
 * <url> and <bq> tags into #h link runs and #a codes. StandardAskText rewrites only plain <ask>
 * tags, and in their mail form.
 */
using System;
using System.Text.RegularExpressions;

public class UtilAllianceElves
{
    /// <summary>
    /// The help assistant's server (host:port), from the setting GAME_CHATBOT_HOST; by default the
    /// login centre's address, whose stand-in answers it.
    /// </summary>
    public static string host { get { return Environment.GetEnvironmentVariable("GAME_CHATBOT_HOST") ?? LoginInfo.ip; } }

    public enum AskType
    {
        Interior,
        Mail,
    }

    /// <summary>
    /// Returns false only when the text, after "A:" is removed, starts with the &lt;暂时无法给您答案&gt;
    /// tag, which is then removed.
    /// </summary>
    public static bool StandardText(out string outText, string text)
    {
        outText = text;
        if (outText.StartsWith("A:"))
        {
            outText = outText.Replace("A:", string.Empty);
        }

        bool bRecognition = true;
        if (outText.StartsWith("<暂时无法给您答案>"))
        {
            bRecognition = false;
            outText = outText.Replace("<暂时无法给您答案>", string.Empty);
        }

        if (outText.IndexOf("<默认回复>") != -1)
        {
            outText = outText.Substring(0, outText.IndexOf("<默认回复>"));
        }

        outText = outText.Replace("@rolename", GameData.instance.summoner.name).Replace("@server", LoginManager.Instance.lastServerName).Replace("@id", GameData.instance.summoner.id.dbid.ToString());

        // Argument asks are rewritten before plain asks; the plain pattern matches only a bare
        // <ask> opening tag, so it does not catch the argument form.
        MatchCollection mcAskArg = Regex.Matches(outText, "<ask q=arg\\(@.*?\\).*?>.*?</ask>");
        foreach (Match item in mcAskArg)
        {
            string CaptureValue = item.Value;
            outText = outText.Replace(CaptureValue, GetAskArgText(CaptureValue));
        }

        MatchCollection mcAsk = Regex.Matches(outText, "<ask>.*?</ask>");
        foreach (Match item in mcAsk)
        {
            string CaptureValue = item.Value;
            outText = outText.Replace(CaptureValue, GetAskText(CaptureValue));
        }

        MatchCollection mcUrl = Regex.Matches(outText, "<url>.*?</url>");
        foreach (Match item in mcUrl)
        {
            string CaptureValue = item.Value;
            outText = outText.Replace(CaptureValue, GetUrlText(CaptureValue));
        }

        MatchCollection mc = Regex.Matches(outText, "<bq>\\d*</bq>");
        foreach (Match item in mc)
        {
            string CaptureValue = item.Value;
            outText = outText.Replace(CaptureValue, GetBqText(CaptureValue));
        }

        return bRecognition;
    }

    public static void StandardAskText(out string outText, string text)
    {
        outText = text;

        MatchCollection mcAsk = Regex.Matches(outText, "<ask>.*?</ask>");
        foreach (Match item in mcAsk)
        {
            string CaptureValue = item.Value;
            outText = outText.Replace(CaptureValue, GetAskText(CaptureValue, AskType.Mail));
        }
    }

    private static string GetAskArgText(string text)
    {
        // <ask q=arg(@content.result.player_talents.#cur_ranking)>斗魂数量</ask>
        Match argReplace = Regex.Match(text, "<ask q=arg\\(@.*?\\).*?>");
        // Example: <ask q=arg(@x.y)>label</ask> gives label{askArg=(@x.y)@label} inside the #h…#h
        // run. The argument keeps its parentheses because only the "<ask q=arg" text and each '>'
        // character are removed from the opening tag.
        string replaceText = argReplace.Value;
        string tempText = text.Replace(replaceText, string.Empty);
        string remarkText = tempText.Substring(0, tempText.LastIndexOf("</ask>"));
        string argText = replaceText.Replace("<ask q=arg", string.Empty).Replace(replaceText[replaceText.Length - 1].ToString(), string.Empty);
        string finalText = "#h#c13ebff" + remarkText + "{askArg=" + argText + "@" + remarkText + "}" + "#h";

        return finalText;
    }

    /// <summary>
    /// The text before the first '/' (or, failing that, the first '@') is shown, and the text after
    /// it becomes the ask value; with neither, the whole text serves as both. Example: "Shop/open
    /// shop" gives Shop{ask=open shop}. Mail asks ignore the split and use the whole text for both.
    /// </summary>
    private static string GetAskText(string text, AskType askType = AskType.Interior)
    {
        string ss = text.Replace("<ask>", string.Empty).Replace("</ask>", string.Empty);
        string tempText = string.Empty;
        if (ss.IndexOf("/") != -1)
        {
            string[] ssss = ss.Split(new char[] { '/' });
            tempText = ssss[0] + "{ask=" + ssss[1] + "}";
        }
        else if (ss.IndexOf("@") != -1)
        {
            string[] ssss = ss.Split(new char[] { '@' });
            tempText = ssss[0] + "{ask=" + ssss[1] + "}";
        }
        else
        {
            tempText = ss + "{ask=" + ss + "}";
        }

        switch (askType)
        {
            case AskType.Interior:
                break;
            case AskType.Mail:
                tempText = ss + "{ask_mail=" + ss + "}";
                break;
        }

        tempText = "#h#c13ebff" + tempText + "#h";

        return tempText;
    }

    /// <summary>
    /// Expects &lt;url&gt;&lt;show&gt;label&lt;/show&gt;target&lt;/url&gt;: the label runs up to
    /// the last &lt;/show&gt;, and everything after it becomes the {url=...} target.
    /// </summary>
    private static string GetUrlText(string text)
    {
        string ss = text.Replace("<url>", string.Empty).Replace("</url>", string.Empty);
        string tempText = string.Empty;
        tempText = ss.Replace("<show>", string.Empty);
        string showString = tempText.Substring(0, tempText.LastIndexOf("</show>"));
        string href = tempText.Substring(tempText.LastIndexOf("</show>") + "</show>".Length);
        tempText = showString + "{url=" + href + "}";
        tempText = "#h#c13ebff" + tempText + "#h";

        return tempText;
    }

    /// <summary>
    /// Turns &lt;bq&gt;12&lt;/bq&gt; into #a12#a, keeping the digits as they are.
    /// </summary>
    private static string GetBqText(string text)
    {
        string ss = text.Replace("<bq>", "#a").Replace("</bq>", "#a");
        string tempText = ss;

        return tempText;
    }
}
