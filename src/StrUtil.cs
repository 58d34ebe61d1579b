/*
 * Turns a code into localized text through ComLanguage and formats it with optional arguments.
 */
using System;

public class StrUtil
{
    //格式化文本
    public static string GetStr(string format, params object[] ps)
    {
        string name = format;
        name = ComLanguage.instance.GetCodeText(format);
        // A null or empty lookup result falls back to using the input itself as the format text.
        if (string.IsNullOrEmpty(name))
        {
            return FormatStr(format, ps);
        }
        else
        {
            return FormatStr(name, ps);
        }



    }
    private static string FormatStr(string format, params object[] ps)
    {
        // With no arguments the text is returned unformatted, so braces in it stay literal.
        if (ps == null || ps.Length == 0)
        {
            return format;
        }
        try
        {
            return string.Format(format, ps);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
            // On a format error the unformatted template is returned, unlike
            // ClientCodeMessage.GetText, which returns an empty string.
            return format;
        }
    }
}
