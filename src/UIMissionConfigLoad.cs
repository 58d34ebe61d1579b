/*
 * Defines the mission data model and loads the static mission and daily-activity tables from CSV
 * into two static dictionaries. UIMissionConfigLoad.Init reads mission.csv column by column into
 * MissionConfig objects keyed by id, and parses packed cells such as 'a|b' and '{k:v,...}' into
 * structs and lookup tables. InitDaily reads liveness.csv into activity thresholds. Init clears
 * both dictionaries, so it must run before InitDaily, or the thresholds are lost. The per-player
 * holders pair a MissionConfig from these tables with the server's status and progress.
 */
using UnityEngine;
using System.Collections.Generic;
using Csv;
/// <summary>
/// Runtime state of one mission outside the daily and achievement sets. The agent compares status
/// with the literals 1, 2 and 3 that MissionConfig.Status names.
/// </summary>
public class missionData
{
	public MissionConfig configData;
	public int status;
	public int progress;
}

/// <summary>
/// Same shape as missionData, used for the entries of DailyData.configDataList.
/// </summary>
public class missionDailyData
{
	public MissionConfig configData;
	public int status;
	public int progress;
}

/// <summary>
/// Holds one set of daily missions plus the activity total. livelyRewList entries are matched
/// against UIMissionConfigLoad.dailyConfigDic keys to find the thresholds still unclaimed.
/// </summary>
public class DailyData
{
	public float livelyNum;											//每日任务总积分
	public List<missionDailyData> configDataList = new List<missionDailyData>();
	public List<int> livelyRewList = new List<int>();           //已领取的积分奖励列表（活跃度里的奖励）
}

/// <summary>
/// Same shape again, stored in the AchieveData buckets.
/// </summary>
public class MissionAchieveData
{
    public MissionConfig configData;
    public int status;
    public int progress;
}

/// <summary>
/// Achievement entries grouped by (int)achieveType, with each bucket ordered by SortDetail.
/// </summary>
public class AchieveData
{
    public Dictionary<int, List<MissionAchieveData>> achieveDataDic = new Dictionary<int, List<MissionAchieveData>>();

    /// <summary>
    /// Appends to the existing buckets, creating a list the first time a type appears. It then
    /// sorts every bucket, including ones filled by earlier calls.
    /// </summary>
    public void Init(List<MissionAchieveData> dataList)
	{
		foreach(MissionAchieveData data in dataList)
		{
			int _key = (int)data.configData.achieveType;
			if(achieveDataDic.ContainsKey(_key))
			{
				achieveDataDic[_key].Add(data);
			}
			else
			{
				achieveDataDic.Add(_key, new List<MissionAchieveData>());
				achieveDataDic[_key].Add(data);
			}
		}
		foreach(KeyValuePair<int, List<MissionAchieveData>> i in achieveDataDic)
		{
			i.Value.Sort(SortDetail);
		}
	}

	/// <summary>
	/// Orders by status descending, then by numeric id ascending. With statuses 2 and 1, the
	/// status-2 entry comes first. With equal statuses and ids '1005' and '1002', the result is 3,
	/// which puts 1002 first. If either id is not an integer the result is -1, placing a before b
	/// in that comparison.
	/// </summary>
	private int SortDetail(MissionAchieveData a, MissionAchieveData b)
	{
		if(a.status != b.status)
		{
			return b.status - a.status;
		}
		int _a = 0;
		int _b = 0;
		if(int.TryParse(a.configData.id, out _a) && int.TryParse(b.configData.id, out _b))
		{
			return _a - _b;
		}
		return -1;
	}
}

public class UIMissionConfigLoad
{
	/// <summary>
	/// Keyed by the id string from the first CSV column and filled only by Init.
	/// </summary>
	public static Dictionary<string, MissionConfig> missionConfigDic = new Dictionary<string, MissionConfig>();
    /// <summary>
    /// Keyed by activity threshold and filled by InitDaily.
    /// </summary>
    public static Dictionary<float, DailyConfig> dailyConfigDic = new Dictionary<float, DailyConfig>(); //每日任务积分加载

