/*
 * Entry panel that lists every open difficulty with its rewards, a start button and a saodang
 * button. UpdatePanel builds one row for each difficulty from 1 to CSZLHardConfig.TopOpenHard and
 * stores each row's CSZLHardInfo from the agent. It then selects the agent's default difficulty.
 * OnSelHard, the registered selection handler, fills the state button, the saodang button and the
 * reward list from the selected row's info. OnEnter and OnSaoDang read the selected row's info and
 * show a hint instead of calling the agent when a check fails.
 */
using System;
using UnityEngine;

public class CSZLMain : UIPanelBase 
{
    public UIButton m_btnItemTip;
    public UILabel m_itemNum;
    public UIButton m_btnShop;
    public UIButton m_btnRule;
    public UIItemEx m_btnState;
    public UIItemExGroup m_hardGroup;
    public UIItemExGroup m_rewardGroup;
    public UIButton m_btnStart;
    public UIItemEx m_btnSaodang;
    public UILabel m_saodangVip;

    private CSZLAgentNew m_agent;

    public static void Open()
    {
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_CSZL_MAIN);
    }

    public static void Fresh()
    {
        // Refreshes only when the panel exists and is active in the hierarchy.
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_CSZL_MAIN);
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.UpdatePanel(null);
        }
    }
    
    protected override void InitImp(MainThread thread, System.Object parms)
    {
		isCanActiveLast = false;
        mainThread = thread;

        EventDelegate.Add(m_btnRule.onClick, new EventDelegate.Callback(() => { UIPanelDescEx.Open(RuleState.ChaoShenZhiLu); }));
        EventDelegate.Add(m_btnItemTip.onClick, new EventDelegate.Callback(() => { UIItemTipsManager.GetTips("30209", ItemTipsType.ItemSmallTips); }));
		EventDelegate.Add(m_btnShop.onClick, new EventDelegate.Callback(() => {
			// The callback given to the shop re-reads the bag count of item 30209 into m_itemNum.
			UIDuiHuanPanel.Open(
				ShopCode.ChaoShenZhiLu,
				() => { m_itemNum.text = GameData.instance.summoner.bag.GetItemByID("30209").ToString(); }
			); 
		}));
        EventDelegate.Add(m_btnStart.onClick, OnEnter);
        m_btnSaodang.AddClick(OnSaoDang);

        m_rewardGroup.m_clickType = UIItemExGroup.enClickType.none;
        m_hardGroup.AddSel(OnSelHard);

        m_agent = NGUIManager.instance.cszlAgentNew;
    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void UpdatePanel(System.Object parms)
    {
        SummonerDataMe me = GameData.instance.summoner;
	    m_itemNum.text =  me.bag.GetItemByID("30209").ToString();

        // Row i shows difficulty i+1; e.g. a TopOpenHard of 5 gives rows for difficulties 1 to 5.
        m_hardGroup.SetGroupItemCount(CSZLHardConfig.TopOpenHard);
        for (int i = 0; i < CSZLHardConfig.TopOpenHard; i++)
        {
            int hard = i + 1;
            CSZLMainItem item = m_hardGroup.GetItem<CSZLMainItem>(i);
            CSZLHardInfo info = m_agent.GetInfo(hard);
            CSZLHardConfig cfg = info.Cfg;
            item.info = info;

            item.hard.text = cfg.name;
            UIHelper.SetUISpriteAtlas(item.icon, cfg.icon);
            UIHelper.SetUISpriteAtlas(item.bk, cfg.icon2);
            // The VIP hint stays empty when CanSaoDang allows that difficulty.
            item.saoDangVip.text = CSZLConfigNew.CanSaoDang(hard) ? string.Empty : StrUtil.GetStr("VIP{0}可扫荡", CSZLConfigNew.GetSaodangVipNeed(hard));
            item.curWave.text = StrUtil.GetStr("第{0}层", info.wave);
            // enState's declaration order is used as the state index, from locked at 0 to lost at
            // 5.
            item.state.SetState((int)info.State);
        }
		
        MainThread.instance.SetIsWait(false);

        // The selection index is the default difficulty minus 1, matching the row layout.
        m_hardGroup.SetSel(m_agent.GetDefault().hard - 1);
    }

    public void OnSelHard(UIItemEx itemEx, int idx)
    {
        CSZLMainItem item = itemEx.GetItem<CSZLMainItem>();
        CSZLHardInfo info = item.info;
        CSZLWaveConfig cfg = info.WaveCfg;
        m_btnState.SetState((int)info.State);
        // The saodang button shows only for passed difficulties; its state is 0 within the
        // player's VIP saodang difficulty limit and 1 above it.
        m_btnSaodang.gameObject.SetActive(info.pass);
        m_btnSaodang.SetState(info.hard <= VipConfig.GetMyVipType(VipConfig.Type.CSZLSaodangHard) ? 0 : 1);

        // Rewards come from WaveCfg, so a finished run shows wave 3's rewards and an unstarted one
        // shows wave 1's.
        m_rewardGroup.SetGroupItemCount(cfg.showRewards.Count);
        for (int i = 0; i < cfg.showRewards.Count; i++)
        {
            UIItemIcon icon = m_rewardGroup.GetItem<UIItemIcon>(i);
            icon.Init(cfg.showRewards[i].itemId, cfg.showRewards[i].num);
        }
        m_saodangVip.text = StrUtil.GetStr("VIP{0}开启！", CSZLConfigNew.GetSaodangVipNeed(info.hard));
    }

    public void OnEnter()
    {
        // Locked and already-over difficulties are refused with a hint; otherwise the agent's
        // NextWave is called for this difficulty.
        CSZLMainItem item = m_hardGroup.GetSelItem<CSZLMainItem>();
        CSZLHardInfo info = item.info;
        if (info.IsLock)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("通关上一难度解锁"), 0);
            return;
        }

        if (info.over)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("今日已经挑战，请明日再来"), 0);
            return;
        }
        m_agent.NextWave(info.hard);
    }

    void OnSaoDang(UIItemEx itemEx)
    {
        // Adds two checks to OnEnter's: the difficulty must be passed, and CanSaoDang must allow
        // it. The checks run in order, so the first one that fails decides the hint.
        CSZLMainItem item = m_hardGroup.GetSelItem<CSZLMainItem>();
        CSZLHardInfo info = item.info;
        if (info.IsLock)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("通关上一难度解锁"), 0);
            return;
        }

        if (info.over)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("今日已经挑战，请明日再来"), 0);
            return;
        }

        if (!info.pass)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("没有通关过的难度不能扫荡"), 0);
            return;
        }

        if (!CSZLConfigNew.CanSaoDang(info.hard))
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("VIP{0}可扫荡", CSZLConfigNew.GetSaodangVipNeed(info.hard)), 0);
            return;
        }

        m_agent.SaoDang(info.hard);
    }
}
