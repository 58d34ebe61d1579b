/*
 * Holds the summoner's equipment from server data in two collections kept in step: a dictionary
 * keyed by equipId for lookups and a list in arrival order. Init clears both and adds each server
 * entry. AddEquip fills both, but only for known item prototypes and new ids. RemoveEquip drops
 * the equip from both and also from the slot equips of unlocked roles. The query methods filter
 * the dictionary and return new lists.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

// 召唤师拥有的装备
public class SummonerEquip
{
    private Dictionary<int, Equip> m_equips = new Dictionary<int, Equip>();
    private List<Equip> m_equipList = new List<Equip>();
    public SummonerEquip() { }
    /// <summary>
    /// 获取所有手持装备，key为装备编号（roleequip表id）
    /// </summary>
    public Dictionary<int, Equip> GetEquips()
    {
        return m_equips;
    }

    public bool IsEquipMax()
    {
        // Counts owned equipment against the configured cap, and reaching the cap counts as full.
        return GetEquips().Count >= UIEquipAwakenConfigValueLoad.configValue.summonerEquipNumMax;
    }

    /// <summary>
    /// 装备背包数组，装备为服务器信息
    /// </summary>
    public List<Equip> GetEquipList()
    {
        return m_equipList;
    }

    /// <summary>
    /// 获取背包中所有可以穿戴在指定栏位的装备
    /// </summary>
    public List<Equip> GetEquips(int slot)
    {
        List<Equip> equips = new List<Equip>();
        foreach (KeyValuePair<int, Equip> kv in m_equips)
        {
            if (kv.Value.IsFixSlot(slot))
            {
                equips.Add(kv.Value);
            }
        }
        return equips;
    }

    /// <summary>
    /// 获取所有类型为type的装备
    /// </summary>
    public List<Equip> GetEquipsByType(int type)
    {
        List<Equip> equips = new List<Equip>();
        foreach (KeyValuePair<int, Equip> kv in m_equips)
        {
            if (kv.Value.prototype.type == type)
            {
                equips.Add(kv.Value);
            }
        }
        return equips;
    }

    /// <summary>
    /// 获取所有品质为quality的装备
    /// </summary>
    public List<Equip> GetEquipsByQuality(int quality, bool isEquiped = true)
    {
        List<Equip> equips = new List<Equip>();
        foreach (KeyValuePair<int, Equip> kv in m_equips)
        {
            if (kv.Value.prototype.quality == quality)
            {
                // With isEquiped true, every equip of that quality is returned; with false, only
                // those whose roleData is null.
                if (kv.Value.roleData == null || isEquiped)
                {
                    equips.Add(kv.Value);
                }
            }
        }
        return equips;
    }

    public Equip GetEquip(int equipid)
    {
        Equip equip;
        if (m_equips.TryGetValue(equipid, out equip))
        {
            return equip;
        }
        return null;
    }

    /// <summary>
    /// 获取物品id为itemId的所有装备
    /// </summary>
    public List<Equip> GetEquipCountByItemId(string itemId)
    {
        List<Equip> equips = new List<Equip>();
        foreach (KeyValuePair<int, Equip> kv in m_equips)
        {
            // Returns the matching equips, not a count; the comparison goes through
            // ObscuredString.
            if (kv.Value.itemid == (ObscuredString)itemId)
            {
                equips.Add(kv.Value);
            }
        }
        return equips;
    }

    public void RemoveEquip(int equipId)
    {
        if (m_equips.ContainsKey(equipId))
        {
            Equip equip = m_equips[equipId];
            m_equipList.Remove(equip);
            m_equips.Remove(equipId);
            Dictionary<string, RoleData> roleDataList = GameData.instance.summoner.roleDataList;
            foreach (RoleData rData in roleDataList.Values)
            {
                // Locked roles are skipped, so their slot equips keep the removed equip.
                if (rData.m_isLock)
                {
                    continue;
                }
                // Only the first slot holding this equipId is cleared for each role.
                int index = -1;
                Dictionary<int, Equip> playerEquips = rData.equipAgent.GetSlotEquips();
                foreach (KeyValuePair<int, Equip> kv in playerEquips)
                {
                    if (kv.Value.equipid == equipId)
                    {
                        index = kv.Key;
                        break;
                    }
                }
                if (index != -1)
                {
                    playerEquips.Remove(index);
                }
            }
        }

    }

    public void Init(JSONArray elist)
    {
        m_equips.Clear();
        m_equipList.Clear();
        // A null list leaves both collections empty.
        if (elist == null)
        {
            return;
        }
        for (int j = 0; j < elist.length(); ++j)
        {
            AddEquip(elist.getJSONObject(j));
        }
    }

    /// <summary>
    /// 服务器装备数据
    /// </summary>
    /// <param name="p"></param>
    public void AddEquip(JSONObject p)
    {
        int equipId = p.getInt("equipId");
        string id = p.getString("id");
        // An entry whose item id has no prototype is logged and skipped.
        if (ItemPrototypeLoad.GetItemPrototype(id) == null)
        {
            Debuger.LogError("装备id查找失败! id" + equipId);
            return;
        }
        Equip equip = new Equip(equipId, id, p.getInt("level"), p.getInt("star"), p.getInt("forwardType"), p.getInt("forwardLevel"), p.getJSONObject("wakeCurr"), p.getJSONObject("wakeMap"));
        // On a duplicate equipId the first equip is kept and the new one is only logged.
        if (!m_equips.ContainsKey(equipId))
        {
            m_equips.Add(equipId, equip);
            m_equipList.Add(equip);
        }
        else
        {
            Debuger.LogError("装备id重复 id" + equipId);
        }

    }
}
