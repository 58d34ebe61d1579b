using System;
using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// The program's own settings, read from the text asset "ProgramConfig" that ships with the
	/// program (src/Resources/ProgramConfig.txt): one "key=value" a line, '#' starts a comment.
	/// A key that is missing keeps its default; Default is null when the file is missing. The
	/// setting GAME_PATCH_HOST turns the update check on (PatchHost).
	/// </summary>
	public class ProgramConfig
	{
		public const string File = "ProgramConfig";

		public string bundleIdentifier = string.Empty;
		public string version = "0.0.0";
		public long svn1 = 0;
		public string client_channel = string.Empty;
		public string server_channel = string.Empty;
		public bool isCheckUpdate = false;
		public string outside_patchList_program = string.Empty;
		public string outside_patchList_patch = string.Empty;

		static ProgramConfig sDefault;
		static bool sIsLoad = false;

		public static ProgramConfig Default
		{
			get
			{
				if (!sIsLoad)
				{
					sIsLoad = true;
					TextAsset text = Resources.Load(File, typeof(TextAsset)) as TextAsset;
					if (text == null)
					{
						Debuger.ErrorLog("ProgramConfig:{0} not find!", File);
					}
					else
					{
						sDefault = Parse(text.text);
						sDefault.PatchHost(Environment.GetEnvironmentVariable(PatchHostSetting));
					}
				}
				return sDefault;
			}
		}

		/// <summary>
		/// The setting (host:port) that turns the update check on, against the patch lists served
		/// there: http://host/patch/program.txt and http://host/patch/patch.txt.
		/// </summary>
		public const string PatchHostSetting = "GAME_PATCH_HOST";

		void PatchHost(string host)
		{
			if (!string.IsNullOrEmpty(host))
			{
				isCheckUpdate = true;
				outside_patchList_program = "http://" + host + "/patch/program.txt";
				outside_patchList_patch = "http://" + host + "/patch/patch.txt";
			}
		}

		public static ProgramConfig Parse(string text)
		{
			ProgramConfig config = new ProgramConfig();
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}
				int index = line.IndexOf('=');
				if (index <= 0)
				{
					continue;
				}
				string value = line.Substring(index + 1).Trim();
				switch (line.Substring(0, index).Trim())
				{
					case "bundleIdentifier": config.bundleIdentifier = value; break;
					case "version": config.version = value; break;
					case "svn1": long.TryParse(value, out config.svn1); break;
					case "client_channel": config.client_channel = value; break;
					case "server_channel": config.server_channel = value; break;
					case "isCheckUpdate": config.isCheckUpdate = value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase); break;
					case "outside_patchList_program": config.outside_patchList_program = value; break;
					case "outside_patchList_patch": config.outside_patchList_patch = value; break;
					default: Debuger.LogWarning("ProgramConfig unknown key:{0}", line); break;
				}
			}
			return config;
		}
	}
}
