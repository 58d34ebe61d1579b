// Replacement for the NGUI library, written from the game's calls: Localization, the UI's string table:
// a "Localization" CSV text asset (first row: KEY and the language names; then one row a key), the
// known languages, the chosen one (kept in PlayerPrefs) and Get(key) in it.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	public delegate void OnLocalizeNotification();

	public static OnLocalizeNotification onLocalize;

	static string[] mLanguages = null;
	static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static int mLanguageIndex = -1;
	static string mLanguage;
	static bool mLoaded = false;

	public static Dictionary<string, string[]> dictionary
	{
		get
		{
			if (!mLoaded) LoadDictionary(PlayerPrefs.GetString("Language", "English"));
			return mDictionary;
		}
		set
		{
			mLoaded = (value != null);
			mDictionary = value ?? new Dictionary<string, string[]>();
		}
	}

	public static string[] knownLanguages
	{
		get
		{
			if (!mLoaded) LoadDictionary(PlayerPrefs.GetString("Language", "English"));
			return mLanguages;
		}
	}

	public static string language
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage))
			{
				mLanguage = PlayerPrefs.GetString("Language", "English");
				LoadAndSelect(mLanguage);
			}
			return mLanguage;
		}
		set
		{
			if (mLanguage != value)
			{
				mLanguage = value;
				LoadAndSelect(value);
			}
		}
	}

	static bool LoadDictionary(string value)
	{
		if (!mLoaded)
		{
			mLoaded = true;
			TextAsset asset = Resources.Load<TextAsset>("Localization");
			if (asset != null) LoadCSV(asset.text);
		}
		return mLanguages != null;
	}

	static void LoadAndSelect(string value)
	{
		if (!string.IsNullOrEmpty(value))
		{
			if (!LoadDictionary(value))
			{
				mLanguageIndex = -1;
				return;
			}
			SelectLanguage(value);
		}
	}

	static bool SelectLanguage(string language)
	{
		mLanguageIndex = -1;
		if (mLanguages == null) return false;
		for (int i = 0; i < mLanguages.Length; ++i)
		{
			if (mLanguages[i] == language)
			{
				mLanguageIndex = i;
				mLanguage = language;
				PlayerPrefs.SetString("Language", mLanguage);
				if (onLocalize != null) onLocalize();
				UIRoot.Broadcast("OnLocalize");
				return true;
			}
		}
		return false;
	}

	/// <summary>Reads the table: the header row names the languages, each other row is a key and its texts.</summary>
	public static bool LoadCSV(string text)
	{
		if (string.IsNullOrEmpty(text)) return false;
		List<string[]> rows = new List<string[]>();
		foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
		{
			if (line.Length == 0) continue;
			rows.Add(SplitCsvLine(line));
		}
		if (rows.Count == 0 || rows[0].Length < 2) return false;
		string[] header = rows[0];
		mLanguages = new string[header.Length - 1];
		for (int i = 0; i < mLanguages.Length; ++i) mLanguages[i] = header[i + 1];
		mDictionary.Clear();
		for (int r = 1; r < rows.Count; ++r)
		{
			string[] row = rows[r];
			if (row.Length < 2 || string.IsNullOrEmpty(row[0])) continue;
			string[] values = new string[mLanguages.Length];
			for (int i = 0; i < values.Length; ++i) values[i] = (i + 1 < row.Length) ? row[i + 1].Replace("\\n", "\n") : null;
			mDictionary[row[0]] = values;
		}
		mLoaded = true;
		if (!string.IsNullOrEmpty(mLanguage)) SelectLanguage(mLanguage);
		return true;
	}

	static string[] SplitCsvLine(string line)
	{
		List<string> cells = new List<string>();
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; ++i)
		{
			char c = line[i];
			if (quoted)
			{
				if (c == '"')
				{
					if (i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); ++i; }
					else quoted = false;
				}
				else sb.Append(c);
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { cells.Add(sb.ToString()); sb.Length = 0; }
			else sb.Append(c);
		}
		cells.Add(sb.ToString());
		return cells.ToArray();
	}

	/// <summary>Sets a language's table directly.</summary>
	public static void Set(string languageName, Dictionary<string, string> dict)
	{
		mLanguages = new string[] { languageName };
		mDictionary.Clear();
		foreach (KeyValuePair<string, string> pair in dict) mDictionary[pair.Key] = new string[] { pair.Value };
		mLoaded = true;
		mLanguage = languageName;
		SelectLanguage(languageName);
	}

	/// <summary>The text of key in the current language (the key itself when missing).</summary>
	public static string Get(string key)
	{
		if (!mLoaded) LoadAndSelect(language);
		if (key == null) return null;
		if (mLanguageIndex == -1 && !string.IsNullOrEmpty(mLanguage)) SelectLanguage(mLanguage);
		string[] vals;
		if (mLanguageIndex != -1 && mDictionary.TryGetValue(key, out vals) && mLanguageIndex < vals.Length)
		{
			string s = vals[mLanguageIndex];
			if (string.IsNullOrEmpty(s) && vals.Length > 0) s = vals[0];
			return s;
		}
		return key;
	}

	public static bool Exists(string key)
	{
		if (!mLoaded) LoadAndSelect(language);
		return mDictionary.ContainsKey(key);
	}
}
