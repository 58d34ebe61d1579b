// Replacement for the NGUI library, written from the game's calls: Localization, the UI language
// setting: the languages the "Localization" table (a CSV text resource whose header row is KEY and
// then one column per language) offers, and the chosen one, kept in PlayerPrefs. Choosing another
// tells every UI object through an "OnLocalize" message.
using UnityEngine;

public static class Localization
{
	const string PrefKey = "Language";

	static string[] languages;
	static bool tableRead;
	static string current;

	/// <summary>The language columns of the table (null when there is no table).</summary>
	public static string[] knownLanguages
	{
		get
		{
			if (!tableRead)
			{
				tableRead = true;
				TextAsset table = Resources.Load<TextAsset>("Localization");
				string header = table != null && table.text != null ? table.text.Split('\n')[0].Trim() : "";
				string[] cells = header.Split(',');
				if (cells.Length > 1)
				{
					languages = new string[cells.Length - 1];
					for (int i = 1; i < cells.Length; ++i) languages[i - 1] = cells[i].Trim().Trim('"');
				}
			}
			return languages;
		}
	}

	/// <summary>The chosen language. Only a language of the table can be chosen.</summary>
	public static string language
	{
		get
		{
			if (current == null) current = PlayerPrefs.GetString(PrefKey, "English");
			return current;
		}
		set
		{
			if (value == language || knownLanguages == null || System.Array.IndexOf(languages, value) < 0) return;
			current = value;
			PlayerPrefs.SetString(PrefKey, value);
			UIRoot.Broadcast("OnLocalize");
		}
	}
}
