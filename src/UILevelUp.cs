/*
 * Plain data holders for a level-up reward: gold, experience and item id and count pairs.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelRewardInfo
{
	public int gold;
	public int exp;
	public List<LevelRewardItem> items = new List<LevelRewardItem>();
}

public class LevelRewardItem
{
	public string itemId;
	public int num;
}
