/*
 * Replaces placeholder tokens in text with values worked out at call time. Each key maps to a
 * delegate that receives the key and returns its replacement text. To runs through all registered
 * pairs and replaces every occurrence of each key. A new instance registers "{name}" at once, and
 * InitDefault and ReleaseDefault create and clear the shared Instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 符号解析器，用于去解析需要替换的字符
/// </summary>
public class ParserSymbol
{
    public delegate string SwitchKey(string key);

    /// <summary>
    /// 配置符号的映射集合
    /// </summary>
    public Dictionary<string, SwitchKey> mKeyList = new Dictionary<string, SwitchKey>();

    /// <summary>
    /// 默认的映射集合
    /// </summary>
    public static ParserSymbol Instance = null;

	/// <summary>
	/// 用于初始化默认的实例
	/// </summary>
	public static void InitDefault()
	{
		Instance = new ParserSymbol();
	}
	
	/// <summary>
	/// 释放默认的实例
	/// </summary>
	public static void ReleaseDefault()
	{
		Instance = null;
	}

	/// <summary>
	/// 构造函数
	/// </summary>
    public ParserSymbol()
    {
        AddKey("{name}", (string k) =>
        {
            // If any link in this chain is missing, the delegate returns an empty string, so
            // "{name}" is removed from the text rather than left in it.
            if (MainThread.instance == null
                || MainThread.instance.roleManager == null
                || MainThread.instance.roleManager.battlePlayer == null
                || MainThread.instance.roleManager.battlePlayer.m_roledata == null
                || MainThread.instance.roleManager.battlePlayer.m_roledata.summonerData == null)
            {
                return string.Empty;
            }
            return MainThread.instance.roleManager.battlePlayer.m_roledata.summonerData.name;    //Summoner的name！！
        });
    }

    /// <summary>
    /// 增加解析的
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="fun">代理函数.</param>
    public void AddKey(string key, SwitchKey fun)
    {
        mKeyList[key] = fun;
    }

    /// <summary>
    /// 符号解析
    /// </summary>
    /// <returns>The parser.</returns>
    /// <param name="text">Text.</param>
    public string To(string text)
    {
        if(string.IsNullOrEmpty(text))
        {
            return string.Empty;
        }

        // Replacements run in dictionary enumeration order, and each one works on the output of
        // the one before. A replacement value that contains another key may therefore be replaced
        // again. Every delegate is called, even when its key does not appear in the text.
        foreach(KeyValuePair<string, SwitchKey> kvp in mKeyList)
        {
            text = text.Replace(kvp.Key, kvp.Value(kvp.Key));
        }

        return text;
    }
}
