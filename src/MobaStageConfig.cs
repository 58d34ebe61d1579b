/*
 * Plain row types for the four MOBA tables; their static fields hold values that MobaConfig.Init
 * gathers across rows.
 */
using UnityEngine;

public class MobaStageConfig {
	public static int maxStage = 0;

	public int stage;
	public string name;

	public int rankLeftLimit;
	public int rankRightLimit;

	public string fightWinRewordId;
	public string fightWinDropGroupId;
	public string fightLostRewordId;
	public string fightLostDropGroupId;
	public string stageUpRewardId;

	public string dailyRewardId;
}

public class MobaWinCountConfig {
	
	public static int	maxWinCount = 0;
	public static float baseScore = 0;
	public float winCountRate {
		get {
			// This is a float division because baseScore is a float, so score 15 with baseScore 10
			// gives 1.5.
			return score / baseScore;
		}
	}

	public int winCount;
	public int score;
	public string rankFighterUp;
	public string rankFighterDown;
}

public class MobaBuyCountConfig {
	
	public static int maxSpend = 0;

	public int count;
	public int spend;
}

public class MobaWeekConfig {
	public int id;
	public int left;
	public int right;
	public string rewardId;
}
