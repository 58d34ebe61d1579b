/*
 * Builds an equipment item's attribute tip list and compares tip lists for level-up and strengthen
 * previews. The constructor takes the base attributes for a given level and star, adds the
 * prototype's attribute buffs, and turns the totals into tips, with star-up tips placed after the
 * regular ones; buffs that are not attribute buffs only add their explain text. The static
 * comparers build a second EquipTip for the proposed level or star and pair its tips with those
 * from equip.GetTip(), either by index or by GetRightTip matching.
 */
using System;
using System.Collections.Generic;

public class EquipTip
{
    // 包含常规属性
    public List<AttributeTip.Tip> tips;
    // buff描述
    public List<String> buffTips = new List<String>();

    public EquipTip(ItemPrototype prototype, int level, int star, Dictionary<int, AwakenData> awakenDataDic, int forwardType = -1, int forwardLevel = 0)
    {
        ComAttribute comAttribute = Equip.GetAttribute(prototype, level, star, forwardType, forwardLevel, awakenDataDic);
        ComAttribute starUpAttri = new ComAttribute();
        // An attribute buff is added to the totals only when ChangeBuffAttributeByStrength returns
        // true for this quality and star; otherwise it is dropped, and no text is added for it
        // either.
        foreach (string id in prototype.buffs)
        {
            BuffPrototype buffProto = MainThread.instance.buffManager.GetBuffPrototype(id);
            if (buffProto != null)
            {
                if (RoleAttributeAgent.IsAttributeBuff(buffProto))
                {
                    ComAttribute buffAttri = new ComAttribute();
                    ComAttribute starUpBuffAttri = new ComAttribute();
                    BuffChangeAttribute.AddBuffToAttribute(buffProto.id, buffAttri, starUpBuffAttri);
                    if (UIEquipStrengthenConfigLoad.ChangeBuffAttributeByStrength(prototype.quality, star, buffAttri, starUpBuffAttri))
                    {
                        starUpAttri.AddAttribute(starUpBuffAttri);
                        comAttribute.AddAttribute(buffAttri);
                    }
                }
                else
                {
                    buffTips.Add(buffProto.explain);
                }
            }
        }
        // The index-based comparers depend on this order: regular tips come first, then star-up
        // tips built with the flag true.
        tips = AttributeTip.GetItemAttri(comAttribute, false);
        if (!starUpAttri.IsEmpty())
        {
            tips.AddRange(AttributeTip.GetItemAttri(starUpAttri, true));
        }
    }
    // 两属性提示类型是否一致
    public AttributeTip.Tip GetRightTip(AttributeTip.Tip tip)
    {
        // Returns the first own tip that IsTipRight matches, or null when none does.
        foreach (AttributeTip.Tip ownTip in tips)
        {
            if (AttributeTip.IsTipRight(ownTip, tip))
            {
                return ownTip;
            }
        }
        return null;
    }

    public static List<string[]> CompareTipByChangLevel(Equip equip, int level)
    {
        EquipTip tipOld = equip.GetTip();
        EquipTip tipNew = new EquipTip(equip.prototype, level, equip.star, equip.equipAwakenDataDic, equip.forwardType, equip.forwardLevel);
        List<string[]> tips = new List<string[]>();
        // Rows are paired with the old tips by position, not by type, and each row is [label, old
        // value, difference]. When the new list is longer, the old value falls back to "0%" for
        // rate tips or "0" for the rest.
        for (int i = 0; i < tipNew.tips.Count; i++)
        {
            string[] arry = new string[3];
            AttributeTip.Tip newTip = tipNew.tips[i];
            tips.Add(arry);
            arry[0] = newTip.uitext;
            if (i < tipOld.tips.Count)
            {
                arry[1] = tipOld.tips[i].uiValue;
            }
            else
            {
                arry[1] = newTip.IsRate() ? "0%" : "0";
            }
            AttributeTip.Tip subtipTip = AttributeTip.GetSubTip(i < tipOld.tips.Count ? tipOld.tips[i] : null, newTip);
            // A zero difference leaves the third column empty instead of showing a zero.
            if (subtipTip.value == 0)
            {
                arry[2] = string.Empty;
            }
            else
            {
                arry[2] = subtipTip.uiValue;
            }
        }
        return tips;
    }

    public static List<string[]> CompareTipByStrength(Equip equip, int star)
    {
        EquipTip tipOld = equip.GetTip();
        bool isMaxStar = false;
        // When the requested star has no strengthen config, the preview is built at star - 1. The
        // rows then keep only the label and old value, and the third entry stays null.
        if (star > 1 && UIEquipStrengthenConfigLoad.GetStrengthByKey(equip.prototype.quality, star) == null)
        {
            star--;
            isMaxStar = true;
        }
        EquipTip tipNew = new EquipTip(equip.prototype, equip.level, star, equip.equipAwakenDataDic, equip.forwardType, equip.forwardLevel);
        List<string[]> tips = new List<string[]>();
        for (int i = 0; i < tipNew.tips.Count; i++)
        {
            string[] arry = new string[3];
            AttributeTip.Tip newTip = tipNew.tips[i];
            tips.Add(arry);
            arry[0] = newTip.uitext;
            if (i < tipOld.tips.Count)
            {
                arry[1] = tipOld.tips[i].uiValue;
            }
            else
            {
                arry[1] = newTip.IsRate() ? "0%" : "0";
            }
            // isMaxStar 代表星级已经满了
            if (isMaxStar)
            {
                continue;
            }
            AttributeTip.Tip subtipTip = AttributeTip.GetSubTip(i < tipOld.tips.Count ? tipOld.tips[i] : null, newTip);
            // Rate tips show the computed difference. Other tips show the current star's attriUp
            // as a percentage, so attriUp 0.5 gives "50%". They show an empty string when
            // equip.star has no config.
            if (newTip.IsRate())
            {
                if (subtipTip.value == 0)
                {
                    arry[2] = string.Empty;
                }
                else
                {
                    arry[2] = subtipTip.uiValue;
                }
            }
            else
            {
                StrengthenConfig config = UIEquipStrengthenConfigLoad.GetStrengthByKey(equip.prototype.quality, equip.star);
                if (config != null)
                {
                    arry[2] = (config.attriUp * 100).ToString() + "%";
                }
                else
                {
                    arry[2] = string.Empty;
                }
            }
        }
        return tips;
    }

    public static List<AttributeTip.Tip> CompareEquipTip(EquipTip oldTip, EquipTip newTip)
    {
        List<AttributeTip.Tip> subTips = new List<AttributeTip.Tip>();
        // The first pass keeps only the nonzero differences between each old tip and its matching
        // new tip; the match is null when that tip type is gone.
        foreach (AttributeTip.Tip tip in oldTip.tips)
        {
            AttributeTip.Tip rightTip = newTip.GetRightTip(tip);
            AttributeTip.Tip subtipTip = AttributeTip.GetSubTip(tip, rightTip);
            if (subtipTip.value != 0)
            {
                subTips.Add(subtipTip);
            }
        }

        // The second pass adds each new tip that has no old counterpart, diffed against null,
        // whatever its value. The result is then sorted by AttributeTip.SortBy.
        foreach (AttributeTip.Tip nTip in newTip.tips)
        {
            AttributeTip.Tip oTip = oldTip.GetRightTip(nTip);
            if (oTip == null)
            {
                subTips.Add(AttributeTip.GetSubTip(oTip, nTip));
            }
        }

        subTips.Sort(AttributeTip.SortBy);
        return subTips;
    }
}
