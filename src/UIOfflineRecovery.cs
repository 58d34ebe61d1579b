/*
 * Shows the offline recovery list and its totals, and sends the one-click recovery requests.
 * UpdatePanel asks the shared UIOfflineRecoveryAgent for data. The agent's reply handler calls
 * SetList with one entry per configured type. After a recovery reply, the agent calls UpdateList
 * to redraw only the rows whose types came back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 离线收益回收
/// </summary>
public class UIOfflineRecovery : UIPanelBase 
{
    //离线列表
    public UIItemList itemList;
    //总的总价消耗
    public UILabel goldCost;
    //总钻石消耗
    public UILabel rmbCost;
    //一键金币回收
    public UIButton button_allGoldBack;
    //一键钻石回收
    public UIButton button_allRmbBack;

    private UIOfflineRecoveryAgent offlineRecoveryAgent;

    protected override void InitImp(MainThread thread, object parms) 
    {
        mainThread = thread;
        isLayerOne = false;

        offlineRecoveryAgent = mainThread.nguiManager.offlineRecoveryAgent;

        offlineRecoveryAgent.InitPanel(this);
        EventDelegate.Add(button_allGoldBack.onClick, AllGoldBack);
        EventDelegate.Add(button_allRmbBack.onClick, AllRmbBack);
    }

    public override void UpdatePanel(object parms)
    {
        offlineRecoveryAgent.PanelDataRequest();
    }

    public void SetList(List<OfflineRecoveryData> recoveryDataList)
    {
        itemList.SetList(recoveryDataList);
        itemList.ResetPosition();

        // Each total is a type's per-recovery cost times its remaining count; a gold cost of 100
        // with 3 left adds 300 to the gold total.
        int goldTotal = 0;
        int rmbTotal = 0;
        foreach (OfflineRecoveryData recoveryData in recoveryDataList)
        {
            goldTotal += recoveryData.recoveryConfig.goldBack.itemNum * recoveryData.lastBackNum;
            rmbTotal += recoveryData.recoveryConfig.rmbBack.itemNum * recoveryData.lastBackNum;
        }

        goldCost.text = Money.GetGoldShow(goldTotal);
        rmbCost.text = rmbTotal.ToString();
    }

    public void UpdateList(Dictionary<int, OfflineRecoveryData> offlineRecoveryDic)
    {
        if (itemList.itemObjList.Count > 0)
        {
            // Rows are matched to returned entries by typeId, and entries with no visible row are
            // ignored. Entries built from a recovery reply carry a remaining count of 0, so
            // matched rows show zero and switch both buttons off.
            List<UIOfflineRecoveryData> uiOfflineRecoveryDataList = itemList.GetActive<UIOfflineRecoveryData>();
            foreach (KeyValuePair<int, OfflineRecoveryData> pair in offlineRecoveryDic)
            {
                foreach(UIOfflineRecoveryData uiRecoveryData in uiOfflineRecoveryDataList)
                {
                    if(uiRecoveryData.nowRecoveryData.recoveryConfig.typeId == pair.Key)
                    {
                        uiRecoveryData.Init(pair.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 一键金币回收
    /// </summary>
    private void AllGoldBack()
    {
        if (IsCanGetBack())
        {
            // An id of -1 asks for every type at once. Type 2 selects gold recovery here, and type
            // 1 selects diamond recovery below, as the agent's constructor notes.
            MainThread.instance.nguiManager.offlineRecoveryAgent.OffLineRewardRequest(-1, 2);
        }
        else
        {
            mainThread.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("OfflineRecoveryAllNoGetBack"), 0);
        }
    }

    /// <summary>
    /// 一键钻石回收
    /// </summary>
    private void AllRmbBack()
    {
        if (IsCanGetBack())
        {
            MainThread.instance.nguiManager.offlineRecoveryAgent.OffLineRewardRequest(-1, 1);
        }
        else
        {
            mainThread.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("OfflineRecoveryAllNoGetBack"), 0);
        }
    }

    /// <summary>
    /// 是否可以一键回收
    /// </summary>
    /// <returns></returns>
    private bool IsCanGetBack()
    {
        bool isCanGetBack = false;
        List<UIOfflineRecoveryData> uiOfflineRecoveryDataList = itemList.GetActive<UIOfflineRecoveryData>();
        foreach (UIOfflineRecoveryData uiRecoveryData in uiOfflineRecoveryDataList)
        {
            //金币和钻石都可领取的话，说明有东西还没领取
            if (uiRecoveryData.button_goldBack.GetComponent<UIItemEx>().m_curState == 0
                && uiRecoveryData.button_rmbBack.GetComponent<UIItemEx>().m_curState == 0)
            {
                isCanGetBack = true;
                break;
            }
        }

        return isCanGetBack;
    }

    public override void ClosePanel()
    {
        base.ClosePanel();

    }

    protected override void OnDispose()
    {
        offlineRecoveryAgent.InitPanel(null);

        base.OnDispose();
    }
}