	/// <summary>
	/// Reads each row left to right, with j as the column cursor, so the columns must stay in this
	/// order: id, achieveTag, name, missionIcon, event code, value, icon, mission type, achieve
	/// type, condition, livelyNum, rewards, show icons, seven skipped columns, rewardAwardId, two
	/// skipped columns, sortIndex. Dictionary.Add throws on a repeated id.
	/// </summary>
	public static void Init () {
		missionConfigDic.Clear ();
        dailyConfigDic.Clear();
        Csv.CsvReader _csv = new Csv.CsvReader ();
		_csv.LoadURL ("Data/Config/mission.csv", ',', false, true);
		for (int i = 0; i < _csv.getYCount(); i++) {
			int j = 0;
			MissionConfig d = new MissionConfig ();
			d.id = _csv.getStr (i, j++);
			d.achieveTag = _csv.getStr (i, j++);
			d.name = _csv.getStr (i, j++);
            d.missionIcon = _csv.getStr(i, j++);
			d.eventType = GetEventType (_csv.getInt (i, j++, -1));
			// The value cell must be 'id|num'; for example, '3|5' gives id 3 and num 5. Any other
			// part count is logged, and value keeps its zeroed default. A non-numeric part throws
			// from int.Parse.
			string _value = _csv.getStr (i, j++);
			string[] _splitValue = _value.Split ('|');
			if (_splitValue != null && _splitValue.Length == 2) {
				d.value = new MissionConfig.Value ();
				d.value.id = int.Parse (_splitValue [0]);
				d.value.num = int.Parse (_splitValue [1]);
			} else {
				Debuger.LogError ("mission.csv的值参数不正确，任务id=" + d.id);
			}
			d.icon = _csv.getStr (i, j++);
            d.missionType = GetMissionType(_csv.getInt(i, j++, -1));
			// An empty cell gives None. A non-integer cell leaves achieveType at its default,
			// which is also None because None is 0.
			string _achieType = _csv.getStr (i, j++);
			if (_achieType != string.Empty) {
				int _type = 0;
				if (int.TryParse (_achieType, out _type)) {
					d.achieveType = (MissionConfig.AchieveType)_type;
				}
			} else {
				d.achieveType = MissionConfig.AchieveType.None;
			}
			// A condition cell '1|20' gives type Level and value 20. activeCondition is a field,
			// not a property, so calling Init changes the stored struct itself.
			string _condition = _csv.getStr (i, j++);
			if (_condition != string.Empty) {
				d.activeCondition.Init (int.Parse (_condition.Split ('|') [0]), int.Parse (_condition.Split ('|') [1]));
			} else {
				d.activeCondition.InitNo ();
			}
			d.livelyNum = _csv.getInt (i, j++, -1);
			// Braces are stripped and the rest is split on commas. A single pair counts only when
			// its key is '-1': '{-1:5001}' gives one Casual reward keyed '-1', and a single pair
			// with any other key leaves rewardsData null. Two or more pairs, such as
			// '{101:5001,102:5002}', give a Player table keyed '101' and '102', and a repeated key
			// keeps its first value.
			string _rewards = _csv.getStr (i, j++);
			string[] _splitRewards = _rewards.Replace ("{", string.Empty).Replace ("}", string.Empty).Split (',');
			if (_splitRewards.Length == 1) {
				string[] _oneSplit = _splitRewards [0].Split (':');
				if (_oneSplit [0].Trim () == "-1") {
					MissionConfig.RewardsData.RewardStruct _r = new MissionConfig.RewardsData.RewardStruct ();
					_r.Init (_oneSplit [0].Trim (), _oneSplit [1].Trim ());
					d.rewardsData = new MissionConfig.RewardsData ();
					d.rewardsData.identifyType = MissionConfig.RewardsData.IdentifyType.Casual;
					d.rewardsData.rewardDic.Add (_r.identify, _r);
				}
			} else {
				d.rewardsData = new MissionConfig.RewardsData ();
				d.rewardsData.identifyType = MissionConfig.RewardsData.IdentifyType.Player;
				for (int k = 0; k < _splitRewards.Length; k++) {
					string[] _twoSplit = _splitRewards [k].Split (':');
					MissionConfig.RewardsData.RewardStruct _r = new MissionConfig.RewardsData.RewardStruct ();
					_r.Init (_twoSplit [0].Trim (), _twoSplit [1].Trim ());
					if (!d.rewardsData.rewardDic.ContainsKey (_r.identify)) {
						d.rewardsData.rewardDic.Add (_r.identify, _r);
					}
				}
			}
			// Same layout as the rewards cell, with a third field for the item count:
			// '{-1:2001:3}' gives a Casual entry with itemId '2001' and count 3. A count that is
			// not an integer is logged and that entry is skipped; in the single-pair case this
			// leaves showIcon null.
			string _showIcon = _csv.getStr (i, j++);
			string[] _splitIcons = _showIcon.Replace ("{", string.Empty).Replace ("}", string.Empty).Split (',');
			if (_splitIcons.Length == 1) {
				string[] _oneSplit = _splitIcons [0].Split (':');
				if (_oneSplit [0].Trim () == "-1") {
					MissionConfig.ShowIcon.ShowStruct _r = new MissionConfig.ShowIcon.ShowStruct ();
					int _itemNum = 0;
					if (int.TryParse (_oneSplit [2].Trim (), out _itemNum)) {
						_r.Init (_oneSplit [0].Trim (), _oneSplit [1].Trim (), _itemNum);
						d.showIcon = new MissionConfig.ShowIcon ();
						d.showIcon.identifyType = MissionConfig.ShowIcon.IdentifyType.Casual;
						d.showIcon.rewardDic.Add (_r.identify, _r);
					} else {
						Debuger.LogError ("mission.csv表配置错误，奖励展示的道具icon列icon数量配置有误|" + _oneSplit [2].Trim ());
					}
				}
			} else {
				d.showIcon = new MissionConfig.ShowIcon ();
				d.showIcon.identifyType = MissionConfig.ShowIcon.IdentifyType.Player;
				for (int k = 0; k < _splitIcons.Length; k++) {
					string[] _twoSplit = _splitIcons [k].Split (':');
					MissionConfig.ShowIcon.ShowStruct _r = new MissionConfig.ShowIcon.ShowStruct ();
					int _itemNum = 0;
					if (int.TryParse (_twoSplit [2].Trim (), out _itemNum)) {
						_r.Init (_twoSplit [0].Trim (), _twoSplit [1].Trim (), _itemNum);
						if (!d.showIcon.rewardDic.ContainsKey (_r.identify)) {
							d.showIcon.rewardDic.Add (_r.identify, _r);
						}
					} else {
						Debuger.LogError ("mission.csv表配置错误，奖励展示的道具icon列icon数量配置有误|" + _twoSplit [2].Trim ());
					}
				}
			}
			j += 7;
			d.rewardAwardId = _csv.getStr (i, j++);

			j += 2; //跳过两列不赋值

            d.sortIndex = _csv.getInt(i, j++, 0);

			missionConfigDic.Add (d.id, d);
		}
	}

