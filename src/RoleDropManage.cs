/*
 * Holds per-level drop state in one replaceable instance. NetParseDeadDropItems fills the boss,
 * minion, extra and spring pools from a server message. Role deaths draw random entries from those
 * pools, removing each one drawn, and spawn pooled drop objects scattered around the death
 * position. Picked items add up into per-id counts, which NetSendPickUpItems writes into the
 * result message. Life and anger drops are rolled separately, from the role prototype and the
 * level's own drop list, and do not use the pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleDropManage
{
    /// <summary>
    /// Wraps one weight entry; a server count of n produces n separate instances.
    /// </summary>
    public class DropItemInfo
    {
        public ItemDropWeight dropWeight;
        public DropItemInfo(ItemDropWeight p)
        {
            dropWeight = p;
        }
    }
    /// <summary>
    /// Pool of drops still available to fall; entries are removed as they drop.
    /// </summary>
    public class DropItemRule
    {
        public List<DropItemInfo> needDrops;
        public DropItemRule()
        {
            needDrops = new List<DropItemInfo>();
        }
    }

    /// <summary>
    /// Every static method works on this one instance, and Clear swaps it for a fresh one.
    /// </summary>
    static RoleDropManage instance = new RoleDropManage();
    
    public static bool IsActiveActivityDrop=true;
    /// <summary>
    /// Set by the first successful NetSendPickUpItems call so that a second send is refused.
    /// </summary>
    bool m_isSend;

    DropItemRule m_npcItems = new DropItemRule();
    DropItemRule m_bossItems = new DropItemRule();
    DropItemRule m_extraItems = new DropItemRule();
    DropItemRule m_springItems = new DropItemRule();
    /// <summary>
    /// Item id mapped to total picked count; emptied by NetParseDeadDropItems.
    /// </summary>
    Dictionary<string, int> m_pickUps = new Dictionary<string, int>();
    
    public static void RoleDeadDrop(BaseRole role,Vector3 pos)
    {
        var prototype=role.prototype;
        var room = MainThread.instance.roomManager.GetCurrentRoom();
        if (prototype == null || room==null) return;
        // Nothing drops when there is no prototype, no current room, or the level type is YinDao.
        // For prototype id "10030", the drop point moves to the center of the room's "bossdroppos"
        // area if that area exists.
        if (room.mMapLevelInfo.levelType == MapLevelInfo.LevelType.YinDao) return;
        if (role.prototype.id == "10030")
        {
            SceneLogic.RoomArea area = room.mSceneLogic.GetArea("bossdroppos");
            if (area != null)
            {
                pos = area.Center;
            }
        }
        // The life/anger roll and the item drops are independent, so a single death can produce
        // both.
        DropLifeAnger(room,prototype, pos);
        CreateDropList(GetDeadDropItemList(prototype), pos);
    }
    /// <summary>
    /// Drops an entry of the group only if a matching entry is still in the extra pool, and
    /// consumes that entry. Entries with no match are logged and skipped.
    /// </summary>
    public static void DropExtraItemByWeightId(string dropWeightId,Vector3 pos)
    {
        List<ItemDropWeight> ws=MainThread.instance.itemManager.GetDropWeightListByGroupid(dropWeightId);
        List<RoleDropPrototype> datalist = new List<RoleDropPrototype>();
        foreach(ItemDropWeight p in ws)
        {

            if (ImplDropExtraItem(p.id))
            {
                RoleDropPrototype d = ImplCreateDropItem(p);
                datalist.Add(d);
            }
            else
            {
                Debug.LogError("附加掉落不对 dropWeightId="+p.id);
            }
        }

        CreateDropList(datalist, pos);
    }
    /// <summary>
    /// Drops every entry of the group without checking or consuming the extra pool.
    /// </summary>
    public static void TestDropItemByWeightId(string dropWeightId, Vector3 pos)
    {
        List<ItemDropWeight> ws = MainThread.instance.itemManager.GetDropWeightListByGroupid(dropWeightId);
        List<RoleDropPrototype> datalist = new List<RoleDropPrototype>();
        foreach (ItemDropWeight p in ws)
        {
            RoleDropPrototype d = ImplCreateDropItem(p);
            datalist.Add(d);
            
        }

        CreateDropList(datalist, pos);
    }
    static void CreateDropObject(RoleDropPrototype drop, Vector3 pos, Vector3 toPos)
    {
        // A position that fails the spawn check is only logged; the object is still created there.
        if (!PathInit.IsPosCanBorn(pos.x,pos.z))
        {
            Debuger.LogError("场景=" + Application.loadedLevelName + " 关卡=" + LevelLogicManage.instance.GetMapLevelInfo().levelId + " 道具创建位置出错:" + pos.x + " " + pos.z);
        }
        if (drop.type == RoleDropPrototype.DropType.Life || drop.type == RoleDropPrototype.DropType.Anger || drop.type == RoleDropPrototype.DropType.Item )       
        {
            // Only life, anger and item types are loaded. The drop and its target position reach
            // the load callback packed in an object array.
            ObjectPool.LoadPrefab(drop.fxName, OnCreateDropObject, new object[] { drop, toPos }, pos, Quaternion.identity, true);
        }
    }
    static void OnCreateDropObject(GameObject obj, object p)
    {
        object[] objlist = p as object[];
        RoleDropPrototype drop = objlist[0] as RoleDropPrototype;
        var player = MainThread.instance.roleManager.battlePlayer;
        // Nothing is attached if the battle player is gone or the load produced no object.
        if (player != null && obj != null)
        {
            RoleDropBase.RoleDropBaseCreate(obj, drop, (Vector3)objlist[1]);
        }
    }
    
    public static void Clear()
    {
        instance = new RoleDropManage();
    }

    public static Dictionary<string, int> GetPickUpItems()
    {
        return instance.m_pickUps;
    }

    /// <summary>
    /// Test helper. It takes the prototype of the last listed role whose drop list is not empty,
    /// then spawns the entry at index (or the first entry when index is out of range) at the battle
    /// player's position.
    /// </summary>
    public static void TestDropLifeAnger(int index)
    {
        RolePrototype prototype=null;
        List<BaseRole> roleList=MainThread.instance.roleManager.GetRoles();
        foreach (var role in roleList)
        {
            if (role.prototype.m_dropList.Count > 0)
            {
                prototype = role.prototype;
            }
        }

        if (prototype == null)
        {
            Debuger.LogError("TestDropLifeAnger 没有找到合适的掉落怪原型");
            return;
        }

        RolePrototype.DropLifeAnger tl = prototype.m_dropList[0];
        if (index >= 0 && index < prototype.m_dropList.Count)
        {
            tl = prototype.m_dropList[index];
        }
        else
        {
            tl = prototype.m_dropList[0];
            Debuger.LogWarning("TestDropLifeAnger越界，已改用第一个掉落数据，没有掉落信息的下标：" + index);
        }
        
        BaseRole target = MainThread.instance.roleManager.battlePlayer;
        CreateDropObject(tl.info, target.transform.position, target.transform.position);
    }

    static void DropLifeAnger(Room room, RolePrototype prototype, Vector3 pos)
    {
        if (prototype.m_dropList.Count == 0) return;
        // First roll: an entry is picked by cumulative percent. With percents 30 and 20, rolls
        // 0–29 pick the first entry, 30–49 the second, and 50–99 pick nothing.
        int rpos = Random.Range(0, 100);
        float cpos = 0;
        RolePrototype.DropLifeAnger tl = null;
        for (int i = 0; i < prototype.m_dropList.Count; i++)
        {
            cpos += prototype.m_dropList[i].percent;
            if (rpos < cpos)
            {
                tl = prototype.m_dropList[i];
                break;
            }
        }
        if (tl == null) return;
        bool isCan = false;
        // Second roll: the chosen entry drops only if the level's drop list has the same id and a
        // new roll is below that entry's percent. An id missing from the level list never drops.
        for (int i = 0; i < room.mMapLevelInfo.m_dropList.Count; i++)
        {
            RolePrototype.DropLifeAnger dp = room.mMapLevelInfo.m_dropList[i];
            if (dp.info.id == tl.info.id)
            {
                if (Random.Range(0, 100) < dp.percent)
                {
                    isCan = true;
                }
                break;
            }
        }
        if (!isCan) return;
        CreateDropObject(tl.info, pos, pos);
    }
    //-------------------------------
    public bool HasSringDrips()
    {
        if (m_springItems.needDrops.Count > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Each call replaces all four pools (a missing array leaves its pool empty) and resets the
    /// picked counts, so it must come before the level's deaths.
    /// </summary>
    public static void NetParseDeadDropItems(JSONObject json)
    {
        ImplParseDropItems(json, "bsDrops", instance.m_bossItems);
        ImplParseDropItems(json, "msDrops", instance.m_npcItems);
        ImplParseDropItems(json, "extraDrops", instance.m_extraItems);
        ImplParseDropItems(json, "springDrops", instance.m_springItems);
        instance.m_pickUps.Clear();
    }
    /// <summary>
    /// Bosses draw from the boss pool and other roles from the minion pool. One prototype id in
    /// level "play_team_2" draws from the extra pool instead. count is the number of attempts, and
    /// percent is the chance of each attempt against a roll of 0–99.
    /// </summary>
    static List<RoleDropPrototype> GetDeadDropItemList(RolePrototype prototype)
    {
        List<RoleDropPrototype> list = null;

        int count = 0;
        int percent = 0;
        int deathType = 0;
        if (prototype.IsBossType())
        {
            deathType = 0;
        }
        else
        {
            deathType = 1;
        }

        if (LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.levelId == "play_team_2" && prototype.id == "shuijing_di_zudui_Drop")
        {
            deathType = 2;
        }
        DropItemRule rule = null;
        switch (deathType)
        {
            case 0: rule = instance.m_bossItems; break;
            case 1: rule = instance.m_npcItems; break;
            case 2: rule = instance.m_extraItems; break;
        }
        if (rule != null)
        {
            // SuoYaoTa levels take attempts and rate from the level drop info. The rate is a
            // fraction scaled to a percent, so 0.35 becomes 35. The extra pool gets one certain
            // attempt.
            if (LevelLogicManage.instance.IsSuoYaoTa() && NGUIManager.instance.suoYaoTaAgent.m_levelDropInfo != null)
            {
                switch (deathType)
                {
                    case 0:
                        count = NGUIManager.instance.suoYaoTaAgent.m_levelDropInfo.m_bossDropCnt;
                        percent = (int)(NGUIManager.instance.suoYaoTaAgent.m_levelDropInfo.m_bossDropRate * 100);
                        break;
                    case 1:
                        count = NGUIManager.instance.suoYaoTaAgent.m_levelDropInfo.m_msDropCnt;
                        percent = (int)(NGUIManager.instance.suoYaoTaAgent.m_levelDropInfo.m_msDropRate * 100);
                        break;
                    default:
                        count = 1;
                        percent = 100;
                        break;
                }
            }
            else
            {
                // Other levels read attempts and rate from the map level info, falling back to one
                // certain attempt when it is absent.
                MapLevelInfo info = LevelLogicManage.instance.GetMapLevelInfo();
                if (info != null)
                {
                    switch (deathType)
                    {
                        case 0:
                            count = info.bossDropRateCnt;
                            percent = info.bossDropRatePercent;
                            break;
                        case 1:
                            count = info.npcDropRateCnt;
                            percent = info.npcDropRatePercent;
                            break;
                        case 2:
                            count = info.extraDropRateCnt;
                            percent = info.extraDropRatePercent;
                            break;
                        default:
                            count = 1;
                            percent = 100;
                            break;
                    }
                }
                else
                {
                    count = 1;
                    percent = 100;
                }
            }
            // Each successful attempt takes a random remaining entry and removes it. With count 3
            // and two entries, at most two items drop. If the created item is null, the entry
            // stays in the pool. Boss drops are auto-picked because deathType is 0.
            for (int i = 0; i < count; i++)
            {
                if (rule.needDrops.Count <= 0)
                    break;
                if (UnityEngine.Random.Range(0, 100) < percent)
                {
                    int entry = UnityEngine.Random.Range(0, rule.needDrops.Count);
                    DropItemInfo info = rule.needDrops[entry];
                    RoleDropPrototype d = ImplCreateDropItem(info.dropWeight, deathType == 0);
                    if (d != null)
                    {
                        if (list == null)
                        {
                            list = new List<RoleDropPrototype>();
                        }
                        list.Add(d);
                        rule.needDrops.RemoveAt(entry);
                    }
                }
            }
        }
        int springCount = 0;
        float springPercent = 0;
        // Spring drops are added to the same list. Their rate is a 0–1 fraction compared with
        // Random.Range(0, 1.0f), and their attempts depend only on whether the role is a boss.
        if (instance.HasSringDrips())
        {
            int levelType = (int)LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.levelType;
            var info = SpringDropConfig.GetDropInfo(levelType);
            if(info != null)
            {
                if (prototype.IsBossType())
                {
                    springCount = info.m_bossDropCnt;
                    springPercent = info.m_bossDropRate;
                }
                else
                {
                    springCount = info.m_msDropCnt;
                    springPercent = info.m_msDropRate;
                }

                for (int i = 0; i < springCount; i++)
                {
                    if (instance.m_springItems.needDrops.Count <= 0)
                        break;
                    if (UnityEngine.Random.Range(0, 1.0f) < springPercent)
                    {
                        int entry = UnityEngine.Random.Range(0, instance.m_springItems.needDrops.Count);
                        DropItemInfo springInfo = instance.m_springItems.needDrops[entry];
                        RoleDropPrototype d = ImplCreateDropItem(springInfo.dropWeight, deathType == 0);
                        if (d != null)
                        {
                            if (list == null)
                            {
                                list = new List<RoleDropPrototype>();
                            }
                            list.Add(d);
                            instance.m_springItems.needDrops.RemoveAt(entry);
                        }
                    }
                }
            }
        }

        // Returns null when nothing dropped; CreateDropList accepts null.
        return list;
    }
    public static void PickUpItem(RoleDropPrototype data)
    {
        // hadPickUp makes this idempotent per drop object.
        if (data.hadPickUp) return;

        data.hadPickUp = true;

        // Only item drops with an item id are counted. Two picks of the same id with values 5 and
        // 3 total 8.
        if (data.type != RoleDropPrototype.DropType.Item || string.IsNullOrEmpty(data.itemid))
        {
            return;
        }
        var items = instance.m_pickUps;
        int count = data.value;
        string itemid = data.itemid;
        if (items.ContainsKey(itemid))
        {
            items[itemid] += count;
        }
        else
        {
            items.Add(itemid, count);
        }
    }
    

    /// <summary>
    /// Removes the first extra-pool entry with the given weight id, so one call consumes one copy.
    /// </summary>
    static bool ImplDropExtraItem(string weightid)
    {
        for (int i = 0; i < instance.m_extraItems.needDrops.Count; i++)
        {
            DropItemInfo info = instance.m_extraItems.needDrops[i];
            if(info.dropWeight.id == weightid)
            {
                instance.m_extraItems.needDrops.Remove(info);
                return true;
            }
        }
        return false;
    }

    #region net

    public static bool NetSendPickUpItems(JSONObject json)
    {
        // A second send is refused and logged, unless the room is the YinDao type.
        if (instance.m_isSend && !MainThread.instance.roomManager.isYinDaoType)
        {
            Debuger.LogError("关卡发送多次奖励 " + LevelLogicManage.instance.GetMapLevelInfo().levelId);
            return false;
        }
        // Nearby items are picked up before the counts are written, so they are included in the
        // drops.
        RoleDropItemCanSee.PickUpCloseItems();
        instance.m_isSend = true;

        UILevelAgent.lastPassTime = LevelLogicManage.instance.m_curlogic.GetTimePass();
        json.put("relive", MainThread.instance.roleManager.battlePlayer.m_battleTeam.battleLogic.GetDeadCount());
        json.put("barrierId", LevelLogicManage.instance.GetMapLevelInfo().levelId);
        LevelLogicBattle.AddBattleInfo(json);
        JSONArray jarray = new JSONArray();
        json.put("drops", jarray);
        foreach (var pairs in instance.m_pickUps)
        {
            JSONObject obj = new JSONObject();
            obj.put("id", pairs.Key);
            obj.put("nums", pairs.Value);
            jarray.put(obj);
        }
        json.put("type", 1);
        json.put("sn", 1);
        return true;
    }

    #endregion
    
    
    #region manager

    /// <summary>
    /// Returns null when the item prototype or the drop effect prototype is unknown. The effect
    /// defaults to "gold" for type 11 items and to "item" plus quality for others; a non-empty
    /// dropEffectid on the weight entry overrides it.
    /// </summary>
    static RoleDropPrototype ImplCreateDropItem(ItemDropWeight p, bool aotuPickUp = false)
    {
        string itemid = p.itemid;
        int count = p.count;
        var item = ItemPrototypeLoad.GetItemPrototype(itemid);
        string dropEffectid;
        if (item != null)
        {
            if (item.type == 11)
            {
                // The count is scaled by a random factor between RoleDropGoldFix and 1, for
                // example 10 * 0.45 truncates to 4. If the result is zero or less, the original
                // count is kept.
                int newcount = (int)(Random.Range(ConfigBattleLocal.instance.RoleDropGoldFix, 1) * count);
                if (newcount <= 0)
                {
                    newcount = count;
                }
                count =  newcount;
                dropEffectid = "gold";
            }
            else
            {
                dropEffectid = "item" + item.quality;
            }

            if (!string.IsNullOrEmpty(p.dropEffectid))
            {
                dropEffectid =p.dropEffectid;
            }
            var prototype = RoleDropPrototype.Get(dropEffectid);
            if (prototype == null) return null;

            var data = prototype.CopyItem(item, itemid, count);
            data.hadPickUp = false;
            // Auto-picked drops are counted now, and hadPickUp stops a later pickup from counting
            // them again.
            if (aotuPickUp)
            {
                PickUpItem(data);
            }
            return data;
        }
        return null;
    }

    /// <summary>
    /// Each drop spawns at pos and flies to a target offset on x and z. Each offset has a size
    /// between 100×min and 100×max force and a random sign. For example, forces 0.01 and 0.02 give
    /// offsets of 1 to 2 units either way.
    /// </summary>
    static void CreateDropList(List<RoleDropPrototype> list, Vector3 pos)
    {
        if (list != null)
        {
            float min = 100 * ConfigBattleLocal.instance.RoleDropMinForce;
            float max = 100 * ConfigBattleLocal.instance.RoleDropMaxForce;
            for (int i = 0; i < list.Count; i++)
            {
                Vector3 toPos = pos;
                float offsetX = Random.Range(min, max);
                float offsetZ = Random.Range(min, max);
                if (Random.Range(0, 100) < 50)
                {
                    offsetZ = -offsetZ;
                }
                if (Random.Range(0, 100) < 50)
                {
                    offsetX = -offsetX;
                }
                toPos.x += offsetX;
                toPos.z += offsetZ;
                CreateDropObject(list[i], pos, toPos);
            }
        }
    }

    static void ImplParseDropItems(JSONObject json,string title,DropItemRule rule)
    {
        JSONArray jarray = json.getJSONArray(title);
        // The pool is cleared before the null check, so a missing array leaves it empty.
        rule.needDrops.Clear();
        if (jarray == null) return;
        for (int i = 0; i < jarray.length(); i++)
        {
            JSONObject data = jarray.getJSONObject(i);
            string itemid = data.getString("rid");
            int count = data.getInt("nums");
            ItemDropWeight w = MainThread.instance.itemManager.GetDropWeightByid(itemid);
            if (w != null)
            {
                // nums copies of the weight entry are added, so nums 3 gives three separate drops.
                // Unknown ids are logged and skipped.
                for (int j = 0; j < count; j++)
                {
                    DropItemInfo info = new DropItemInfo(w);
                    rule.needDrops.Add(info);
                }
            }
            else
            {
                Debuger.LogError("没找到掉落数据，id=" + itemid);
            }
        }
    }
    #endregion
}
