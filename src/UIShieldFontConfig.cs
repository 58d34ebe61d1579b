/*
 * Holds static lists and a cache meant for filtering chat messages and nicknames. IsTextBeShield
 * returns its input unchanged and CanTextBeShield returns false, so AddTextN passes text through
 * as it is. Each Init method only empties its own list.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIShieldFontConfig
{
	private class Data
	{
		public string text;

		public Regex regex;
	}

	private class TextCache
	{
		public string text;

		public string replace;

		public int useCount;

		public TextCache(string text, string replace)
		{
			this.text = text;
			this.replace = replace;
		}
	}

	private static List<UIShieldFontConfig.Data> chatMessageList = new List<UIShieldFontConfig.Data>();

	private static List<UIShieldFontConfig.Data> nickNameList = new List<UIShieldFontConfig.Data>();

	private static Dictionary<string, UIShieldFontConfig.TextCache> cache = new Dictionary<string, UIShieldFontConfig.TextCache>();

	private static int cacheCount = 100;

	public static void InitChatMessage()
	{
		UIShieldFontConfig.chatMessageList.Clear();
	}

	public static void InitNickName()
	{
		UIShieldFontConfig.nickNameList.Clear();
	}

	public static string IsTextBeShield(string text, ShiledFontType shiledFontType)
	{
		return text;
	}

	public static bool CanTextBeShield(string text, ShiledFontType shiledFontType)
	{
		return false;
	}
}
