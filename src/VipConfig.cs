/*
 * Loads per-VIP-level settings from a CSV into a dictionary keyed by level and answers lookups for
 * the current player. Each row holds the level, then one integer per Type member before Cnt, so
 * the value for a Type sits in column (int)type + 1. Init also records the last row's level as
 * maxVipLevel and the first levels that unlock certain features. Get falls back to level 0 for
 * unknown levels.
 */
using UnityEngine;
using Csv;

public class VipConfig
{
    public enum Type
    {
        NeedRmb,//经验
        CanSaodangNotPerfect,//0不能扫荡不完美 1可以扫荡
        MaxEnergy,//体力上限
        MaxEnergyBuyCnt,//体力购买次数上限
        MaxSaodangRestoreCnt,//扫荡恢复次数上限
        MaxSaodangBuyCnt,//扫荡购买次数上限
        MaxSaodangFreeCnt,//扫荡优先快速扫荡上限
        MaxRuneActivityFreeCnt,//符文活动自由挑战扫荡次数上限
        MaxRuneActivityBuyCnt,//符文活动购买挑战扫荡次数上限
        SaodangContinuous,//0关闭连续扫荡 1打开
        LeitaiActivityFreeCnt,// 竞技场活动自由挑战次数上限
        LeitaiActivityBuyCnt, // 竞技场活动购买次数上限
        GoldActivityRewordRate, // 金币活动奖励倍率
        ShopFreshCnt,         // 商城刷新次数上限
        PaiWeiSaiFreeCnt,     // 众神战场免费次数
        PaiWeiSaiBuyCnt,      // 众神战场购买次数
        MobaBuyCount,         // 巅峰战场购买次数
        MobaMaxFightCount,    // 巅峰战场免费次数
        CSZLSaodangHard,      // 测试之旅扫荡
        GoldActivity1,        // 金币活动一次
        GoldActivity2,        // 10次
        GoldActivity3,        //扫荡(扫荡按此次数扣减)
        TeamCopyNum,          //组队副本进入次数
        DragonsTrialsNum,     //镇魔遗迹清理挑战购买次数
        SeekIsSweep,          //远征是否可以扫荡
        EquipAwakenTenTimes,  //装备觉醒可以一键操作
        EliteLevel,         //精英关卡次数
        CrossFightFreeCn, //跨区混战免费参与次数
        CrossFightBuyTime, //跨区混战活动购买次数
        ShenMiGiftBuyNum, //神秘商人购买礼包次数

        /// <summary>
        /// Cnt sizes m_values and the column loop in Init. A member added before it must match a
        /// new CSV column at the same position, or every later value shifts.
        /// </summary>
        Cnt
    };
    
    // 最大VIP等级，不含非VIP
    public static int maxVipLevel;
    // 可以扫荡VIP等级
    public static int CanSaodangNotPerfectLv = -1;
    public static int CanSaodangContinuousLv = -1;
    public static int GoldActivityTimesLv = -1;
    //远征是否可以扫荡
    public static int canSeekVipLevel;
    public static int canAwakenTenTimeVipLevel;
    /// <summary>
    /// VIP列表
    /// 含非VIP列表中vip0为非VIP
    /// </summary>
    static System.Collections.Generic.Dictionary<int, VipConfigItem> 
        s_vipCfgDict = new System.Collections.Generic.Dictionary<int, VipConfigItem>();

    public class VipConfigItem
    {
        public int m_vipLevel;

        public int m_qualityBuyTimes;
        public int m_levelBuyTimes;
        /// <summary>
        /// Holds one slot per Type, indexed by the enum's integer value; for example, MaxEnergy
        /// reads slot 2.
        /// </summary>
        public int[] m_values = new int[(int)Type.Cnt];

        public int GetValue(VipConfig.Type type)
        {
            return m_values[(int)type];
        }
    }

    public static int GetMyVipType(VipConfig.Type type)
    {
        VipConfig.VipConfigItem vip;
        // Without a summoner, the level 0 entry is used.
        if (GameData.instance.summoner == null)
        {
            vip = VipConfig.Get(0);  
        }
        else
        {
            vip = GameData.instance.summoner.vipConfigData;
        }
        return vip.GetValue(type);
    }

