/*
 * Loads reward.csv into a static table of Reward rows keyed by reward id and answers lookups on
 * it. Init parses each row's item list through ItemData.TryParse and adds the counts of exp, gold,
 * diamond, bounty and honor items into the matching values. It then reads one prefixed column per
 * currency, which counts only when no item of that type was listed. GetRewardAutoFillByID turns
 * those columns into ItemData entries appended to the cached Reward's own list, so later getters
 * reading itemsList see them too. Init must run before any lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Csv;
/// <summary>
/// reward内数据
/// </summary>

public class RewardData
{
    /// <summary>
    /// One parsed entry of a reward's item list: the raw id, the prototype it resolves to and the
    /// count.
    /// </summary>
    public class ItemData
    {
        public string itemId = string.Empty;
        public ItemPrototype itemData;
		public int itemCnt;

		/// <summary>
		/// 解析ItemData内字符串，格式：物品ID|数量，用“|”分割
		/// </summary>
        public static bool TryParse(string info, string id, out ItemData item)
        {
            // The out value is set to null first, so every false return leaves the caller holding
            // null. An empty string fails without logging; a wrong part count logs the reward id.
            item = null;
            if (string.IsNullOrEmpty(info))
                return false;

            string[] msg = info.Split('|');

            // "A|5" splits into two parts and passes; "A" or "A|5|1" gives another count and is
            // rejected.
            if (msg.Length != 2)
            {
                Debuger.LogError("奖励表 物品参数格式错误！（格式：物品ID|数量）id=" + id);
                return false;
            }

            // An id with no prototype fails silently, so that entry is dropped from the reward's
            // list with no error logged.
            var proto = ItemPrototypeLoad.GetItemPrototype(msg[0]);
            if(proto == null)
                return false;

			item = new ItemData();
            item.itemId = msg[0];
			item.itemData = proto;
			item.itemCnt = Util.IntParse(msg[1]);
			return true;
		}
	}

	/// <summary>
	/// 奖励类型
	/// </summary>
	public enum RewardValueType
	{
		/// <summary>
		/// NONE is the enum's zero, so a type field that is never assigned reads as NONE.
		/// </summary>
		NONE = 0,
		VALUE,
		RATIO
	}

    /// <summary>
    /// One row of reward.csv. Each currency has a raw column string, a type and a value. The value
    /// is either the summed count of listed items of that type or the number parsed from the
    /// column.
    /// </summary>
    public class Reward
    {
		public string id = string.Empty;
		public string title = string.Empty;
        public string itemsInfo = string.Empty;
        public List<ItemData> itemsList;
		public string expRatio = string.Empty;
		/// <summary>
		/// 奖励经验的类型 1：是个值  2：是系数
		/// </summary>
		public RewardValueType expType;
		/// <summary>
		/// A float, unlike the other values, so an exp ratio keeps its fraction until
		/// GetRewardAutoFillByID multiplies it.
		/// </summary>
		public float expValue;
		/// <summary>
		/// The exp item GetRewardAutoFillByID made from a ratio; each later call sets its count
		/// again, by the summoner's level then.
		/// </summary>
		public ItemData expRatioItem;
		public string skillPointRatio = string.Empty;
		public RewardValueType skillPointType;
		public int skillPointValue;
        public string honorPointRation = string.Empty;
        public RewardValueType honorPointType;
        public int honorPointValue;
		public string goldRatio = string.Empty;
		public RewardValueType goldType;
		public int goldValue;
        public string bountyStr = string.Empty;
        public RewardValueType bountyType;
        public int bountyValue;
		public string stoneRatio = string.Empty;
		public RewardValueType stoneType;
		public int stoneValue;
        public string mailID = string.Empty;
    }

    /// <summary>
    /// 奖励数据表
    /// </summary>
    public static Dictionary<string, Reward> rewardDataList = new Dictionary< string, Reward>();

    /// <summary>
    /// Clears the table before loading, so a second call replaces rather than appends, and ids
    /// missing from the new file disappear.
    /// </summary>
    public static void Init()
    {
        rewardDataList.Clear();
        CsvReader data = new CsvReader();
		data.LoadURL("Data/Config/reward.csv", ',', false, true);    
		for (int i = 0; i < data.getYCount(); i++)
        {
			// j is the running column index, and each getStr call advances it. The order of the
			// reads below therefore fixes the column layout: id, title, items, one skipped column,
			// exp, honor, gold, bounty, diamond, mail id.
			int j = 0;

			Reward reward = new Reward();
			// Zeroed because the item loop below adds into them; honorPointValue relies on the int
			// default instead.
			reward.expValue = 0;
			reward.goldValue = 0;
			reward.stoneValue = 0;
			reward.bountyValue = 0;

			reward.id = data.getStr(i, j++);
            reward.title = data.getStr(i, j++);
            reward.itemsInfo = data.getStr(i, j++);
			if (!string.IsNullOrEmpty(reward.itemsInfo))
			{
				// Entries are comma separated. For example, "A|5,B|3" yields two TryParse calls,
				// and if A's prototype has type 11, goldValue grows by 5.
				string[] list = reward.itemsInfo.Split(',');
                reward.itemsList = new List<ItemData>(list.Length);
				for(int k = 0; k < list.Length; ++k)
				{
					ItemData item = null;
                    if (ItemData.TryParse(list[k], reward.id, out item))
					{
                        reward.itemsList.Add(item);
						// Items of one type add up, so two exp items of 100 and 50 give expValue
						// 150.
						if (item.itemData.type == 10)		//经验
						{
							reward.expValue += item.itemCnt;
						}
						else if (item.itemData.type == 11)	//金币
						{
							reward.goldValue += item.itemCnt;
						}
						else if (item.itemData.type == 12)	//钻石
						{
							reward.stoneValue += item.itemCnt;
						}
						else if (item.itemData.type == 17)	//赏金
						{
							reward.bountyValue += item.itemCnt;
						}
						else if (item.itemData.type == 19)	//荣誉值
						{
							reward.honorPointValue += item.itemCnt;
						}
					}
				}

                // Trims the capacity reserved for every entry down to the entries that parsed.
                reward.itemsList.Capacity = reward.itemsList.Count;
			}
            else
            {
                // An empty list rather than null, so the getters can read Count without a null
                // check.
                reward.itemsList = new List<ItemData>(0);
            }
            // Skips one column without reading it.
            ++j;
			reward.expRatio = data.getStr(i, j++);
            // Each currency column has the form "prefix:number". It is parsed only when the item
            // list gave that currency nothing. Otherwise the column is logged as a duplicate, the
            // type keeps its NONE default and the summed item count stays as the value.
            if (string.IsNullOrEmpty(reward.expRatio))
                reward.expType = RewardValueType.NONE;
            else if (reward.expValue == 0)
            {
                string[] expItem = reward.expRatio.Split(':');
                // Text that does not split into exactly two parts leaves the type NONE and the
                // value 0 without logging. float.Parse throws on a malformed number.
                if (expItem.Length == 2)
                {
                    // The "值" prefix gives VALUE and "系数" gives RATIO; any other prefix gives
                    // NONE.
                    if (expItem[0].Equals("值"))
                    {
                        reward.expType = RewardValueType.VALUE;
                        reward.expValue = float.Parse(expItem[1]);
                    }
                    else if (expItem[0].Equals("系数"))
                    {
                        reward.expType = RewardValueType.RATIO;
                        reward.expValue = float.Parse(expItem[1]);
                    }
                    else
                        reward.expType = RewardValueType.NONE;
                }
            }
            else
            {
                Debuger.LogError("reward.csv奖励表重复定义经验数据，奖励id:" + reward.id);
            }
			reward.honorPointRation = data.getStr(i, j++);
			if (string.IsNullOrEmpty(reward.honorPointRation))
				reward.honorPointType = RewardValueType.NONE;
			else if (reward.honorPointValue == 0)
			{
				string[] expItem = reward.honorPointRation.Split(':');
				if (expItem.Length == 2)
				{
					if (expItem[0].Equals("值"))
					{
						reward.honorPointType = RewardValueType.VALUE;
					}
					else if (expItem[0].Equals("系数"))
					{
						reward.honorPointType = RewardValueType.RATIO;
					}
					else
						reward.honorPointType = RewardValueType.NONE;
					// Unlike the other columns, honor stores the number even when the prefix is
					// unknown.
					reward.honorPointValue = int.Parse(expItem[1]);
				}
			}
			else
			{
				Debuger.LogError("reward.csv奖励表重复定义荣誉值数据，奖励id:" + reward.id);
			}
			reward.goldRatio = data.getStr(i, j++);
			if (string.IsNullOrEmpty(reward.goldRatio))
				reward.goldType = RewardValueType.NONE;
			else if (reward.goldValue == 0)
			{
				// int.Parse is used here, so a fractional number such as "系数:1.5" throws instead
				// of being truncated.
				string[] goldItem = reward.goldRatio.Split(':');
				if (goldItem.Length == 2)
				{
					if (goldItem[0].Equals("值"))
					{
						reward.goldType = RewardValueType.VALUE;
						reward.goldValue = int.Parse(goldItem[1]);
					}
					else if (goldItem[0].Equals("系数"))
					{
						// For gold, bounty and diamond, a ratio stores the number after "系数"
						// as the value.
						reward.goldType = RewardValueType.RATIO;
						reward.goldValue = int.Parse(goldItem[1]);
					}
					else
						reward.goldType = RewardValueType.NONE;
				}
			}
			else
			{
				Debuger.LogError("reward.csv奖励表重复定义金币数据，奖励id:" + reward.id);
			}
            reward.bountyStr = data.getStr(i, j++);
            if (string.IsNullOrEmpty(reward.bountyStr))
                reward.bountyType = RewardValueType.NONE;
            else if (reward.bountyValue == 0)
            {
                string[] item = reward.bountyStr.Split(':');
                if (item.Length == 2)
                {
                    if (item[0].Equals("值"))
                    {
                        reward.bountyType = RewardValueType.VALUE;
                        reward.bountyValue = int.Parse(item[1]);
                    }
                    else if (item[0].Equals("系数"))
                    {
                        reward.bountyType = RewardValueType.RATIO;
                        reward.bountyValue = int.Parse(item[1]);
                    }
                    else
                        reward.bountyType = RewardValueType.NONE;
                }
            }
            else
            {
                Debuger.LogError("reward.csv奖励表重复定义赏金勋章数据，奖励id:" + reward.id);
            }
			reward.stoneRatio = data.getStr(i, j++);
			if (string.IsNullOrEmpty(reward.stoneRatio))
				reward.stoneType = RewardValueType.NONE;
			else if (reward.stoneValue == 0)
			{
				string[] blueItem = reward.stoneRatio.Split(':');
				if (blueItem.Length == 2)
				{
					if (blueItem[0].Equals("值"))
					{
						reward.stoneType = RewardValueType.VALUE;
						reward.stoneValue = int.Parse(blueItem[1]);
					}
					else if (blueItem[0].Equals("系数"))
					{
						reward.stoneType = RewardValueType.RATIO;
						reward.stoneValue = int.Parse(blueItem[1]);
					}
					else
						reward.stoneType = RewardValueType.NONE;
				}
			}
			else
			{
				Debuger.LogError("reward.csv奖励表重复定义钻石数据，奖励id:" + reward.id);
			}
			reward.mailID = data.getStr(i, j++);

			// Dictionary.Add throws on a repeated id, which stops the rest of the load.
			rewardDataList.Add(reward.id, reward);
		}
	}

    /// <summary>
    /// 通过id获取reward数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static Reward GetRewardByID(string id)
    {
        // Returns the row as loaded, plus whatever earlier GetRewardAutoFillByID calls appended to
        // its list. A null id makes TryGetValue throw.
        Reward reward = null;
        if (rewardDataList.TryGetValue(id, out reward))
        {
            return reward;
        }
        else
        {
            Debuger.LogError("不存在奖励ID : " + id);
            return null;
        }
    }

	/// <summary>
	/// 经验奖励转换为经验道具， 钻石、金币奖励转化为相应道具
	/// </summary>
	public static Reward GetRewardAutoFillByID(string id)
	{
        // The shared cached Reward is returned, not a copy, so items appended below stay in its
        // list for every later caller.
        Reward reward = null;
		// Null or empty ids return null before the lookup, which would throw on null.
		if(string.IsNullOrEmpty(id))
			return reward;
        if (rewardDataList.TryGetValue(id, out reward))
        {
			// Converting sets expType to NONE, so later calls do not append exp again; a ratio row
			// then falls to the else branch below.
			if(reward.expType != RewardValueType.NONE)
			{
				// Uses the prototype registered for type 10, the type Init counts as exp.
				string itemConfigId = ItemPrototypeLoad.GetItemPrototypeByType(10).id;
				float exp = reward.expValue;
				if(reward.expType == RewardValueType.RATIO)
				{
					// A ratio is multiplied by the exp rate for the current summoner level. For
					// example, a ratio of 0.5 at a level rate of 200 gives 100 exp, and the
					// fraction is dropped by the int cast.
					exp = MainThread.instance.roleManager.upgradeExpRate[(int)GameData.instance.summoner.level] * exp;
				}
				// The int cast truncates, so a VALUE of 99.9 becomes a count of 99.
				ItemData item = MakeItemDataWithId(itemConfigId, (int)exp);
				// If the prototype lookup fails, nothing is appended and the type stays set, so
				// the next call tries again.
				if(item != null)
				{
					reward.itemsList.Add(item);
					if(reward.expType == RewardValueType.RATIO)
						reward.expRatioItem = item;
					reward.expType = RewardValueType.NONE;
				}
			}
			else if(reward.expRatioItem != null)
			{
				reward.expRatioItem.itemCnt = (int)(MainThread.instance.roleManager.upgradeExpRate[(int)GameData.instance.summoner.level] * reward.expValue);
			}
		
			// Honor, bounty, gold and diamond are appended in that order after exp, using the
			// stored number as the count even for a RATIO type, with no level scaling.
			if(reward.honorPointType != RewardValueType.NONE)
			{
				string itemConfigId = ItemPrototypeLoad.GetItemPrototypeByType(19).id;
				int honorPoint = reward.honorPointValue;
				
				ItemData item = MakeItemDataWithId(itemConfigId, honorPoint);
				if(item != null)
				{
					reward.itemsList.Add(item);
					reward.honorPointType = RewardValueType.NONE;
				}
			}

            if (reward.bountyType != RewardValueType.NONE)
            {
                string itemConfigId = ItemPrototypeLoad.GetItemPrototypeByType(17).id;
                int bounty = reward.bountyValue;

                ItemData item = MakeItemDataWithId(itemConfigId, bounty);
                if (item != null)
                {
                    reward.itemsList.Add(item);
                    reward.bountyType = RewardValueType.NONE;
                }
            }
			if(reward.goldType != RewardValueType.NONE)
			{
				string itemConfigId = ItemPrototypeLoad.GetItemPrototypeByType(11).id;
				int gold = reward.goldValue;
				ItemData item = MakeItemDataWithId(itemConfigId, gold);
				if(item != null)
				{
					reward.itemsList.Add(item);
					reward.goldType = RewardValueType.NONE;
				}
			}
			if(reward.stoneType != RewardValueType.NONE)
			{
				string itemConfigId = ItemPrototypeLoad.GetItemPrototypeByType(12).id;
				int stone = reward.stoneValue;
				ItemData item = MakeItemDataWithId(itemConfigId, stone);
				if(item != null)
				{
					reward.itemsList.Add(item);
					reward.stoneType = RewardValueType.NONE;
				}
			}

            return reward;
        }
        else
        {
            Debuger.LogError("不存在奖励ID : " + id);
            return null;
        }
	}

	/// <summary>
	/// Builds an ItemData without any string parsing and, unlike TryParse, logs a missing
	/// prototype. The count is stored as given, including zero.
	/// </summary>
	public static ItemData MakeItemDataWithId(string itemId, int itemValue)
	{
		ItemPrototype itemConfig = ItemPrototypeLoad.GetItemPrototype(itemId);
		if(itemConfig == null)
		{
			Debuger.LogError("itemId:" + itemId + ",ItemPrototype = null");
			return null;
		}
		ItemData item = new ItemData();
		item.itemId = itemId;
		item.itemData = itemConfig;
		item.itemCnt = itemValue;
		return item;
	}

    /// <summary>
    /// 物品或货币列表
    /// </summary>
    /// <param name="rewardID"></param>
    /// <returns></returns>
    public static List<ItemData> GetItemsList(string rewardID)
    {
        // Returns the reward's own list, so the caller's changes and later auto-fill additions
        // both show up in the table.
        Reward reward = null;
        if (rewardDataList.TryGetValue(rewardID, out reward))
        {
            return reward.itemsList;
        }
        else
        {
            Debuger.LogError("不存在奖励ID : " + rewardID);
            return null;
        }
    }
    /// <summary>
    /// 道具1的物品ID和数量
    /// </summary>
    /// <returns></returns>
    public static string GetItem1IdAndNumById(string id)
    {
        // Formats the first entry as "id,count", e.g. "A,5". A reward with no entries gives
        // "noItem" and an unknown id gives null, so callers can tell the two cases apart.
        if (rewardDataList.ContainsKey(id))
        {
            Reward tempData = rewardDataList[id];
            if (tempData.itemsList.Count >= 1)
            {
                return tempData.itemsList[0].itemId + "," + tempData.itemsList[0].itemCnt;
            }
            else
            {
                return "noItem";
            }
        }
        else
        {
            Debuger.LogError("reward.csv没有ID:" + id);
            return null;
        }
    }
    /// <summary>
    /// 道具2的物品ID和数量
    /// </summary>
    /// <returns></returns>
    public static string GetItem2IdAndNumById(string id)
    {
        // Same as the first-item getter, but reads index 1 and needs at least two entries.
        if (rewardDataList.ContainsKey(id))
        {
            Reward tempData = rewardDataList[id];
            if (tempData.itemsList.Count >= 2)
            {
                return tempData.itemsList[1].itemId + "," + tempData.itemsList[1].itemCnt;
            }
            else
            {

                return "noItem";
            }
        }
        else
        {
            Debuger.LogError("reward.csv没有ID:" + id);
            return null;
        }
    }
    /// <summary>
    /// 经验
    /// </summary>
    /// <returns></returns>
    public static float GetExpRatioById(string id)
    {
        if (rewardDataList.ContainsKey(id))
        {
            // Returns expValue as stored: the coefficient for a ratio row, the amount for a value
            // row, or the summed count of exp items.
            return rewardDataList[id].expValue;
        }
        else
        {
            Debuger.LogError("reward.csv没有ID:" + id);
            return 0;
        }
    }
    /// <summary>
    /// 金币
    /// </summary>
    /// <returns></returns>
    public static int GetGoldRatioById(string id)
    {
        if (rewardDataList.ContainsKey(id))
        {
            // Returns goldValue as stored, the parsed column number or the summed gold item
            // counts.
            return rewardDataList[id].goldValue;
        }
        else
        {
            Debuger.LogError("reward.csv没有ID:" + id);
            return 0;
        }
    }
    /// <summary>
    /// 技能点
    /// </summary>
    /// <returns></returns>
    public static int GetSkillPointRatioById(string id)
    {
        if (rewardDataList.ContainsKey(id))
        {
            return rewardDataList[id].skillPointValue;
        }
        else
        {
            Debuger.LogError("reward.csv没有ID:" + id);
            return 0;
        }
    }
    /// <summary>
    /// 紫钻（钻石）
    /// </summary>
    /// <returns></returns>
    public static int GetStonedRatioById(string id)
    {
        if (rewardDataList.ContainsKey(id))
        {
            return rewardDataList[id].stoneValue;
        }
        else
        {
            Debuger.LogError("reward.csv没有ID:" + id);
            return 0;
        }
    }
    /// <summary>
    /// 将奖励表数据转化为 单条 string 型奖励
    /// </summary>
    /// <param name="id">奖励表id</param>
    /// <returns></returns>
    public static string SignRewardData(string id)
    {
        // Takes the first source that is set, in this order: first item, exp, skill point, gold,
        // bounty, diamond. Items come out as "id|count" with a pipe, unlike the comma of the item
        // getters.
        if (rewardDataList.ContainsKey(id))
        {
            Reward tempData = rewardDataList[id];
            if (tempData.itemsList.Count > 0)
            {
                return tempData.itemsList[0].itemId + "|" + tempData.itemsList[0].itemCnt;
            }
            else if (tempData.expRatio != string.Empty)
            {
                // Keeps only the number after the colon, so "系数:1.5" becomes "30000|1.5" and a
                // ratio looks the same as a value here.
                return "30000" + "|" + tempData.expRatio.Split(':')[1];
            }
            else if (tempData.skillPointRatio != string.Empty)
            {
                // Skill point and bounty columns are returned raw, prefix included.
                return tempData.skillPointRatio;
            }
            else if (tempData.goldRatio != string.Empty)
            {
                return "30001" + "|" + tempData.goldRatio.Split(':')[1];
            }
            else if (tempData.bountyStr != string.Empty)
            {
                return tempData.bountyStr;
            }
            else if (tempData.stoneRatio != string.Empty)
            {
                return "30003" + "|" + tempData.stoneRatio.Split(':')[1];
            }
            else
                return null;
        }
        else
        {
            Debuger.LogError("reward.csv没有ID:" + id);
            return null;
        }
    }
}