    //每日任务活跃度加载
    public static void InitDaily()
    {
        Csv.CsvReader _csv = new Csv.CsvReader();
        _csv.LoadURL("Data/Config/liveness.csv", ',', false, true);
        for (int i = 0; i < _csv.getYCount(); i++)
        {
            int j = 0;
            DailyConfig d = new DailyConfig();
            d.liveNum = _csv.getFloat(i, j++, 0);
            d.rewardId = _csv.getStr(i, j++);
            
            dailyConfigDic.Add(d.liveNum, d);
        }
    }


    /// <summary>
    /// Logs and returns null for an unknown id. The agent's Init methods drop such entries.
    /// </summary>
    public static MissionConfig GetMissionConfigById (string id) {
		if (missionConfigDic.ContainsKey (id)) {
			return missionConfigDic [id];
		} else {
			Debuger.LogError ("没有ID为" + id + "的任务配置数据");
			return null;
		}
	}

	/// <summary>
	/// A plain cast, so the CSV number is the enum position: 1 is Main, 2 is Daily and 6 is
	/// Achievement. Numbers outside the enum pass through unchanged.
	/// </summary>
	private static MissionConfig.MissionType GetMissionType (int type) {
		MissionConfig.MissionType _type = (MissionConfig.MissionType)(type);
		return _type;
	}

