/*
 * Connects the awakening panel to the network layer: request methods pass equip and awakening ids
 * to UpgradeNetMessge, and the Deal* handlers refresh the panel or run a callback when results
 * arrive. The constructor registers the agent with UpgradeNetMessge. InitPanel must run before
 * ChangeAwakenData, the level-up requests or the result handlers, because they read awakenPanel.
 * IsPromptAwaken decides from the config and the equip's state whether the awaken page should
 * prompt.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIEquipAwakenAgent
{
    public UIEquipAwakenPanel awakenPanel;

    /// <summary>
    /// Callback run by DealLevelUpResult after the upgrade effect opens; null means nothing extra
    /// runs.
    /// </summary>
    private Action upLevelFunc;

    public Action m_upLevelFunc
    {
        get
        {
            return upLevelFunc;
        }

        set
        {
            upLevelFunc = value;
        }
    }

    public UIEquipAwakenAgent()
    {
        Singleton<UpgradeNetMessge>.Instance.InitAwakenAgent(this);
    }

    public void InitPanel(UIEquipAwakenPanel panel)
    {
        awakenPanel = panel;
    }
    #region Once 激活属性
    /// <summary>
    /// 激活属性
    /// </summary>
    /// <param name="equipId"></param>
    public void AwakenOnceRequest(int equipId)
    {
        Singleton<UpgradeNetMessge>.Instance.SendWakeOnceRequest(equipId);
    }
    
	public void AwakenTenTimeRequest(int equipId)
	{
        Singleton<UpgradeNetMessge>.Instance.SendWakeTenRequest(equipId);

    }
    /// <summary>
    /// 处理激活结果
    /// </summary>
    /// <param name="equip"></param>
    public void DealAwakenResult(Equip equip)
    {
        awakenPanel.UpdateShow();
    }
    #endregion

    #region Replace 替换属性
    public void ChangeAwakenData(int wakeId)
    {
        Singleton<UpgradeNetMessge>.Instance.SendWakeReplRequest(awakenPanel.m_nowEquip.equipid, wakeId);
    }

    public void DealChangeResult(Equip equip, JSONObject wakeReplJson,bool isAdd)
    {
        // Finds the awakening entry named by the reply's "id" and refreshes only that slot; it
        // does nothing when the equip lacks that id.
        if (equip.equipAwakenDataDic.ContainsKey(wakeReplJson.getInt("id")))
        {
            var awakenData = equip.equipAwakenDataDic[wakeReplJson.getInt("id")];
            awakenPanel.UpdateAwakenSlot(awakenData, equip,isAdd);
        }
    }

    #endregion

    #region LevelUp 升级属性
    /// <summary>
    /// 升级接口
    /// </summary>
    /// <param name="wakeId"></param>
    public void WakeLevelUpRequest(int wakeId)
    {
        Singleton<UpgradeNetMessge>.Instance.SendWakeLevelUpRequest(awakenPanel.m_nowEquip.equipid, wakeId);
    }

    public void WakeLevelUpToMaxRequest(int wakeId)
    {
        Singleton<UpgradeNetMessge>.Instance.SendWakeLevelUpToMaxRequest(awakenPanel.m_nowEquip.equipid, wakeId);
    }

    /// <summary>
    /// 处理升级结果
    /// </summary>
    /// <param name="equip"></param>
    public void DealLevelUpResult(Equip equip)
    {
        UIPanelHintEffect.OpenEffect(UIPanelHintEffect.EffectType.Upgrade);

        if (upLevelFunc != null)
        {
            upLevelFunc();
        }
    }
    #endregion

    /// <summary>
    /// 是否激活页面显示
    /// </summary>
    /// <param name="equip"></param>
    /// <returns></returns>
    public bool IsPromptAwaken(Equip equip)
    {
        UIEquipAwakenConfigValue awakenConfig = UIEquipAwakenConfigValueLoad.configValue;
        // Returns false at once when the item's quality is below continuousAwakenEndQuality or the
        // equip level is below the first level limit.
        if (ItemQualityLoad.GetQualityIDByItemId(equip.itemid) < awakenConfig.continuousAwakenEndQuality ||
            equip.level < awakenConfig.AwakenLevelLimit[0])
        {
            return false;
        }
        bool isShowRedPoint = false;
        // The loop leaves count equal to the number of attributes already awakened.
        int count = 0;
        foreach (KeyValuePair<int,AwakenData> pair in equip.equipAwakenDataDic)
        {
            count++;
        }
        // The count picks the level limit for the next awakening. With limits {10, 20, 30}, one
        // awakened entry and equip level 25, limit[1] = 20 <= 25 passes. With three entries there
        // is no further limit, so the result is false.
        if (count < awakenConfig.AwakenLevelLimit.Length)
        {
            if (awakenConfig.AwakenLevelLimit[count] <= equip.level)
            {
                isShowRedPoint = true;
            }
            else
            {
                isShowRedPoint = false;
            }
        }
        else
        {
            return false;
        }
        if (isShowRedPoint)
        {
            // Prompts if a pending new awakening result exists, or if the player holds at least
            // the awakening cost in the cost item.
            if (equip.newAwakenData != null || awakenConfig.awakeCost.costItemNum <= UIGetItemNum.GetitemNum(awakenConfig.awakeCost.costItemId))
            {
                return true;
            }
        }
        return false;
    }
}
