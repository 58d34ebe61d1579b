/// <summary>
/// Role中volatile的数据都在这里
/// </summary>
using System;
using System.Collections.Generic;

public class RoleData
{
    public const int maxSlotIndex = 6;
    public BaseRole role;
    public FashionData fashionData;
    public RolePrototype m_rolePrototype;
    public EquipRoleAgent equipAgent;
    public RoleAttributeAgent m_attriAgent;
    public SummonerData summonerData;
    public SkillLevelAgent skillLevelAgent;
    public StageRoleAgent stageAgent;
    public bool m_isLock = true;    //是否可以加载 off掉的英雄不能加载

    /// <summary>
    /// Builds the fashion, equipment, attribute and skill-level agents, each bound to this
    /// instance; m_rolePrototype and stageAgent stay null until SetRoleId runs.
    /// </summary>
    public RoleData(SummonerData summonerData)
    {
        this.summonerData = summonerData;
        fashionData = new FashionData(this);
        equipAgent = new EquipRoleAgent(this);
        m_attriAgent = new RoleAttributeAgent(this);
        skillLevelAgent = new SkillLevelAgent(this);
    }

    /// <summary>
    /// Field 0 is the role id, 1 the skill levels, 2 the fashion data, and 3 the equipment list
    /// split on '|'. Optional fields 4 and 5 go to the stage agent and default to empty strings.
    /// Fewer than four fields throws IndexOutOfRangeException. SetRoleId must come first because it
    /// creates stageAgent.
    /// </summary>
    public static RoleData ParseRoleData(SummonerData summonerData, string[] tempData)
    {
        RoleData correctData = new RoleData(summonerData);
        correctData.SetRoleId(tempData[0]);
        correctData.skillLevelAgent.skilldata.InitSkillLevelByStr(tempData[1]);
        correctData.fashionData.Init(tempData[2]);
        correctData.equipAgent.Init(tempData[3].Split('|'));
        correctData.stageAgent.Init(tempData.Length > 4 ? tempData[4] : string.Empty, tempData.Length > 5 ? tempData[5] : string.Empty);
        return correctData;
    }
    /// <summary>
    /// Creates a fresh StageRoleAgent each time, so calling it again discards stage state that was
    /// already loaded.
    /// </summary>
    public void SetRoleId(string roleid)
    {
        m_rolePrototype = RolePrototype.Get(roleid);
        stageAgent = new StageRoleAgent(this);
    }

    /// <summary>
    /// Throws NullReferenceException while m_rolePrototype is still null, before SetRoleId has run.
    /// </summary>
    public string roleid
    {
        get { return m_rolePrototype.id; }
    }

    public List<string> GetSoulChaineBuffs()
    {
        return summonerData.soulChain.getBuffInSoulChain(roleid);
    }

    /// <summary>
    /// Uses the current fashion model only when the role owns a fashion and that string is
    /// non-empty; otherwise falls back to the prototype's default model.
    /// </summary>
    public string GetCurFashion()
    {
        if (fashionData.IsHaveFashion)
        {
            string fashion = fashionData.GetCurFashionMod();
            if (!string.IsNullOrEmpty(fashion))
            {
                return fashion;
            }
        }
        return m_rolePrototype.modId;
    }
    public bool IsSlotsEquipStrong()
    {
        return equipAgent.m_strengthAgentNew.IsSlotsEquipStrong();
    }

    public bool IsSlotsEquipForward()
    {
        return equipAgent.m_forwardAgentNew.IsSlotsEquipForward();
    }

    public bool IsSlotsEquipAwaken()
    {
        return equipAgent.m_AwakenAgentNew.IsSlotsEquipAwaken();
    }

    /// <summary>
    /// True when at least one equipped item is below the summoner's level and each such item's
    /// upgrade price (entry 0) is within money entry 0. Any unaffordable one gives false. Prices
    /// are checked one at a time, not summed: with 100 money and two items costing 80 each, the
    /// result is true.
    /// </summary>
    public bool IsSlotsEquipUpgrade()
    {
        bool b = false;
        Dictionary<int, Equip> equips = equipAgent.GetSlotEquips();
        foreach (var item in equips)
        {
            if (item.Value.level < GameData.instance.summoner.level)
            {
                int price = ItemUpgradeLoad.GetPriceByLevel(item.Value.level).GetById(0);
                int money = GameData.instance.summoner.money.GetById(0);
                if (money < price)
                {
                    b = false;
                    break;
                }
                b = true;
            }
        }
        return b;
    }

    /// <summary>
    /// Scratch list shared by all RoleData instances; both compose checks clear it on entry, so its
    /// contents only last within one call.
    /// </summary>
    private static List<ItemEvolve> s_evolveList;

    public bool IsSlotsEquipCompose()
    {
        bool b = false;
        if (s_evolveList == null) s_evolveList = new List<ItemEvolve>();
        else s_evolveList.Clear();
        Dictionary<int, Equip> equips = equipAgent.GetSlotEquips();
        foreach (var item in equips)
        {
            // Only equipment above quality 2 is checked as evolve material.
            if (item.Value.prototype.quality > 2)
            {
                ItemEvolveLoad.GetCanEvolveItemByMaterials(item.Value.itemid, s_evolveList);
                if (s_evolveList.Count != 0)
                {
                    int index = IsCanCompose(s_evolveList);
                    // Emptied so the next item's recipes are checked without this item's.
                    s_evolveList.Clear();
                    if (index != -1)
                    {
                        b = true;
                        break;
                    }
                }
            }
        }
        return b;
    }