	/// <summary>
	/// Maps CSV event codes, which differ from the enum positions given in EventType's comments:
	/// for example, 1032 gives WealMonth, which is position 36. Any unlisted code returns None. No
	/// code yields SpendMoney, HeroAdvanced, HeroFighting, StarCard, GetFashion, TalentUp, Arena,
	/// DaLuanDou, Guild or Cnt.
	/// </summary>
	private static MissionConfig.EventType GetEventType (int type) {
		MissionConfig.EventType _type = MissionConfig.EventType.None;
		switch (type) {
			case 2:
				_type = MissionConfig.EventType.LevelToX;
				break;
			case 4:
				_type = MissionConfig.EventType.ComposeEquip;
				break;
			case 9:
				_type = MissionConfig.EventType.GetFightSprit;
				break;
			case 10:
				_type = MissionConfig.EventType.XNumFightSprit;
				break;
			case 11:
				_type = MissionConfig.EventType.FirstGoCheckpoint;
				break;
			case 1002:
				_type = MissionConfig.EventType.XNumLevelEquip;
				break;
			case 1003:
				_type = MissionConfig.EventType.UnlockHero;
				break;
			case 1004:
				_type = MissionConfig.EventType.SummonHero;
				break;
			case 1005:
				_type = MissionConfig.EventType.CompleteOneCheckpoint;
				break;
			case 1006:
				_type = MissionConfig.EventType.GoArena;
				break;
			case 1007:
				_type = MissionConfig.EventType.WorldChat;
				break;
			case 1008:
				_type = MissionConfig.EventType.UpgradeSkill;
				break;
			case 1009:
				_type = MissionConfig.EventType.UpgradeFightSprit;
				break;
			case 1010:
				_type = MissionConfig.EventType.UpgradeEquip;
				break;
			case 1011:
				_type = MissionConfig.EventType.ExtractLittleDragonChest;
				break;
			case 1012:
				_type = MissionConfig.EventType.ExtractBigDragonChest;
				break;
			case 1013:
				_type = MissionConfig.EventType.SweepGuanQia;
				break;
			case 1014:
				_type = MissionConfig.EventType.GetCardReward;
				break;
			case 1015:
				_type = MissionConfig.EventType.SignIn;
				break;
			case 1016:
				_type = MissionConfig.EventType.CompleteOneChapter;
				break;
			case 1017:
				_type = MissionConfig.EventType.RuneFor;
				break;
			case 1018:
				_type = MissionConfig.EventType.LittleDragonScuffle;
				break;
			case 1019:
				_type = MissionConfig.EventType.GoArenaAndVictory;
				break;
			case 1020:
				_type = MissionConfig.EventType.ClimbTower;
				break;
			case 1021:
				_type = MissionConfig.EventType.CompleteBossPoint;
				break;
			case 1022:
				_type = MissionConfig.EventType.StrengthenEquip;
				break;
			case 1023:
				_type = MissionConfig.EventType.XNumQualityEquip;
				break;
			case 1024:
				_type = MissionConfig.EventType.XNumStarEquip;
				break;
			case 1025:
				_type = MissionConfig.EventType.XNumStarFightSprit;
				break;
			case 1026:
				_type = MissionConfig.EventType.XNumRune;
				break;
			case 1027:
				_type = MissionConfig.EventType.GoEliteCheckpointMap;
				break;
			case 1028:
				_type = MissionConfig.EventType.CountAdventureEvent;
				break;
			case 1029:
				_type = MissionConfig.EventType.CountRobGoldEvent;
				break;
			case 1030:
				_type = MissionConfig.EventType.CountConvertInSecretEvent;
				break;
			case 1031:
				_type = MissionConfig.EventType.CountSoulChainEvent;
				break;
			case 1032:
				_type = MissionConfig.EventType.WealMonth;
				break;
			case 1033:
				_type = MissionConfig.EventType.WealLong;
				break;
			case 1034:
				_type = MissionConfig.EventType.VipSweap;
				break;
			case 1035:
				_type = MissionConfig.EventType.Share;
				break;
			case 1036:
				_type = MissionConfig.EventType.TeamCount;
				break;
			case 1037:
				_type = MissionConfig.EventType.FriendGift;
				break;
			case 1038:
				_type = MissionConfig.EventType.PlayFuWenQuaEvent;
				break;
			case 1039:
				_type = MissionConfig.EventType.BarrierCountSpecial;
				break;
			case 1040:
				_type = MissionConfig.EventType.CountMoBa;
				break;
			case 1041:
				_type = MissionConfig.EventType.CountLockEvil;
				break;
			case 1042:
				_type = MissionConfig.EventType.CountShowFight;
				break;
			case 1043:
				_type = MissionConfig.EventType.WealWeek;
				break;
			default:
				break;
		}
		return _type;
	}
}

