using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// String helpers for config cells and UI texts.
/// </summary>
public static class StringUtils
{
    /// <summary>
    /// Splits a cell into its items, dropping empty ones: "a,,b," gives [a, b]; null or "" gives
    /// an empty list.
    /// </summary>
    public static List<string> ParseStrList(string text, char separator = ',')
    {
        List<string> list = new List<string>();
        if (string.IsNullOrEmpty(text))
        {
            return list;
        }
        foreach (string item in text.Split(separator))
        {
            string s = item.Trim();
            if (s.Length > 0)
            {
                list.Add(s);
            }
        }
        return list;
    }

    /// <summary>
    /// Items that are not numbers are logged and skipped.
    /// </summary>
    public static List<int> ParseIntList(string text, char separator = ',')
    {
        List<int> list = new List<int>();
        foreach (string item in ParseStrList(text, separator))
        {
            int value;
            if (int.TryParse(item, out value))
            {
                list.Add(value);
            }
            else
            {
                Debuger.LogError("ParseIntList:{0} not int!", item);
            }
        }
        return list;
    }

    /// <summary>
    /// "x,y,z" gives a Vector3; missing or bad parts are 0.
    /// </summary>
    public static Vector3 ParseVector(string text, char separator)
    {
        Vector3 v = Vector3.zero;
        if (string.IsNullOrEmpty(text))
        {
            return v;
        }
        string[] parts = text.Split(separator);
        float f;
        if (parts.Length > 0 && float.TryParse(parts[0], out f)) v.x = f;
        if (parts.Length > 1 && float.TryParse(parts[1], out f)) v.y = f;
        if (parts.Length > 2 && float.TryParse(parts[2], out f)) v.z = f;
        return v;
    }

    /// <summary>
    /// The item at index as a flag: missing, empty, "0" or "false" are false.
    /// </summary>
    public static bool ParseBool(string[] items, int index)
    {
        if (items == null || index < 0 || index >= items.Length)
        {
            return false;
        }
        string s = items[index].Trim();
        if (s.Length == 0 || s == "0" || string.Equals(s, "false", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A cron text "sec min hour day month dayOfWeek [year]", e.g. "0 0 4 * * *" (every day at
    /// 4:00:00). Missing fields stay null.
    /// </summary>
    public static CronTime ParseCron(string text)
    {
        CronTime time = new CronTime();
        if (string.IsNullOrEmpty(text))
        {
            return time;
        }
        string[] parts = text.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length > 0) time.strSec = parts[0];
        if (parts.Length > 1) time.strMin = parts[1];
        if (parts.Length > 2) time.strHour = parts[2];
        if (parts.Length > 3) time.strDay = parts[3];
        if (parts.Length > 4) time.strMon = parts[4];
        if (parts.Length > 5) time.strDayOfWeek = parts[5];
        if (parts.Length > 6) time.strYear = parts[6];
        return time;
    }

    /// <summary>
    /// How long ago, from a number of elapsed seconds: "刚刚", "5分钟前", "3小时前", "2天前".
    /// </summary>
    public static string MinToStr(int seconds)
    {
        if (seconds < 60)
        {
            return StrUtil.GetStr("刚刚");
        }
        int minutes = seconds / 60;
        if (minutes < 60)
        {
            return StrUtil.GetStr("{0}分钟前", minutes);
        }
        int hours = minutes / 60;
        if (hours < 24)
        {
            return StrUtil.GetStr("{0}小时前", hours);
        }
        return StrUtil.GetStr("{0}天前", hours / 24);
    }

    /// <summary>
    /// Seconds as "mm:ss", e.g. 75 gives "01:15"; negative counts as 0.
    /// </summary>
    public static string SceIntToMinSceStr(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return string.Format("{0}:{1}", FillNum(seconds / 60, 2), FillNum(seconds % 60, 2));
    }

    /// <summary>
    /// Seconds in words, e.g. 75 gives "1分15秒" and 15 gives "15秒".
    /// </summary>
    public static string SceIntToMinSceStr2(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        if (seconds < 60)
        {
            return StrUtil.GetStr("{0}秒", seconds);
        }
        return StrUtil.GetStr("{0}分{1}秒", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// A date from its ticks as text "yyyy-MM-dd HH:mm:ss", cut to length characters from start
    /// (a cut past the end stops at the end), e.g. (t, 5, 11) gives "MM-dd HH:mm".
    /// </summary>
    public static string TicksToStr(long ticks, int length, int start)
    {
        string text = new DateTime(ticks).ToString("yyyy-MM-dd HH:mm:ss");
        if (start < 0 || start >= text.Length)
        {
            return text;
        }
        if (start + length > text.Length)
        {
            length = text.Length - start;
        }
        return text.Substring(start, length);
    }

    /// <summary>
    /// The number padded with leading zeros to count digits, e.g. (7, 2) gives "07".
    /// </summary>
    public static string FillNum(int num, int count)
    {
        return num.ToString().PadLeft(count, '0');
    }

    /// <summary>
    /// A name may hold only Chinese characters, letters, digits and '_'.
    /// </summary>
    public static bool CheckNameStringMatch(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        foreach (char c in name)
        {
            bool ok = (c >= 0x4e00 && c <= 0x9fa5)
                || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z')
                || (c >= '0' && c <= '9') || c == '_';
            if (!ok)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Width of a name counts a Chinese character as 2; a player name is 1 to 12 wide. A name out
    /// of range shows the length hint (Faction_02) and fails.
    /// </summary>
    public static bool CheckPlayerNameLength(string name)
    {
        int width = 0;
        if (name != null)
        {
            foreach (char c in name)
            {
                width += c > 0xff ? 2 : 1;
            }
        }
        if (width < 1 || width > PlayerNameMaxWidth)
        {
            ClientCodeMessage.DefaultHint("Faction_02");
            return false;
        }
        return true;
    }

    public const int PlayerNameMaxWidth = 12;
}
