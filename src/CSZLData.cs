using System.Collections.Generic;
using UnityEngine;
using CE;

/// <summary>
/// 超神之路 奖励信息
/// </summary>
public class CSZLSmallWaveRewardInfo
{
	public int wave;			// 层
	public int smallWave;		// 小关
	public List<CostMaterial> reward = new List<CostMaterial>();	// 奖励物品
}

/// <summary>
/// One hero slot in a run, with the hp it carries between stages.
/// </summary>
public class CSZLHeroInfo
{
	/// <summary>
	/// 从1开始
	/// </summary>
	public int idx;
	/// <summary>
	/// 是0表示为空
	/// </summary>
	public string heroId;
	/// <summary>
	/// -1表示满血
	/// </summary>
	public int blood;

	public CSZLHeroInfo(int idx, string heroId, int blood = -1)
	{
		this.idx = idx;
		this.heroId = heroId;
		this.blood = blood;
	}
}
