/*
 * Models one owned piece of equipment: its level, star, forward type and level, applied and
 * pending awaken entries, and a cached combined attribute. The constructor parses the awaken JSON,
 * resolves the item prototype and its buff prototypes, then fills the cache through the static
 * GetAttribute. Methods that change level, star, forward state or applied awaken entries recompute
 * that cache. When roleData has been set by EquipRoleAgent.PutOn, they also ask the role's equip
 * agent to refresh role attributes, and most of them update wings through WingsManage. Callers
 * read the cache only as a clone.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Equip
{
    /// <summary>
    /// ObscuredInt comes from the CodeStage anti-cheat library. The private setters mean level and
    /// star change only in the constructor, SetLevel and SetStar.
    /// </summary>
    public ObscuredInt level { get; private set; }
    public ObscuredInt star { get; private set; }
    public int equipid;
    public ObscuredString itemid;
    public ItemPrototype prototype;
    /// <summary>
    /// Set by EquipRoleAgent.PutOn and cleared by PutOff. While it is non-null, the setters below
    /// push attribute refreshes to that role.
    /// </summary>
    public RoleData roleData;

    // 与ApplicationDefine.EquipSlot保持一致
    // key即goodsindex,从1开始
    public List<int> slots;
    /// <summary>
    /// Holds the result of the static GetAttribute for the current state. It is rebuilt by each
    /// state-changing method and handed out only as a clone.
    /// </summary>
    private ComAttribute attribute = new ComAttribute();
    private List<BuffPrototype> buffprototypes = new List<BuffPrototype>();

    public int forwardType;     //锻造类型
    public int forwardLevel;    //锻造等级

    public EquipForwardConfig forwardData;
    /// <summary>
    /// Holds awaken entries that are already applied, keyed by each entry's own id field. Only
    /// these entries take part in capacity sums.
    /// </summary>
    public Dictionary<int, AwakenData> equipAwakenDataDic = new Dictionary<int, AwakenData>();
    /// <summary>
    /// Holds the pending awaken entry that is not yet applied, or null when there is none.
    /// SetEquipAwakenDataDic clears it once an entry is applied.
    /// </summary>
    public AwakenData newAwakenData;
    public Equip(int equipid, string itemid, int level, int star, int forwardType, int forwardLevel, JSONObject newAwakenJson, JSONObject equipAwakenJson)
    {
        this.equipid = equipid;
        this.itemid = itemid;
        this.level = level;
        this.star = star;
        this.forwardType = forwardType;
        this.forwardLevel = forwardLevel;

        // This config row is looked up again in SetForward, so it always matches the current
        // forwardType and forwardLevel.
        forwardData = UIEquipForwardConfigLoad.GetByForwardState(forwardType, forwardLevel);

        // A JSON object without an "id" key means there is no pending awaken entry.
        if (newAwakenJson.has("id"))
        {
            newAwakenData = new AwakenData(newAwakenJson.getInt("id"), newAwakenJson.getInt("type"),
                newAwakenJson.getInt("qua"), newAwakenJson.getInt("level"));
        }
        else
        {
            newAwakenData = null;
        }
        // Only keys equal to a value in AwakenLevelLimit are read. Each entry is stored under its
        // "id" field, not under the JSON key, so two entries with the same id make Dictionary.Add
        // throw.
        equipAwakenDataDic.Clear();
        int[] awakenIdArr = UIEquipAwakenConfigValueLoad.configValue.AwakenLevelLimit;
        foreach (int awakenId in awakenIdArr)
        {
            if (equipAwakenJson.has(awakenId.ToString()))
            {
                JSONObject json = equipAwakenJson.getJSONObject(awakenId.ToString());
                var awakenData = new AwakenData(json.getInt("id"), json.getInt("type"),
                   json.getInt("qua"), json.getInt("level"));
                equipAwakenDataDic.Add(awakenData.id, awakenData);
            }
        }
        prototype = ItemPrototypeLoad.GetItemPrototype(itemid);
        // Buff ids with no BuffPrototype are skipped, so buffprototypes can be shorter than
        // prototype.buffs.
        foreach (string buffid in prototype.buffs)
        {
            BuffPrototype buffData = MainThread.instance.buffManager.GetBuffPrototype(buffid);
            if (buffData != null)
            {
                buffprototypes.Add(buffData);
            }
        }

        // Sorting by attribute index makes GetBuffExplain return explanations in attribute order.
        buffprototypes.Sort(SortBuffs);
        attribute = GetAttribute(prototype, level, star, forwardType, forwardLevel, equipAwakenDataDic);
    }

    public EquipTip GetTip()
    {
        return new EquipTip(prototype, level, star, equipAwakenDataDic, forwardType, forwardLevel);
    }

    /// <summary>
    /// With showtip false, the cache is still recomputed but no role refresh happens. Unlike the
    /// other setters, this one does not call WingsManage.
    /// </summary>
    public void SetLevel(int level, bool showtip = true)
    {
        this.level = level;
        attribute = GetAttribute(prototype, level, star, forwardType, forwardLevel, equipAwakenDataDic);
        if ((roleData != null) && showtip)
        {
            roleData.equipAgent.RefreshEquipAttributeAddShowChange();
        }
    }

    public void SetStar(int star)
    {
        this.star = star;
        attribute = GetAttribute(prototype, level, star, forwardType, forwardLevel, equipAwakenDataDic);
        if (roleData != null)
        {
            roleData.equipAgent.RefreshEquipAttributeAddShowChange();
            //更新英雄界面装备属性
            WingsManage.AddWingsAfterChangeEquip(roleData);
        }
    }

    public void SetForward(int forwardType, int forwardLevel)
    {
        this.forwardType = forwardType;
        this.forwardLevel = forwardLevel;
        forwardData = UIEquipForwardConfigLoad.GetByForwardState(forwardType, forwardLevel);

        attribute = GetAttribute(prototype, level, star, forwardType, forwardLevel, equipAwakenDataDic);
        if (roleData != null)
        {
            roleData.equipAgent.RefreshEquipAttributeAddShowChange();
            //更新英雄界面装备属性
            WingsManage.AddWingsAfterChangeEquip(roleData);
        }
    }
    /// <summary>
    /// 设置未投射装备觉醒属性
    /// </summary>
    public void SetNewAwakenData(JSONObject wakeDataJson)
    {
        // Only replaces the pending entry. Pending entries are not in equipAwakenDataDic, so no
        // attribute recompute or refresh is needed.
        newAwakenData = new AwakenData(wakeDataJson.getInt("id"), wakeDataJson.getInt("type"), wakeDataJson.getInt("qua"), wakeDataJson.getInt("level"));
    }
    /// <summary>
    /// 设置已投射的装备觉醒属性
    /// </summary>
    public bool SetEquipAwakenDataDic(JSONObject wakeDataJson)
    {
        // Returns true when the id was not present yet (a new entry was added) and false when an
        // existing entry was replaced.
        bool isNewWake = false;
        AwakenData data = new AwakenData(wakeDataJson.getInt("id"), wakeDataJson.getInt("type"), wakeDataJson.getInt("qua"), wakeDataJson.getInt("level"));
        if (equipAwakenDataDic.ContainsKey(data.id))
        {
            equipAwakenDataDic[data.id] = data;
            isNewWake = false;
        }
        else
        {
            equipAwakenDataDic.Add(data.id, data);
            isNewWake = true;
        }
        newAwakenData = null;
        attribute = GetAttribute(prototype, level, star, forwardType, forwardLevel, equipAwakenDataDic);
        if (roleData != null)
        {
            roleData.equipAgent.RefreshEquipAttributeAddShowChange();
            //更新英雄界面装备属性
            WingsManage.AddWingsAfterChangeEquip(roleData);
        }
        return isNewWake;
    }
    /// <summary>
    /// 已投射装备属性升级
    /// </summary>
    /// <param name="level">装备属性等级</param>
    /// <param name="wakeId">装备属性的Id</param>
    public void EquipAwakenDataUpLevel(int level, int wakeId)
    {
        // Updates the stored entry's level in place. An unknown id only logs an error, and the
        // recompute and refresh still run.
        if (equipAwakenDataDic.ContainsKey(wakeId))
        {
            equipAwakenDataDic[wakeId].level = level;
        }
        else
        {
            Debuger.LogError("前后端数据不一致,前端装备的觉醒属性条不包含后端下发id为" + wakeId + "的属性条");
        }
        // this.level is required here because the parameter named level holds the awaken level and
        // hides the field.
        attribute = GetAttribute(prototype, this.level, star, forwardType, forwardLevel, equipAwakenDataDic);
        if (roleData != null)
        {
            roleData.equipAgent.RefreshEquipAttributeAddShowChange();
            //更新英雄界面装备属性
            WingsManage.AddWingsAfterChangeEquip(roleData);
        }
    }

    /// <summary>
    /// Loads the allowed slot list from ItemSlotLoad by prototype type on first use. If the loader
    /// returns null, the list stays null, the lookup is retried on the next call, and the result is
    /// false.
    /// </summary>
    public bool IsFixSlot(int slotid)
    {
        if (slots == null)
        {
            slots = ItemSlotLoad.GetSlotIdByItemType(prototype.type);
        }

        if (slots != null)
        {
            if (slots.Contains(slotid))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns a clone, so a caller that changes the result cannot alter this equip's cache.
    /// </summary>
    public ComAttribute GetAttribute()
    {
        return attribute.Clone();
    }

    public List<string> GetBuffExplain()
    {
        List<string> explains = new List<string>();
        foreach (BuffPrototype tempBuff in buffprototypes)
        {
            explains.Add(tempBuff.explain);
        }
        return explains;
    }

    //静态方法-获取任意等级品阶强化转职属性
    public static ComAttribute GetAttribute(ItemPrototype prototype, int level, int star, int forwardType, int forwardLevel, Dictionary<int, AwakenData> awakenDataDic)
    {
        //0、找到基础值，然后相应加成
        ComAttribute attri = Config.instance.GetAttributeCopy(prototype.attribute);
        // The base attribute is scaled by the strengthen ratio and the forward ratio. For example,
        // a base of 100 with ratios 1.2 and 1.1 gives 132 before ChangeToInt.
        attri.MultiplyValue(UIEquipStrengthenConfigLoad.GetStrengthAttriUpRatio(prototype.quality, star));
        attri.MultiplyValue(UIEquipForwardConfigLoad.GetUpRatio(forwardType, forwardLevel));
        attri.ChangeToInt();    //改变之后计算时不用再确保返回值为int
        //1、得到属性分配系数
        ComAttribute attributeAllotParam = AttributeAllotParam.GetCopy(prototype.attributeDistribution);
        // The distribution part is scaled by the level, quality and worth parameters. It then gets
        // the same strengthen and forward ratios, so star and forward level scale both parts of
        // the result.
        attributeAllotParam.MultiplyValue(AttributeLevelParam.GetRoleLevelParam(level));//3、乘以等级系数
        attributeAllotParam.MultiplyValue(ItemQualityLoad.Get(prototype.quality).qualityFix);//4、乘以品质系数
        attributeAllotParam.Multiply(AttributeWorthParam.GetRoleWorthParam());	        // 5、乘以人物价值评估系数
        attributeAllotParam.MultiplyValue(UIEquipStrengthenConfigLoad.GetStrengthAttriUpRatio(prototype.quality, star));
        attributeAllotParam.MultiplyValue(UIEquipForwardConfigLoad.GetUpRatio(forwardType, forwardLevel));
        //6、属性分配值四舍五入
        attri.AddAttributeInt(attributeAllotParam);
        return attri;
    }

    /// <summary>
    /// Comparer for List.Sort: a lower attribute index sorts first, and buffs without a resolvable
    /// index share the default 1000.
    /// </summary>
    private int SortBuffs(BuffPrototype b1, BuffPrototype b2)
    {
        return GetEquipAttributeIndex(b1) - GetEquipAttributeIndex(b2);
    }

    //从BuffPrototype中提取装备属性的索引
    private int GetEquipAttributeIndex(BuffPrototype prototype)
    {
        // The default 1000 applies to non-attribute buffs, to buffs whose parameters do not parse
        // to exactly one entry, and to titles GetIndexByName does not know (-1).
        int index = 1000;
        if (RoleAttributeAgent.IsAttributeBuff(prototype))
        {
            List<BuffParaPrase.Info> buffinfos = BuffParaPrase.GetParaPrase(prototype.GetParaOriginal());
            if (buffinfos.Count == 1)   //每个装备BuffPrototype包含一个属性buff
            {
                int newIndex = ComAttribute.GetIndexByName(buffinfos[0].m_title);
                if (newIndex != -1)
                {
                    index = newIndex;
                }
            }
        }
        return index;
    }
}
