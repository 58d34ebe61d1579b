/*
 * Loads loading-screen tips from a table into a static dictionary keyed by the id column, and
 * finds the id range used for random tips. isInitialization is false while loading and true only
 * after every row has been added, so callers can tell whether lookups are ready.
 */
using System.Collections.Generic;

public class UIGuanQiaProgressText
{
	public class ProgressTiShi
	{
		public string id = string.Empty;

		public string remarks = string.Empty;

		public string tipsText = string.Empty;
	}

	public static Dictionary<string, ProgressTiShi> tiShiTexts = new Dictionary<string, ProgressTiShi>();

	public static bool isInitialization = false;

	public static int minRandomIdNum;

	public static int maxRandomIdNum;

	public static void InitTiShiText()
	{
		isInitialization = false;
		tiShiTexts.Clear();
		Csv.CsvReader csvReader = new Csv.CsvReader();
		csvReader.LoadURL("Data/Config/GuanQiaJinDuTips.csv", ',', false);
		bool minFound = false;
		for (int i = 0; i < csvReader.getYCount(); i++)
		{
			int column = 0;
			ProgressTiShi progressTiShi = new ProgressTiShi();
			progressTiShi.id = csvReader.getStr(i, column++);
			progressTiShi.remarks = csvReader.getStr(i, column++);
			progressTiShi.tipsText = csvReader.getStr(i, column++);
			// Dictionary.Add throws on a repeated id, which stops loading with isInitialization
			// still false.
			tiShiTexts.Add(progressTiShi.id, progressTiShi);
			// Min is the id of the first row whose remarks start with the prefix, and max is the
			// id of the last such row, in table order. Example: matching rows 10, 11 and 12 give
			// 10 and 12. An id that fails to parse counts as 0.
			if (progressTiShi.remarks.StartsWith("进入副本时") && !minFound)
			{
				int parsedId = 0;
				int.TryParse(progressTiShi.id, out parsedId);
				minRandomIdNum = parsedId;
				minFound = true;
			}
			if (progressTiShi.remarks.StartsWith("进入副本时"))
			{
				int parsedId = 0;
				int.TryParse(progressTiShi.id, out parsedId);
				maxRandomIdNum = parsedId;
			}
		}
		isInitialization = true;
	}

	public static string GetTiShiTextById(string id)
	{
		if (tiShiTexts.ContainsKey(id))
		{
			return tiShiTexts[id].tipsText;
		}
		Debuger.LogError("表GuanQiaJinDuTips.csv,找不到id为" + id + "的数据");
		// A missing id gives null after the error is logged.
		return null;
	}
}
