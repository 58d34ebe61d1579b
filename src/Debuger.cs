using System;

/// <summary>
/// The game's logger. Every call goes to UnityEngine.Debug; a message with arguments is
/// formatted with string.Format first, a message without arguments is written as it is
/// (so a text holding braces needs no escaping).
/// ErrorLog and WarningLog are the older names of LogError and LogWarning.
/// </summary>
public static class Debuger
{
    static string Format(object message, object[] args)
    {
        string text = message == null ? "null" : message.ToString();
        if (args == null || args.Length == 0)
        {
            return text;
        }
        return string.Format(text, args);
    }

    public static void Log(string message, params object[] args)
    {
        UnityEngine.Debug.Log(Format(message, args));
    }

    public static void Log(object message)
    {
        UnityEngine.Debug.Log(Format(message, null));
    }

    public static void LogError(string message, params object[] args)
    {
        UnityEngine.Debug.LogError(Format(message, args));
    }

    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(Format(message, null));
    }

    public static void ErrorLog(string message, params object[] args)
    {
        LogError(message, args);
    }

    public static void LogWarning(string message, params object[] args)
    {
        UnityEngine.Debug.LogWarning(Format(message, args));
    }

    public static void LogWarning(object message)
    {
        UnityEngine.Debug.LogWarning(Format(message, null));
    }

    public static void WarningLog(string message, params object[] args)
    {
        LogWarning(message, args);
    }

    public static void LogException(Exception e)
    {
        UnityEngine.Debug.LogException(e);
    }
}
