/*
 * Loads whole-equipment enhancement tiers, each with a star threshold, buff ids and a combat-power
 * rate fix. Tiers are indexed by the row's first column and also grouped per role id, with each
 * role's list sorted by ascending star. GetCurTotalStar sums the stars of a role's equipped items,
 * and GetCurAddId picks the highest tier that total reaches. GetBuffsByStar, GetCapacityRate and
 * GetBuffTipsByStar all go through that pick. Load must run before any lookup.
 */
using System.Collections.Generic;
using System;

public class ItemStrongTotalLoad
{
    public class StrongTotleInfo
    {
        public string roleid;
        public int star;
        public string name;
        public string des;
        public float capacityRateFix;
        public string swingsName;
        public List<string> buffs = new List<string>();
    }

    /// <summary>
    /// One list per role id, sorted by star ascending once Load finishes; GetCurAddId depends on
    /// that order.
    /// </summary>
    private static Dictionary<string, List<StrongTotleInfo>> s_list = new Dictionary<string, List<StrongTotleInfo>>();
    /// <summary>
    /// Keyed by each row's first column; a repeated key makes Add throw during Load.
    /// </summary>
    private static Dictionary<int, StrongTotleInfo> strongTotleInfoDic = new Dictionary<int, StrongTotleInfo>(); 
    
    public static void Load()
    {
        s_list.Clear();
        strongTotleInfoDic.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/itemTotalStrong.csv");
        int i = 0;
        for (int y = 0; y < reader.getYCount(); y++)
        {
            i = 0;
            StrongTotleInfo info = new StrongTotleInfo();
            int index = reader.getInt(y, i++);
            info.roleid = reader.getStr(y, i++);
            // Rows whose star cell does not parse are skipped before being added to either
            // dictionary.
            if (!int.TryParse(reader.getStr(y, i++), out info.star))
            {
                continue;
            }
            // Column 3 holds comma-separated buff ids, and empty pieces are dropped.
            string[] str = reader.getStr(y, i++).Split(',');
            foreach (var tmp in str)
            {
                if (!string.IsNullOrEmpty(tmp))
                {
                    info.buffs.Add(tmp);
                }
            }
            info.name = reader.getStr(y, i++);
            info.des = reader.getStr(y, i++);
            info.capacityRateFix = reader.getFloat(y, i++);
            info.swingsName = reader.getStr(y, i++);
            List<StrongTotleInfo> list;
            if (!s_list.TryGetValue(info.roleid, out list))
            {
                list = new List<StrongTotleInfo>();
                s_list.Add(info.roleid, list);
            }
            list.Add(info);
            strongTotleInfoDic.Add(index, info);
        }

        foreach(var tmp in s_list.Values)
        {
            // List.Sort is not stable, so tiers with equal star values may end up in any order.
            tmp.Sort(SortInfo);
        }
    }

    static int SortInfo(StrongTotleInfo a, StrongTotleInfo b)
    {
        // Compares by subtraction, giving an ascending star order as long as star values stay far
        // from the int limits.
        return (a.star - b.star);
    }

    public static StrongTotleInfo GetInfo(int id)
    {
        StrongTotleInfo info = null;
        if (!strongTotleInfoDic.TryGetValue(id, out info))
        {
            Debuger.LogError("传入的ID:" + id + "有误");
        }
        return info;
    }

    /// <summary>
    /// Because the list ascends by star, the last tier with star ≤ curStar is the highest one
    /// reached. With tiers at 5, 10 and 20 and curStar 12, the result is the tier at 10. Below the
    /// lowest tier, the result is null. A missing role is logged unless it is "xs_hero".
    /// </summary>
    public static StrongTotleInfo GetCurAddId(string roleid, int curStar)
    {
        List<StrongTotleInfo> list;
        if (!s_list.TryGetValue(roleid, out list))
        {
            if (roleid != "xs_hero")
            {
                Debuger.LogError("全身强化效果找不到角色 " + roleid);
            }
            return null;
        }
        StrongTotleInfo info = null;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].star <= curStar)
            {
                info = list[i];
            }
        }
        return info;
    }

    /// <summary>
    /// Returns the role's shared tier list, or a fresh empty list for an unknown role, so the
    /// result is never null.
    /// </summary>
    public static List<StrongTotleInfo> GetRoleBuffsList(string roleid)
    {
        
        List<StrongTotleInfo> list = null;
        if (!s_list.TryGetValue(roleid, out list))
        {
           
            return new List<StrongTotleInfo>();
        }
        return list; 
    }
    /// <summary>
    /// Returns the reached tier's own buffs list, or null when no tier is reached or the role is
    /// unknown.
    /// </summary>
    public static List<string> GetBuffsByStar(EquipRoleAgent equipAgent)
    {
     
        int curStar = GetCurTotalStar(equipAgent);
        StrongTotleInfo info = GetCurAddId(equipAgent.GetRoleID(), curStar);
        if (info != null)
        {
           
            return info.buffs;
        }
        return null;
    }
    /// <summary>
    /// 获取buff对战力的影响
    /// </summary>
    public static float GetCapacityRate(EquipRoleAgent equipAgent)
    {
        // Returns 0 when no tier applies.
        StrongTotleInfo info = GetCurAddId(equipAgent.GetRoleID(), GetCurTotalStar(equipAgent));
        if (info != null)
        {
            return info.capacityRateFix;
        }
        return 0;
    }
    /// <summary>
    /// Sums the star of every equipped item; assumes GetSlotEquips returns a Dictionary&lt;int,
    /// Equip&gt; with non-null values, or the sum throws.
    /// </summary>
    public static int GetCurTotalStar(EquipRoleAgent equipAgent)
    {
        Dictionary<int, Equip> slot = equipAgent.GetSlotEquips();
        int star = 0;
        foreach (var tmp in slot)
        {
            star += tmp.Value.star;
        }
        return star;
    }

    /// <summary>
    /// Returns null when no tier is reached, so callers must check before showing tips.
    /// </summary>
    public static BuffTips GetBuffTipsByStar(string roleid, int star)
    {
        StrongTotleInfo info = GetCurAddId(roleid, star);
        if (info != null)
        {
            BuffTips tips = new BuffTips(info.buffs);
            return tips;
        }
        return null;
    }
}
