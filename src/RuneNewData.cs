/*
 * Tracks the player's rune state: the ids equipped in each hole, the ids in the bag, and one
 * id-to-star map fed by both server arrays. Hole lists use "0" for an empty slot and report
 * positions 1-based, with -1 for none. UpdateInit rebuilds the holes and, when asked, the star
 * map, then has the summoner recompute attributes. SaveBagRune, AddRuneBag and SaveResolve add to
 * or remove from the bag and the star map. Sorting, hint checks and the battle bonus read these
 * lists together with the static rune tables, which must already be loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

public class RuneNewData
{
    #region init
    public bool m_isInit;
    /// <summary>
    /// Set by Init; UpdateInit and UpdateLevel call into it, so Init must run before them.
    /// </summary>
    private SummonerData m_summoner;
    /// <summary>
    /// Length of the last hole array passed to UpdateInit; AddHoleToList does not change it.
    /// </summary>
    public int m_rune_hole_num;
    /// <summary>
    /// One id per hole, in server order; "0" marks an empty hole.
    /// </summary>
    public List<string> m_rune_hole_id = new List<string>();
    /// <summary>
    /// Bag rune ids from SaveBagRune, extended by AddRuneBag and reduced by SaveResolve;
    /// m_have_rune may sort this list in place.
    /// </summary>
    public List<string> m_rune_item_id = new List<string>();
    /// <summary>
    /// Bag ids whose item quality ID is 13.
    /// </summary>
    public List<string> m_rune_highest_id_have = new List<string>();
    public class RuneIdAndSart
    {
        public string m_runeid;
        public ObscuredInt m_star;
    }
    public class RuneResolve
    {
        public string m_id;
        public int m_num;
    }
    /// <summary>
    /// Star per rune id, shared by hole and bag entries. On insert the first entry for an id wins,
    /// and UpdateLevel is the only method that changes a stored star in place.
    /// </summary>
    private Dictionary<string, RuneIdAndSart> m_id_star_dic = new Dictionary<string, RuneIdAndSart>();
    public ComAttribute m_runeTotalAttribute = new ComAttribute();
    /// <summary>
    /// Resolve rewards keyed 1, 2, ... by their position in the last reward array.
    /// </summary>
    private Dictionary<int, RuneResolve> m_id_resolve_dic = new Dictionary<int, RuneResolve>();
    /// <summary>
    /// Static, so ReTurnAllHighest fills one list shared by every instance.
    /// </summary>
    public static List<string> m_rune_highest_id = new List<string>();
    public void Init(SummonerData summoner, JSONArray dataArr)
    {
        m_summoner = summoner;
        m_isInit = true;
        // Init always rebuilds the star map (UpStar true) and passes false for showHint.
        UpdateInit(dataArr, false,true);
    }
    public void UpdateInit(JSONArray dataArr, bool showHint,bool UpStar)
    {
        m_rune_hole_num = dataArr.Count();
        m_rune_hole_id.Clear();
        if (UpStar)
        {
            // The map is cleared only when UpStar is set, so a refresh of hole ids alone keeps the
            // stars gathered from the bag.
            m_id_star_dic.Clear();
        }
        int x = 0;
       
        for (x = 0; x < m_rune_hole_num; x++)
        {
            JSONObject obj = dataArr.getJSONObject(x);
            m_rune_hole_id.Add(obj.getString("id"));
            if (UpStar)
            {
                RuneIdAndSart only = new RuneIdAndSart();
                only.m_runeid = obj.getString("id");
                only.m_star = (ObscuredInt)obj.getInt("star");
                // Empty ids and repeats are skipped; a repeat keeps the first star seen.
                if (!string.IsNullOrEmpty(only.m_runeid) && !m_id_star_dic.ContainsKey(only.m_runeid))
                {
                    m_id_star_dic.Add(only.m_runeid, only);
                }
            }
            
        }
        UpdateTotalAttribute(showHint);
    }
    private void UpdateTotalAttribute(bool showHint)
    {
        m_summoner.InitRoleAttribute(showHint);
    }
    public void SaveBagRune(JSONArray jsonArr)
    {
        // Both bag lists are rebuilt from scratch, but the star map is only added to, so a bag
        // rune already in it keeps its stored star.
        m_rune_highest_id_have.Clear();
        m_rune_item_id.Clear();
        for (int i = 0; i < jsonArr.Count(); i++)
        {
            RuneIdAndSart only = new RuneIdAndSart();
            JSONObject p_json = jsonArr.getJSONObject(i);
            only.m_runeid = p_json.getString("id");
            only.m_star = (ObscuredInt)p_json.getInt("star");
            if (!string.IsNullOrEmpty(only.m_runeid))
            {
                m_rune_item_id.Add(only.m_runeid);
                if (!m_id_star_dic.ContainsKey(only.m_runeid))
                {
                    m_id_star_dic.Add(only.m_runeid, only);
                }
                if (ItemQualityLoad.GetQualityIDByItemId(only.m_runeid) == 13)
                {
                    m_rune_highest_id_have.Add(only.m_runeid);
                }
            }
            
        }
    }

    /// <summary>
    /// Sorting changes and returns the live list, not a copy.
    /// </summary>
    public List<string> m_have_rune(bool isNeedSort)
    {
       if (isNeedSort)
       {
            m_rune_item_id.Sort(CompareItemID);
       }
        return m_rune_item_id;
    }
    public List<string> m_have_highest_rune() { return m_rune_highest_id_have; }
    public bool IsHaveRune(string runeId)
    {
        if (m_rune_item_id.Contains(runeId))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 选择界面的排序：已装备在前，品阶排序，星级排序，ID排序
    /// </summary>
    /// <returns></returns>
    public List<string> ReTurnAllHighest()
    {
        m_rune_highest_id.Clear();
        // Keeps every prototype of quality ID 13 from the dictionary GetDitionTypeIcon returns for
        // 24, then applies the bag ordering.
        Dictionary<string, ItemPrototype> m_dic = ItemPrototypeLoad.GetDitionTypeIcon(24);
        foreach (var item in m_dic)
        {
            if (item.Value.quality == 13)
            {
                m_rune_highest_id.Add(item.Value.id);
            }
        }
        m_rune_highest_id.Sort(CompareItemID);
        return m_rune_highest_id;
    }
    /// <summary>
    /// An id not found in the hole list counts as unequipped. Quality and star sort descending; ids
    /// sort ascending as parsed integers, so ids "95" and "120" of equal rank put 95 first, unlike
    /// a string comparison.
    /// </summary>
    public int CompareItemID(string a_propId, string b_propId)
    {

        bool a_isEquip = IsEquip(a_propId) == -1 ? false : true;
        bool b_isEquip = IsEquip(b_propId) == -1 ? false : true;
        if (a_isEquip != b_isEquip)
        {
            if (a_isEquip)
            {
                return -1;
            }
            return 1;
        }
        int a_quality = ItemQualityLoad.GetQualityIDByItemId(a_propId);
        int b_quality = ItemQualityLoad.GetQualityIDByItemId(b_propId);
        if (a_quality > b_quality)
        {
            return -1;
        }
        if (a_quality < b_quality)
        {
            return 1;
        }
        int a_star = RuneStar(a_propId);
        int b_star = RuneStar(b_propId);
        if (a_star > b_star)
        {
            return -1;
        }
        if (a_star < b_star)
        {
            return 1;
        }
        if (int.Parse(a_propId) > int.Parse(b_propId))
        {
            return 1;
        }
        if (int.Parse(a_propId) < int.Parse(b_propId))
        {
            return -1;
        }
        return 0;
    }
    /// <summary>
    /// 返回当前符文的星级
    /// </summary>
    /// <param name="propid"></param>
    /// <returns></returns>
    public int RuneStar(string propid)
    {
        // Null, "0" and ids missing from the star map all give star 0.
        int curStar = 0;
        if (propid == "0" || propid == null)
        {
            return curStar;
        }
        RuneIdAndSart runestar = null;
        if (m_id_star_dic.TryGetValue(propid, out runestar))
        {
            curStar = runestar.m_star;
        }
        return curStar;
    }
    /// <summary>
    /// 查看该符文是否已经被装备，是的话返回位置，没有被装备返回 -1；
    /// </summary>
    /// <param name="itemID"></param>
    /// <returns></returns>
    public int IsEquip(string itemID)
    {
        // Positions are 1-based. The "0" check keeps an empty-hole marker from matching itemID
        // "0".
        for (int i = 0; i < m_rune_hole_id.Count; i++)
        {
            string rune_Entity_ID = m_rune_hole_id[i];
            if (itemID == rune_Entity_ID && rune_Entity_ID != "0")
            {
                return i + 1;
            }
        }
        return -1;
    }
    /// <summary>
    /// 没被装备的符文列表
    /// </summary>
    /// <returns></returns>
    public List<string> WeiEquip()
    {
        // Builds a new list on each call and keeps the bag order.
        List<string> m_list = new List<string>();
        for (int i = 0; i < m_rune_item_id.Count; i++)
        {
            string rune_Entity_ID = m_rune_item_id[i];
            int index = IsEquip(rune_Entity_ID);
            if (index == -1)
            {
                m_list.Add(rune_Entity_ID);
            }
        }
        return m_list;
    }

    /// <summary>
    /// 同步解锁的符文位置
    /// </summary>
    /// <param name="pos"></param>
    public void AddHoleToList(int pos)
    {
        // Appends at most one "0" per call, and only when the list is shorter than pos. Calling
        // with pos 3 on a two-hole list adds the third hole; calling again does nothing.
        if (m_rune_hole_id.Count < pos)
        {
            m_rune_hole_id.Add("0");
        }
    }

    /// <summary>
    /// 符文升星成功；
    /// </summary>
    /// <param name="prpId"></param>
    /// <param name="star"></param>
    public void UpdateLevel(string prpId, int star)
    {
        // Updates every entry whose rune id matches, then recomputes attributes with hints shown.
        // An id not in the map changes no star but still triggers the recompute.
        foreach (var item in m_id_star_dic)
        {
            if (item.Value.m_runeid == prpId)
            {
                item.Value.m_star = star;
            }
        }
        UpdateTotalAttribute(true);
    }

    /// <summary>
    /// True when fewer holes are filled than exist, that is, at least one hole holds "0".
    /// </summary>
    public bool HaveHold()
    {
        int holdCount = GetHoldNum();
        if (holdCount < m_rune_hole_id.Count)
        {
            return true;
        }
        return false;

    }

    private int GetHoldNum()
    {
        int holdCount = 0;
        for (int i = 0; i < m_rune_hole_id.Count; i++)
        {
            if (m_rune_hole_id[i] != "0")
            {
                holdCount++;
            }
        }
        return holdCount;
    }

    /// <summary>
    /// Returns the 1-based position of the first empty hole, or -1 when every hole is filled or
    /// there are no holes.
    /// </summary>
    public int GetEmptyHole()
    {
        for (int i = 0; i < m_rune_hole_id.Count; i++)
        {
            if (m_rune_hole_id[i] == "0")
            {
                return i + 1;
            }
        }
        return -1;
    }
    public void SaveResolve(JSONObject json)
    {
        // Rewards replace the previous set and are keyed 1, 2, ... in array order for
        // RetrueRelsolve and RetrueRelsolveNum.
        m_id_resolve_dic.Clear();
        JSONArray arr = json.getJSONArray("reward");
        JSONArray dismiss = json.getJSONArray("dismissRuneIds");
        for (int i = 0; i < arr.Count(); i++)
        {
            RuneResolve res = new RuneResolve();
            string id = arr.getJSONObject(i).getString("id");
            int num = arr.getJSONObject(i).getInt("nums");
            res.m_id = id;
            res.m_num = num;
            m_id_resolve_dic.Add(i + 1, res);
        }
        for (int i = 0; i < dismiss.Count(); i++)
        {
            // Each dismissed id leaves the bag list and the star map; List.Remove drops only its
            // first occurrence.
            string p_id = dismiss.getString(i);
            if (m_rune_item_id.Contains(p_id))
            {
                m_rune_item_id.Remove(p_id);
            }
            if (m_id_star_dic.ContainsKey(p_id))
            {
                m_id_star_dic.Remove(p_id);
            }
        }
    }
    public void AddRuneBag(string p_id)
    {
        // A new rune gets star 1. When the id already has a star entry, the id still joins the
        // bag, but its star and the quality-13 list stay unchanged.
        if (p_id != null&&m_rune_item_id!=null)
        {
            m_rune_item_id.Add(p_id);
            RuneIdAndSart only = new RuneIdAndSart();
            only.m_runeid = p_id;
            only.m_star = 1;
            if (!m_id_star_dic.ContainsKey(only.m_runeid))
            {
                m_id_star_dic.Add(only.m_runeid, only);
                if (ItemQualityLoad.GetQualityIDByItemId(only.m_runeid) == 13)
                {
                    m_rune_highest_id_have.Add(only.m_runeid);
                }
            }
        }
        
    }
    /// <summary>
    /// Reads the reward id stored at 1-based index i; an unknown index returns an empty string.
    /// </summary>
    public string RetrueRelsolve(int i)
    {
        string p_id = string.Empty;
        RuneResolve res = new RuneResolve();
        if (m_id_resolve_dic.TryGetValue(i, out res))
        {
            return res.m_id;
        }
        return p_id;
    }
    /// <summary>
    /// Reads the reward count stored at 1-based index i; an unknown index returns 0.
    /// </summary>
    public int RetrueRelsolveNum(int i)
    {
        int num = 0;
        RuneResolve res = new RuneResolve();
        if (m_id_resolve_dic.TryGetValue(i, out res))
        {
            return res.m_num;
        }
        return num;
    }

    /// <summary>
    /// Sums m_add_fight from the effect row matching each filled hole's rune id and current star;
    /// empty holes add nothing.
    /// </summary>
    public float GetRuneBattleBonusRate()
    {
        float fight = 0.0f;
        for (int i = 0; i < m_rune_hole_id.Count; i++)
        {
            if (m_rune_hole_id[i] != "0")
            {
                int star = RuneStar(m_rune_hole_id[i]);
                RuneStateInfo info = RuneStateInfo.runeInfo(m_rune_hole_id[i], star);
                fight += info.m_add_fight;
            }
        }
        return fight;
    }
    /// <summary>
    /// True when any filled hole holds a rune whose effect row shares this rune's m_same_id. That
    /// includes this same rune if it is equipped.
    /// </summary>
    public bool IsSameName(string p_id)
    {
        int star = RuneStar(p_id);
        RuneStateInfo info = RuneStateInfo.runeInfo(p_id, star);
        int sameId = info.m_same_id;
        for (int i = 0; i < m_rune_hole_id.Count; i++)
        {
            if (m_rune_hole_id[i] != "0")
            {
                int c_star = RuneStar(m_rune_hole_id[i]);
                RuneStateInfo inf = RuneStateInfo.runeInfo(m_rune_hole_id[i], c_star);
                if (sameId == inf.m_same_id)
                {
                    return true;
                }
            }

        }
        return false;
    }
    /// <summary>
    /// The hint is on in two cases. One is an empty hole while some unequipped rune shares no
    /// m_same_id with the equipped ones. The other is a hole rune below star 5 whose cost items are
    /// all held.
    /// </summary>
    public bool GetRuneHintSign()
    {
        
        // The unequipped list is built once before the loop and reused for every empty hole.
        List<string> list = WeiEquip();
        for (int i = 0; i < m_rune_hole_id.Count; i++)
        {
            string id = m_rune_hole_id[i];
            if (id == "0")
            {
                if (list.Count > 0)
                {
                    for (int u = 0; u < list.Count; u++)
                    {
                        if (!IsSameName(list[u]))
                        {
                            return true;
                        }
                    }
                }
            }
            if (id != "0 ")
            {
                if (RuneStar(id) < 5)
                {
                    if (RuneBoolUp.CheckInfoItemEnough(id))
                    {
                        return true;
                    }
                }
                
            }

        }
        return false;
    }
    #endregion
}