/// <summary>
/// One row of mission.csv. The nested types hold the parsed packed cells.
/// </summary>
public class MissionConfig
{
	public static class Status { public const int Open = 1, Finish = 2, Done = 3; } // the server's mission status: 1 to go, 2 ready to claim, 3 claimed
	public enum MissionType
	{
		None,
		Main,               	//主线任务
		Daily,					//每日任务
		Unknow,             	//未知
		entrust,            	//委托
		Branch,             	//支线
		Achievement,            //成就任务
	}

	public enum EventType
	{
		None,														//0 无
		LevelToX,              										//1 X级
		ComposeEquip,             									//2 穿戴任意一个X品质及以上的装备。装备打造不让做
		GetFightSprit,            									//3 获得X品质战灵
		XNumFightSprit,             								//4 已获得X品质战灵数量
		FirstGoCheckpoint,             								//5 进击1次
		XNumLevelEquip,             								//6 X个装备等级达到X级
		UnlockHero,             									//7 解锁X格侍召
		SummonHero,             									//8 侍唤X次
		CompleteOneCheckpoint,             							//9 完成1次X格挑战
		GoArena,             										//10 X格布局
		WorldChat,             										//11 X格聊天
		UpgradeSkill,             									//12 X格侍召技能升级（假）
		UpgradeFightSprit,             								//13  X格战灵进化
		UpgradeEquip,             									//14  X格装备升级（假）
		ExtractLittleDragonChest,             						//15  X格小龙宝箱抽卡
		ExtractBigDragonChest,             							//16  X格大龙宝箱抽卡
		SweepGuanQia,             									//17  X格主线推图
		GetCardReward,             									//18  X格侍魂召唤
		SignIn,             										//19  X格签到
		CompleteOneChapter,             							//20  X格主线X章推图
		RuneFor,             										//21  X格宝石合成
		LittleDragonScuffle,										//22 小龙误伤
		GoArenaAndVictory,											//23 X格竞技场布局且胜利
		ClimbTower,													//24 X格爬塔
		CompleteBossPoint,											//25 主线推图X格BOSS战
		StrengthenEquip,											//26 X格装备强化
		XNumQualityEquip,											//27 X格X品质装备
		XNumStarEquip,												//28 X格X星装备
		XNumStarFightSprit,											//29 X格X星战灵
		XNumRune,													//30 X格X品质宝石抽卡
		GoEliteCheckpointMap,            							//31 X格精英本布局
		CountAdventureEvent,			            			    //32 X格奇遇事件
		CountRobGoldEvent,			                			    //33 X格锦囊事件
		CountConvertInSecretEvent,			                		//34 X格神魔事件
		CountSoulChainEvent,			             				//35 X格契魂任务
		WealMonth,			             								//36 开通月卡
		WealLong,			             								//37 开通终身卡
		VipSweap,			             								//38 购买X次扫荡
		Share,			             									//39 分享游戏
		SpendMoney,													//40 累计消费
		HeroAdvanced,												//41 侍召进阶
		HeroFighting,												//42 侍召布阵
		StarCard,													//43 星灵卡召唤
		GetFashion,													//44 穿戴战装x
		TeamCount,                                             		//45 组队
		FriendGift, 		  										//46 赠友好度
		TalentUp,													//47 天赋升级
		PlayFuWenQuaEvent,                                          //48 x格局符文关卡
		BarrierCountSpecial,                                        //49 X次布局的双休闯关
		Arena,                                                      //50 x次竞技场布局战斗_胜利 
		CountMoBa,                                                  //51 X次魔塔布局战斗_胜利
		DaLuanDou,                                                  //52 X次大乱斗布局战斗_胜利(废弃)
		Guild,                                                      //53 x次公会仙盟战布局战斗_胜利（废弃）
		CountLockEvil,                                              //54 X次伏魔事件
		CountShowFight,                                             //55 X次切磋布局战斗_胜利
		WealWeek,			             								//56 购买周卡
		Cnt,
	}

