/*
 * Loads four CSV tables into static collections and answers lookups on them. Init clears the
 * collections first and must run before any lookup. Three of the loaders also track a static
 * maximum or base value on their row class while reading. Each row is read column by column
 * through an incrementing index, so the order of the field assignments must match the file's
 * column order.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobaConfig {

	/// <summary>
	/// Level id that the agent passes along with the opponent's data when a MOBA battle starts.
	/// </summary>
	public const string Level_Id = "play_moba";
	
	public static Dictionary<int, MobaStageConfig> stageCfgs = new Dictionary<int,MobaStageConfig>();
	public static List<MobaWinCountConfig> winMultiCfgs = new List<MobaWinCountConfig>();
	public static Dictionary<int, MobaBuyCountConfig> buyCountCfgs = new Dictionary<int, MobaBuyCountConfig>();
	public static List<MobaWeekConfig> weekCfgs = new List<MobaWeekConfig>();

	public static string Item_Id {
		get {
			// Looked up again on every access; the value is not cached.
			return UIShopConfigLoad.shopConfigDic.Get(11).itemIds[0];
		}
	}

	public static void Init() {
		stageCfgs.Clear();
		winMultiCfgs.Clear();
		buyCountCfgs.Clear();
		weekCfgs.Clear();

		Csv.CsvReader reader = new Csv.CsvReader();
		int tab;

		reader.LoadURL("Data/Config/moba/MobaDan.csv", ',', false, true);
		MobaStageConfig stageCfg;
		for (int y = 0; y < reader.getYCount(); y++) {
			tab = 0;
			stageCfg = new MobaStageConfig();

			stageCfg.stage = reader.getInt(y, tab++, -1);
			// Rows whose first column gives no stage are logged and skipped, and a repeated stage
			// overwrites the earlier row.
			if (stageCfg.stage == -1) {
				Debuger.LogError("大乱斗段位表解析不到段位");
				continue;
			}

			stageCfg.name = reader.getStr(y, tab++);
			stageCfg.rankLeftLimit = reader.getInt(y, tab++, 0);
			stageCfg.rankRightLimit = reader.getInt(y, tab++, 0);
			stageCfg.fightWinRewordId = reader.getStr(y, tab++);
			stageCfg.fightWinDropGroupId = reader.getStr(y, tab++);
			stageCfg.fightLostRewordId = reader.getStr(y, tab++);
			stageCfg.fightLostDropGroupId = reader.getStr(y, tab++);
			stageCfg.stageUpRewardId = reader.getStr(y, tab++);
			stageCfg.dailyRewardId = reader.getStr(y, tab++);

			stageCfgs[stageCfg.stage] = stageCfg;

			if ( MobaStageConfig.maxStage < stageCfg.stage ) {
				MobaStageConfig.maxStage = stageCfg.stage;
			}
		}

		reader.LoadURL("Data/Config/moba/MobaWin.csv", ',', false, true);
		MobaWinCountConfig multiCfg;
		for (int y = 0; y < reader.getYCount(); y++) {
			tab = 0;
			multiCfg = new MobaWinCountConfig();
			
			// Rows are kept in file order, and GetWinCfg relies on that order rising by winCount.
			multiCfg.winCount = reader.getInt(y, tab++,0);
			multiCfg.score = reader.getInt(y, tab++, 0);
			multiCfg.rankFighterUp = reader.getStr(y, tab++);
			multiCfg.rankFighterDown = reader.getStr(y, tab++);

			winMultiCfgs.Add(multiCfg);

			// 保存0胜场次的积分
			if (multiCfg.winCount == 0) {
				// A row whose winCount column is empty also reads as 0, so it overrides baseScore
				// as well.
				MobaWinCountConfig.baseScore = multiCfg.score;
			}

			if (MobaWinCountConfig.maxWinCount < multiCfg.winCount) {
				MobaWinCountConfig.maxWinCount = multiCfg.winCount;
			}
		}

		reader.LoadURL("Data/Config/moba/MobaBuyNum.csv", ',', false, true);
		MobaBuyCountConfig buyCountCfg;
		for (int y = 0; y < reader.getYCount(); y++) {
			tab = 0;
			buyCountCfg = new MobaBuyCountConfig();

			buyCountCfg.count = reader.getInt(y, tab++, -1);
			// Rows without a count are skipped without logging, and a missing spend reads as 0.
			if (buyCountCfg.count == -1) {
				continue;
			}
			buyCountCfg.spend = reader.getInt(y, tab++, 0);

			buyCountCfgs[buyCountCfg.count] = buyCountCfg;

			if (MobaBuyCountConfig.maxSpend < buyCountCfg.spend) {
				MobaBuyCountConfig.maxSpend = buyCountCfg.spend;
			}
		}

		reader.LoadURL("Data/Config/moba/MobaWeekReward.csv", ',', false, true);
		MobaWeekConfig weekCfg;
		for (int y = 0; y < reader.getYCount(); y++) {
			tab = 0;
			weekCfg = new MobaWeekConfig();

			weekCfg.id = reader.getInt(y, tab++, 0);
			weekCfg.left = reader.getInt(y, tab++, 0);
			weekCfg.right = reader.getInt(y, tab++, 0);
			weekCfg.rewardId = reader.getStr(y, tab++);

			weekCfgs.Add(weekCfg);
		}
	}

	#region 查表

	public static MobaStageConfig GetStageCfg(int stage) {
		MobaStageConfig ret;
		if (!stageCfgs.TryGetValue(stage, out ret)) {
			// An unknown stage gives null.
			return null;
		}
		return ret;
	}

	public static MobaWinCountConfig GetWinCfg(int winCount ) {
		// Scanning from the end returns the last row whose winCount is at most the given value.
		// With rows 0, 3 and 5, a count of 4 gives row 3, a count of 9 gives row 5, and a negative
		// count gives null.
		for (int i = winMultiCfgs.Count - 1; i >= 0; i--) {
			if (winCount >= winMultiCfgs[i].winCount) {
				return winMultiCfgs[i];
			}
		}
		return null;
	}

	public static int GetSpend(int bugCount) {
		MobaBuyCountConfig ret;
		if (!buyCountCfgs.TryGetValue(bugCount, out ret)) {
			// A count that is not in the table costs the highest spend seen; e.g. spends 10, 20
			// and 50 for counts 1 to 3 make count 7 cost 50.
			return MobaBuyCountConfig.maxSpend;
		}
		return ret.spend;
	}

	public static MobaWeekConfig GetWeekCfg(int rank) {
		foreach (MobaWeekConfig cfg in weekCfgs) {
			// Both bounds are inclusive and the first matching row in file order wins; the result
			// is null when no range holds the rank.
			if (rank >= cfg.left && rank <= cfg.right) {
				return cfg;
			}
		}
		return null;
	}

	#endregion
}
