/*
 * Computes gold costs for upgrading a role's worn equipment and applies server upgrade results.
 * Both cost methods walk ItemUpgradeLoad level rows and sum the currency with id 0, checking the
 * total against the summoner's amount of that currency. SetUpgradeData writes the new levels into
 * the slot equips, then refreshes attributes and the equip UI, plays the upgrade effect and sound,
 * and hides the one-click panel.
 */
using System;
using System.Collections.Generic;

public class EquipUpgradeAgent
{
    private EquipRoleAgent m_equipAgent;
    public EquipUpgradeAgent(EquipRoleAgent equipAgent)
    {
        m_equipAgent = equipAgent;
    }

    /// <summary>
    /// 设置升级装备data
    /// </summary>
    public void SetUpgradeData(JSONArray jsonArray)
    {
        // Each entry carries equipId and level; entries whose equipId matches no slot equip are
        // skipped.
        for (int index = 0; index < jsonArray.Count(); index++)
        {
            int equipId = jsonArray.getJSONObject(index).getInt("equipId");
            int level = jsonArray.getJSONObject(index).getInt("level");
            foreach (KeyValuePair<int, Equip> kv in m_equipAgent.GetSlotEquips())
            {
                if (equipId == kv.Value.equipid)
                {
                    kv.Value.SetLevel(level, false);
                    break;
                }
            }
        }
        m_equipAgent.RefreshEquipAttributeAddShowChange(true);
        //刷新ui
        UIHeroInfoEquip.instance.RefreshData(true, true);

        UIPanelHintEffect.HintType type = new UIPanelHintEffect.HintType();
        type.effectPanel = null;
        type.effectType = UIPanelHintEffect.EffectType.Upgrade;
        type.onCloseCallback = null;
        type.itemIDAndCount = null;
        UIPanelBase.Show<UIPanelHintEffect>(type, false);
        SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);

        //关闭一键升10级界面
        UIHeroInfoEquipOnceUpgrade.instance.gameObject.SetActive(false);
    }

    public int[] GetCanUpgradeData(int level, int targetLevel)
    {
        int[] data = null;
        int allGold = 0;
        int currentLevel = 0;//当前等级
        if (ItemUpgradeLoad.Get(level) != null && ItemUpgradeLoad.Get(targetLevel) != null)
        {
            int addGold = 0;
            // The cost of level i is the step from i to i + 1, so the loop stops at targetLevel -
            // 1. A level counts as affordable only while the running total stays strictly below
            // the money. Example: level 5, target 8, step costs 100, 200 and 300, and money 350
            // give {300, 7}.
            for (int i = level; i < targetLevel; i++)
            {
                addGold += ItemUpgradeLoad.Get(i).GetUpgradeMoney().GetById(0);
                if (addGold < GameData.instance.summoner.money.GetById(0))
                {
                    allGold = addGold;
                    currentLevel = i + 1;
                }
                else
                {
                    break;
                }
            }
        }
        // Returns null when either level row is missing or not even the first step is affordable.
        if (allGold > 0 && currentLevel > 0)
        {
            data = new int[2] { allGold, currentLevel };
        }
        return data;
    }

    //根据角色rolelevel计算穿戴的装备的等级相同需要的金币数
    public int GetAllEquipUpgradeGold(int targetLevel)
    {
        int addGold = 0;//所需要的金币
        int canUpgradeGold = 0;//最终进行升级的金币
        if (ItemUpgradeLoad.Get(targetLevel) != null)
        {
            // Costs add up across all slot equips in dictionary order. The first step that goes
            // over the money rolls the total back to the last affordable sum and ends the whole
            // walk. Example: money 500, equip A needs 100 + 200 and equip B needs 150 + 100;
            // totals run 100, 300, 450, then 550 goes over, so 450 is returned.
            foreach (KeyValuePair<int, Equip> kv in m_equipAgent.GetSlotEquips())
            {
                bool jumpOut = false;
                for (int i = kv.Value.level; i < targetLevel; i++)
                {
                    addGold += ItemUpgradeLoad.Get(i).GetUpgradeMoney().GetById(0);
                    if (addGold > GameData.instance.summoner.money.GetById(0))
                    {
                        addGold = canUpgradeGold;
                        jumpOut = true;
                        break;
                    }
                    else
                    {
                        canUpgradeGold = addGold;
                    }
                }
                if (jumpOut)
                {
                    break;
                }
            }
        }
        else
        {
            Debuger.LogError("等级传入有误");
        }
        return addGold;
    }
}
