/*
 * Loads channel settings from a comma-separated table into a static array indexed by each row's
 * id, then answers cooldown lookups by id. Init must run before GetCoolTimeById, which otherwise
 * logs an error and returns 0.
 */
using System.Collections.Generic;

public class UIChannelConfig
{
	public class ChannelConfig
	{
		public enum TARGETTYPE
		{
			ALL,
			CHANNEL,
			MANUAL
		}

		public int id;

		public string channelName = string.Empty;

		public bool allowSend;

		public bool hasCooldown;

		public int coolTime;

		public TARGETTYPE targetType;

		public bool allowShow;
	}

	/// <summary>
	/// Sized to the table's row count, so every id in the table must be below that count. Slots
	/// with no matching row stay null.
	/// </summary>
	private static ChannelConfig[] channelConfigList = null;

	private static Dictionary<string, int> ctl;

	public static void Init()
	{
		Csv.CsvReader csvReader = new Csv.CsvReader();
		csvReader.LoadURL("Data/Config/ChannelConfig.csv", ',', false);
		channelConfigList = new ChannelConfig[csvReader.getYCount()];
		// Reads rows 0 through count minus 2. Example: a 5-row table yields an array of length 5
		// and reads rows 0 to 3.
		for (int i = 0; i < csvReader.getYCount() - 1; i++)
		{
			int column = 0;
			ChannelConfig channelConfig = new ChannelConfig();
			channelConfig.id = csvReader.getInt(i, column++);
			channelConfig.channelName = csvReader.getStr(i, column++);
			// Only the exact lowercase string "true" gives true; anything else, including "True",
			// gives false.
			channelConfig.allowSend = ((csvReader.getStr(i, column++) == "true") ? true : false);
			channelConfig.hasCooldown = ((csvReader.getStr(i, column++) == "true") ? true : false);
			int result;
			// On a bad number, coolTime keeps its default of 0 and loading continues.
			if (int.TryParse(csvReader.getStr(i, column++), out result))
			{
				channelConfig.coolTime = result;
			}
			else
			{
				Debuger.LogError("ChannelConfig.csv表中频道标识:" + channelConfig.id + "的冷却时长列数据配置有误！");
			}
			// An unmatched value leaves targetType at its default, ALL.
			switch (csvReader.getStr(i, column++))
			{
			case "ALL":
				channelConfig.targetType = ChannelConfig.TARGETTYPE.ALL;
				break;
			case "CHANNEL":
				channelConfig.targetType = ChannelConfig.TARGETTYPE.CHANNEL;
				break;
			case "MANUAL":
				channelConfig.targetType = ChannelConfig.TARGETTYPE.MANUAL;
				break;
			}
			channelConfig.allowShow = ((csvReader.getStr(i, column++) == "true") ? true : false);
			channelConfigList[channelConfig.id] = channelConfig;
		}
	}

	public static float GetCoolTimeById(int id)
	{
		// Id 0 and ids at or above the array length are rejected, logged and answered with 0.
		if (channelConfigList != null && id > 0 && channelConfigList.Length > id)
		{
			return channelConfigList[id].coolTime;
		}
		Debuger.LogError("不存在频道标识:" + id);
		return 0f;
	}
}
