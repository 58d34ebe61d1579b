/*
 * Sends every log line to Unity's console and, once a Logger has been constructed, also appends it
 * with a timestamp and level to a UTF-8 file. The constructor opens the file and publishes itself
 * as the static instance. The static Log, LogError, LogWarning and LogException methods format the
 * text once, pass it to Debug, then hand it to Write. Write does nothing until an instance with an
 * open writer exists, and a static lock keeps lines from separate threads apart.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Log of the program: each line goes to UnityEngine.Debug and, once the instance is made
/// (Global.CreateSingleton), is also appended to the log file (LogFile, under the write path).
/// RemoveLogFile deletes the file of the last run.
/// </summary>
public class Logger
{
    static Logger sInstance;
    static readonly object sLock = new object();
    StreamWriter mWriter;

    public static string LogFile
    {
        get { return Path.Combine(Application.persistentDataPath, "game.log"); }
    }

    public Logger()
    {
        try
        {
            // Append mode keeps earlier contents, and AutoFlush pushes each line to the file as
            // soon as it is written.
            mWriter = new StreamWriter(LogFile, true, System.Text.Encoding.UTF8);
            mWriter.AutoFlush = true;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            mWriter = null;
        }
        // The instance is published even when opening failed; Write then finds mWriter null and
        // skips the file.
        sInstance = this;
    }

    public static void RemoveLogFile()
    {
        try
        {
            // Deleting only while no instance exists means the file is never removed after this
            // run has opened it.
            if (sInstance == null && File.Exists(LogFile))
            {
                File.Delete(LogFile);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    static string Format(string message, object[] args)
    {
        if (message == null)
        {
            return "null";
        }
        // Without args the message is returned untouched, so braces in it are not taken as format
        // items; with args, a malformed message makes string.Format throw.
        if (args == null || args.Length == 0)
        {
            return message;
        }
        return string.Format(message, args);
    }

    static void Write(string level, string text)
    {
        // Read once into a local so the null checks and the write see the same instance.
        Logger logger = sInstance;
        if (logger == null || logger.mWriter == null)
        {
            return;
        }
        lock (sLock)
        {
            try
            {
                // Each line is the local time to milliseconds, the level in brackets, then the
                // text; a failed write is dropped silently.
                logger.mWriter.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, text);
            }
            catch (Exception)
            {
            }
        }
    }

    public static void Log(string message, params object[] args)
    {
        string text = Format(message, args);
        Debug.Log(text);
        Write("log", text);
    }

    public static void LogError(string message, params object[] args)
    {
        string text = Format(message, args);
        Debug.LogError(text);
        Write("error", text);
    }

    public static void LogWarning(string message, params object[] args)
    {
        string text = Format(message, args);
        Debug.LogWarning(text);
        Write("warning", text);
    }

    public static void LogException(Exception e)
    {
        Debug.LogException(e);
        Write("exception", e.ToString());
    }
}