    public static int GetGoldActivityRewordRate()
    {
        if (LevelLogicManage.instance.GetMapLevelInfo().levelType == MapLevelInfo.LevelType.Play_Jinbi)
        {
            return GetMyVipType(VipConfig.Type.GoldActivityRewordRate);
        }
        // Outside levels of the Play_Jinbi type, the rate is 1 whatever the VIP level.
        return 1;
    }

    public static VipConfigItem Get(int vipLevel)
    {
        VipConfigItem item = null;
        if (s_vipCfgDict.TryGetValue(vipLevel, out item))
            return item;

        // The fallback indexes level 0 directly, so the table needs a level 0 row or this throws
        // KeyNotFoundException.
        Debuger.LogError("VIP等级不存在VipConfig.csv配置表，返回非vip项，vip level : " + vipLevel);
        return s_vipCfgDict[0];
    }

    public static int GetQualityBuyTimes(int vipLevel)
    {
        VipConfigItem item = Get(vipLevel);
        if (item != null)
        {
            return item.m_qualityBuyTimes;
        }
        return 0;
    }

    public static void Init()
    {
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/VipConfig.csv", ',', false, true);

        CanSaodangNotPerfectLv = -1;
        CanSaodangContinuousLv = -1;
		bool ca = true;
		bool wing = true;
        for (int i = 0; i < reader.getYCount(); ++i)
        {
            int idx = 0;
            VipConfigItem vipCfgItem = new VipConfigItem();

            vipCfgItem.m_vipLevel = Util.IntParse(reader.getStr(i, idx++));
            // For an int-based enum, GetHashCode returns the member's value. The loop therefore
            // runs 30 times, once per Type member, reading columns 1 to 30.
            for (int k = 0; k < VipConfig.Type.Cnt.GetHashCode(); ++k)
            {
                string str = reader.getStr(i, idx++);
                if (string.IsNullOrEmpty(str))
                {
                    // Empty cells count as 0.
                    vipCfgItem.m_values[k] = 0;
                }
                else
                {
                    vipCfgItem.m_values[k] = Util.IntParse(str);
                }
                // These checks record the level of the first row, in file order, whose flag is 1
                // or whose gold reward rate is above 1. Once set, later rows don't change them.
                if (vipCfgItem.m_values[k] == 1 && CanSaodangNotPerfectLv == -1 && k == Type.CanSaodangNotPerfect.GetHashCode())
                {
                    CanSaodangNotPerfectLv = vipCfgItem.m_vipLevel;
                }
                if (vipCfgItem.m_values[k] == 1 && CanSaodangContinuousLv == -1 && k == Type.SaodangContinuous.GetHashCode())
                {
                    CanSaodangContinuousLv = vipCfgItem.m_vipLevel;
                }
                if (vipCfgItem.m_values[k] > 1 && GoldActivityTimesLv == -1 && k == Type.GoldActivityRewordRate.GetHashCode())
                {
                    GoldActivityTimesLv = vipCfgItem.m_vipLevel;
                }
            }

            // maxVipLevel comes from the last row, not from the largest level found.
            if (i == (reader.getYCount() - 1))
            {
                maxVipLevel = vipCfgItem.m_vipLevel;
            }
            // The ca and wing flags make canSeekVipLevel and canAwakenTenTimeVipLevel take the
            // first row whose flag is 1. With no such row, both keep their earlier value.
            if(ca&&vipCfgItem.GetValue(VipConfig.Type.SeekIsSweep)==1){
		        ca=false;
		        canSeekVipLevel = vipCfgItem.m_vipLevel;
	        }
			if(wing&&vipCfgItem.GetValue(VipConfig.Type.EquipAwakenTenTimes)==1){
				wing = false;
				canAwakenTenTimeVipLevel = vipCfgItem.m_vipLevel;
			}
            // For a repeated level only the first row is stored, though later rows still count
            // toward maxVipLevel and the first-level checks.
            if (!s_vipCfgDict.ContainsKey(vipCfgItem.m_vipLevel))
            {
                s_vipCfgDict.Add(vipCfgItem.m_vipLevel, vipCfgItem);
            }
        }
    }
}
