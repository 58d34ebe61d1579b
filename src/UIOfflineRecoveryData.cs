/*
 * Drives one row of the offline recovery list. Init fills the row's title, remaining count, costs
 * and reward icons from an OfflineRecoveryData. Each of the two buttons sends a single-type
 * recovery request while its UIItemEx state is 0.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 单个离线回收控件的数据
/// </summary>
public class UIOfflineRecoveryData : MonoBehaviour
{
    public OfflineRecoveryData nowRecoveryData;

    public UILabel titleName;
    public UILabel lastTimeNum;
    public UILabel goldCostNum;
    public UILabel rmbCostNum;
    
    public UIButton button_goldBack;
    public UIButton button_rmbBack;

    public List<UIItemIcon> itemIconList = new List<UIItemIcon>();

    private void Awake()
    {
        EventDelegate.Add(button_goldBack.onClick, GoldBack);
        EventDelegate.Add(button_rmbBack.onClick, RmbBack);
    }

    public void Init(OfflineRecoveryData recoveryData)
    {
        nowRecoveryData = recoveryData;

        titleName.text = recoveryData.recoveryConfig.titleName;
        lastTimeNum.text = StrUtil.GetStr("返回次数：{0}", recoveryData.lastBackNum);

        // A button stays usable (state 0) only when its cost item is configured and recoveries
        // remain. Otherwise it goes to state 1, and its cost label keeps whatever text it already
        // had.
        if (!string.IsNullOrEmpty(recoveryData.recoveryConfig.goldBack.itemId) && recoveryData.lastBackNum > 0)
        {
            goldCostNum.text = (recoveryData.recoveryConfig.goldBack.itemNum * recoveryData.lastBackNum).ToString();
            button_goldBack.GetComponent<UIItemEx>().SetState(0, true, true);
        }
        else
        {
            button_goldBack.GetComponent<UIItemEx>().SetState(1, true, true);
        }

        if (!string.IsNullOrEmpty(recoveryData.recoveryConfig.rmbBack.itemId) && recoveryData.lastBackNum > 0)
        {
            rmbCostNum.text = (recoveryData.recoveryConfig.rmbBack.itemNum * recoveryData.lastBackNum).ToString();
            button_rmbBack.GetComponent<UIItemEx>().SetState(0, true, true);
        }
        else
        {
            button_rmbBack.GetComponent<UIItemEx>().SetState(1, true, true);
        }

        int i = 0;
        // Reward counts are the per-recovery amounts times the remaining count. itemIconList must
        // hold at least as many icons as there are rewards, and unused icons are hidden.
        foreach (RewardData.ItemData itemData in recoveryData.rewardDataList)
        {
            itemIconList[i].gameObject.SetActive(true);
            itemIconList[i].Init(itemData.itemId, itemData.itemCnt * recoveryData.lastBackNum, false, false, ItemTipsType.ItemSmallTips);
            i++;
        }
        for (int j = i; j < itemIconList.Count; j++)
        {
            itemIconList[j].gameObject.SetActive(false);
        }
    }

    private void GoldBack()
    {
        // The state check makes a click on a switched-off button do nothing. Type 2 is gold
        // recovery here, and type 1 below is diamond recovery.
        if (this.button_goldBack.GetComponent<UIItemEx>().m_curState == 0)
        {
            MainThread.instance.nguiManager.offlineRecoveryAgent.OffLineRewardRequest(nowRecoveryData.recoveryConfig.typeId, 2);
        }
    }

    private void RmbBack()
    {
        if (this.button_rmbBack.GetComponent<UIItemEx>().m_curState == 0)
        {
            MainThread.instance.nguiManager.offlineRecoveryAgent.OffLineRewardRequest(nowRecoveryData.recoveryConfig.typeId, 1);
        }
    }
}