	public struct Value {
		public int id;
		public int num;
	}
	/// <summary>
	/// Unlock condition read from 'type|value'. Init casts the type number onto Type, so 0 is None,
	/// 1 is Level and 2 is Guanqia.
	/// </summary>
	public struct Condition {
		public Type type;
		public int value;

		public void Init(int type, int value)
		{
			this.type = (Type)type;
			this.value = value;
		}
		public void InitNo()
		{
			this.type = Type.None;
			this.value = 0;
		}

		public enum Type {
			None,
			Level,
			Guanqia
		}
	}

	public string id;
	public string achieveTag;
	public string name;
	public string missionIcon;         //任务显示icon（服头）
	public EventType eventType;
	public Value value;
	public string icon;
	public MissionType missionType;
	public AchieveType achieveType;
	public Condition activeCondition;
	public int livelyNum;
	public RewardsData rewardsData;
    public string rewardAwardId;
    public ShowIcon showIcon;
	public int sortIndex;

	/// <summary>
	/// Reward table built from the rewards cell. Casual holds the single '-1' entry, and Player
	/// holds one entry per identify key.
	/// </summary>
	public class RewardsData {
		public enum IdentifyType
		{
			Player,         //以英雄id为标识的奖励列
			Casual          //没有标识的奖励列
		}
		public class RewardStruct
		{
			public string identify;
			public string rewardId;

			public void Init (string identify, string rewardId)
			{
				this.identify = identify;
				this.rewardId = rewardId;
			}
		}
		public IdentifyType identifyType;
		public Dictionary<string, RewardStruct> rewardDic = new Dictionary<string, RewardStruct>();

		/// <summary>
		/// For Player, looks up identify and returns null when it is absent, logging the miss
		/// unless isCycle is true. For Casual, ignores identify and returns the '-1' entry.
		/// </summary>
		public RewardStruct GetRewardStruct (string identify, bool isCycle=false)
		{
			if(identifyType == IdentifyType.Player)
			{
				if(rewardDic.ContainsKey(identify))
				{
					return rewardDic[identify];
				}
				else
				{
					if(!isCycle)
					{
						Debuger.LogError("mission.csv表配置错误，奖励列没有配置英雄id为" + identify + "的数据");
					}
				}
			}
			else if(identifyType == IdentifyType.Casual)
			{
				return rewardDic["-1"];
			}
			return null;
		}
	}

	/// <summary>
	/// Parallel to RewardsData, built from the show-icon cell, with an item count on each entry.
	/// </summary>
	public class ShowIcon {
		public enum IdentifyType
		{
			Player,         //以职业为标识的奖励列
			Casual          //没有标识的奖励列
		}
		public class ShowStruct
		{
			public string identify;
			public string itemId;
			public int itemNum;

			public void Init (string identify, string itemId, int itemNum)
			{
				this.identify = identify;
				this.itemId = itemId;
				this.itemNum = itemNum;
			}
		}
		public IdentifyType identifyType;
		public Dictionary<string, ShowStruct> rewardDic = new Dictionary<string, ShowStruct>();

		/// <summary>
		/// Same lookup as RewardsData.GetRewardStruct, except that a missing Player key is always
		/// logged.
		/// </summary>
		public ShowStruct GetRewardStruct (string identify)
		{
			if(identifyType == IdentifyType.Player)
			{
				if(rewardDic.ContainsKey(identify))
				{
					return rewardDic[identify];
				}
				else
				{
					Debuger.LogError("mission.csv表配置错误，奖励展示的道具icon列没有配置英雄id为" + identify + "的数据");
				}
			}
			else if(identifyType == IdentifyType.Casual)
			{
				return rewardDic["-1"];
			}
			return null;
		}
	}

	/// <summary>
	/// Its int value is the AchieveData bucket key. None is 0, so it is also the field's default.
	/// </summary>
	public enum AchieveType {
		None = 0,
		Experience,											//经验（阅历）
		Equip,												//装备
		FightSprit,											//战灵
		Rune,												//符文（宝石）
	}
}

/// <summary>
/// One liveness.csv row. liveNum is both the activity threshold and its dailyConfigDic key.
/// </summary>
public class DailyConfig
{
    public float liveNum;    //任务积分

    public string rewardId;
}
