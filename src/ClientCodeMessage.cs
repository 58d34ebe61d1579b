/*
 * Looks up client-side text by id from a CSV table loaded into a static dictionary, and formats it
 * with optional arguments. Init must run before any lookup, or every id is missing. GetText,
 * GetTextByIds and DefaultHint all go through Get, which returns null for an unknown id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClientCodeMessage
{
    private static Dictionary<string, CodeMessage> CodeMessageList = new Dictionary<string, CodeMessage>();

    public static void Init()
    {
        CodeMessage.Init(CodeMessageList, "Data/Config/clientmessage.csv");
    }

    public static CodeMessage Get( string id )
    {
        return CodeMessage.Get( id, CodeMessageList);
    }

    // 根据id是否存在，返回两个id中存在的那个
    public static string GetTextByIds(string id, string defid, params object[] args)
    {
        // Falls back to defid when id is absent. If defid is absent too, GetText logs an error and
        // returns an empty string.
        if (Get(id) != null)
        {
            return GetText(id, args);
        }
        else
        {
            return GetText(defid, args);
        }
    }

    public static string GetText( string id, params object[] args )
    {
        CodeMessage mMessage = Get(id);
        if (mMessage == null)
        {
            Debuger.LogError("没有配置文本:" + id);
            return string.Empty;
        }
        string text = mMessage.Text;
        // With no arguments the text is returned as stored, so literal braces in it are not
        // treated as placeholders.
        if (args == null || args.Length == 0)
            return text;
        try
        {
            // A placeholder beyond the supplied arguments, or a malformed brace, throws
            // FormatException, which is caught, logged and turned into an empty string.
            return string.Format( text, args );
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debuger.LogError("前端信息提示获取错误clientmessage id:" + id + ", text:" + text);
            return string.Empty;
        }
        
    }

    public static void DefaultHint( string id, params object[] args )
    {
        // Without an NGUIManager instance the hint is silently dropped.
        if (NGUIManager.instance != null)
        {
            NGUIManager.instance.hintPanel.ShowHint(GetText(id, args), 0f);
        }
    }
}
