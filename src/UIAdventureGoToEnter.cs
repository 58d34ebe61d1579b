/*
 * Confirmation popup for entering one level. Init stores the level id, fills the prompt, and, when
 * the VIP level allows sweeping, switches the button group and shows the diamond cost. Enter
 * checks energy before changing level and sets the adventure agent's return and fighting flags.
 * Sweep checks diamonds before asking the level agent to sweep, and its callback closes the popup
 * and requests a refresh of the adventure data.
 */
using System;
using UnityEngine;

public class UIAdventureGoToEnter : MonoBehaviour
{
    public UILabel tipText;
    public UIButton button_esc;
    public UIButton button_enter;
    public UIButton button_sweep;
    public UIItemEx button_ex;
    public UILabel consumePhysicalNum;
    public UILabel sweepConsumeZuanShiText;//扫荡消耗钻石数量
    public GameObject physicalObj;

    private string nowLevelId;
    /// <summary>
    /// Set only when Init finds sweeping allowed; otherwise it keeps its earlier value, which is 0
    /// on a fresh component.
    /// </summary>
    private int sweepConsumeZuanShi;
    public void Init(string levelId)
    {
        nowLevelId = levelId;

        tipText.text = StrUtil.GetStr("确定要进入[7ec8f1]【{0}】[ffffff]吗?", MapLevelInfo.Get( levelId).levelName);

        //更新按钮状态
        if (VipConfig.Get(GameData.instance.summoner.VipLevel).GetValue(VipConfig.Type.SeekIsSweep) == 1)
        {
            button_ex.SetState(1, true, true);
            sweepConsumeZuanShiText.text = LevelConfig.seekCostZuanShi.ToString();
            this.sweepConsumeZuanShi = LevelConfig.seekCostZuanShi;
        }
        else
        {
            button_ex.SetState(0, true, true);
        }
    }
    void Enter()
    {
        if (RoleEnergyAgent.CurValue >= MapLevelInfo.Get(nowLevelId).energyNeed)
            {
                // isSeek is 1 only while ChangeLevel runs and is reset to 0 as soon as the call
                // returns.
                SceneChange.isSeek = 1;
                MainThread.instance.ChangeLevel(nowLevelId, null);
                SceneChange.isSeek = 0;
            this.gameObject.SetActive(false);
            MainThread.instance.nguiManager.adventureAgent.isAdventureBack = true;
            MainThread.instance.nguiManager.adventureAgent.isFighting = true;    
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("体力不足"),0);
        }
    }

    void Sweep()
    {
        if (GameData.instance.summoner.money.GetById((int)CurrencyType.ZUANSHI) >= sweepConsumeZuanShi)
        {
            MainThread.instance.nguiManager.levelAgent.SaoDang(nowLevelId, false, SweepFunc);
        }
        else
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("身上钻石不足"), 0);
        }
    }

    void Esc()
    {
        this.gameObject.SetActive(false);
    }

    void SweepFunc()
    { 
        Esc();
        // IsRefresh has to be set before the request, so that the reply updates the open adventure
        // panel instead of showing it again.
        MainThread.instance.nguiManager.adventureAgent.IsRefresh = true;
        MainThread.instance.nguiManager.adventureAgent.SendAdventureDataRequest(false);
    }

    private void Awake()
    {
        // EventDelegate.Set replaces each button's existing click handlers instead of adding to
        // them.
        EventDelegate.Set(button_enter.onClick, Enter);
        EventDelegate.Set(button_sweep.onClick, Sweep);
        EventDelegate.Set(button_esc.onClick, Esc);
    }

}