    /// <summary>
    /// Runs the compose check over slots in ascending slot number and returns the target item id of
    /// the first recipe that can be paid for, or null.
    /// </summary>
    public string GetFirstSlotsEquipCompose()
    {
        if (s_evolveList == null) s_evolveList = new List<ItemEvolve>();
        else s_evolveList.Clear();
        Dictionary<int, Equip> equips = equipAgent.GetSlotEquips();
        List<int> temp = new List<int>();
        foreach (var item in equips.Keys)
        {
            temp.Add(item);
        }
        // Ascending order makes the lowest slot win: if slots 4 and 2 can both compose, slot 2's
        // target is returned.
        temp.Sort((a, b) => a - b);
        foreach (var item in temp)
        {   
            Equip equip = equips[item];
            if (equip.prototype.quality > 2)
            {
                ItemEvolveLoad.GetCanEvolveItemByMaterials(equip.itemid, s_evolveList);
                if (s_evolveList.Count != 0)
                {
                    int index = IsCanCompose(s_evolveList);
                    if (index != -1)
                    {
                        return s_evolveList[index].targetItemId;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True at the first empty slot from 1 to 6 for which the summoner owns an equipment with no
    /// roleData that RoleEquipRecommend accepts for this role.
    /// </summary>
    public bool IsSlotsEquipPutOn()
    {
        Dictionary<int, Equip> equips = equipAgent.GetSlotEquips();
        for (int i = 1; i <= 6; i++)
        {
            if (!equips.ContainsKey(i))
            {
                List<Equip> list = GameData.instance.summoner.equip.GetEquips(i);
                if (list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        if (item.roleData == null)
                        {
                            if (RoleEquipRecommend.isRecommend(item.itemid, this))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Suggests a swap when an owned equipment with no roleData, whose type is recommended for this
    /// hero, fits an occupied slot. It does so when that slot holds a non-recommended type or a
    /// lower-quality item. Empty slots are left to IsSlotsEquipPutOn.
    /// </summary>
    public bool IsSlotsEquipChange()
    {
        List<int> heroRecommend = new List<int>(MainThread.instance.roleManager.GetHeroPrototype(m_rolePrototype.id).recommendEquipId);
        Dictionary<int, Equip> equips = equipAgent.GetSlotEquips();
        Equip slotsEquip;
        foreach (var grilEquip in GameData.instance.summoner.equip.GetEquips().Values)
        {
            // Slot ids are looked up from the item type on first use and stored on the equipment.
            if (grilEquip.slots == null)
            {
                grilEquip.slots = ItemSlotLoad.GetSlotIdByItemType(grilEquip.prototype.type);
            }

            foreach (var slot in grilEquip.slots)
            {
                if (grilEquip.roleData != null) continue;//grilEquip 已佩带

                if (heroRecommend.IndexOf(grilEquip.prototype.type) == -1) continue;//非推荐装备
                
                if (equips.TryGetValue(slot, out slotsEquip))
                {
                    if (heroRecommend.IndexOf(slotsEquip.prototype.type) == -1)//是否非推荐装备的换 
                    {
                        return true;
                    }
                    else if (grilEquip.prototype.quality > slotsEquip.prototype.quality)//推荐装备的同类型是否品阶高的换
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the index of the first recipe whose materials are all owned in the required amounts,
    /// or -1. Equipment counts by matching pieces, the gold item id by money entry 0, and anything
    /// else by bag count. A recipe with no materials passes.
    /// </summary>
    private int IsCanCompose(List<ItemEvolve> evolveList)
    {
        int result = -1;
        int index = 0;
        foreach (var item in evolveList)
        {
            bool b = true;
            foreach (var grilItem in item.materials)
            {
                int ownedCount = 0;
                if (ItemPrototypeLoad.GetItemPrototype(grilItem.Key).IsEquipType())
                {
                    List<Equip> list = GameData.instance.summoner.equip.GetEquipCountByItemId(grilItem.Key);
                    ownedCount = list.Count;
                }
                else if (grilItem.Key == Money.GoldItemId)
                {
                    ownedCount = GameData.instance.summoner.money.GetById(0);
                }
                else
                {
                    ownedCount = GameData.instance.summoner.bag.GetItemByID(grilItem.Key);
                }
                if (ownedCount < grilItem.Value)
                {
                    b = false;
                    break;
                }
            }
            if (b)
            {
                result = index;
                break;
            }
            index++;
        }
        return result;
    }

    /// <summary>
    /// True when the item's type is in this hero's recommended equipment types.
    /// </summary>
    private bool isCanRecommend(string itemId)
    {
        int type = ItemPrototypeLoad.GetTypeByItemId(itemId);
        int[] recommends = MainThread.instance.roleManager.GetHeroPrototype(m_rolePrototype.id).recommendEquipId;
        for (int i = 0; i < recommends.Length; i++)
        {
            if (type == recommends[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks only skill indices 0 to 2, and only while the skill module is open.
    /// </summary>
    public bool CanSkillUpgrade()
    {
        if (SystemManager.CheckModuleOpened(SystemManager.SystemEnum.skill))
        {
            for (int i = 0; i < 3; i++)
            {
                if (skillLevelAgent.CanUpgrade(i))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Checks skill upgrades first, then forge hints on equipped slots while the forge module is
    /// open, then the fashion sign; the first true wins.
    /// </summary>
    public bool CanStrong()
    {
        if (CanSkillUpgrade()) return true;

        if (SystemManager.CheckModuleOpened(SystemManager.SystemEnum.forge))
        {
            foreach (var item in equipAgent.GetSlotEquips())
            {
                int slotid = item.Key;
                if(equipAgent.m_forgeAgent.GetHintState(slotid))
                {
                    return true;
                }
            }
        }
        //时装
        if (fashionData.GetFashionSign())
        {
            return true;
        }
        
        return false;
    }
}
