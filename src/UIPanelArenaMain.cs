/*
 * Arena hall with entries for the ring, the ranked ladder and cross fights. InitImp hooks
 * UpdataArenPanel to the shared agent, hands this panel to it, and wires the buttons. OnOpenAni
 * blanks the counters and requests arena data, which then fills them. UpdatePanel lays out the
 * entry grid according to whether cross fights are open and sets each entry's locked or unlocked
 * look from its level condition. OnDispose hands null back to the agent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 天梯大厅
/// </summary>
public class UIPanelArenaMain : UIPanelBase
{
    private UIArenaAgentNew arenaAgentNew;

    public UILabel label_canChallengeCount;//每天还有几次挑战
    public UIButton botton_enterRing;//进入擂台
    public UIButton botton_enterQualifying;//进入天梯

    public UILabel label_canRingCount;//擂台挑战数量label

    /// <summary>
    /// 可以战斗的信息
    /// </summary>
    public UILabel label_canCross;

    /// <summary>
    /// Cross entry button. State 0 means unlocked and 1 means locked; it is set only while cross
    /// fights are open.
    /// </summary>
    public UIItemEx m_crossEx;

    public UILabel m_crossOpen;

    public GameObject ring_indictor_GO;//擂台提示
    public GameObject arena_indictor_GO;//天梯提示
    public GameObject cross_indictor_Go;

    /// <summary>
    /// 擂台等级用此显示
    /// </summary>
    public UILabel m_leitai_label;

    public UIItemEx m_leitai_ex;

    public UIGrid m_iconGrid;

    public GameObject m_crossGo;

    public UIItemEx m_guidEx;

    /// <summary>
    /// Arena summary data. This panel reads arenaLevel, qualifyingCanCount and ringNum.
    /// </summary>
    public class ArenaInformation
    {
        public string kingStartTime;
        public int arenaLevel;
        public QualifyingType qualifyingType;
        public int qualifyingCanCount;
        public int qualifyingTotalCount;
        public int kingCanCount;
        public int integral;
        public string realmIcon;
        public string gradingIcon;
        public byte canAcceptPrize;
        public string[] qualifyingInformation;
        public int buyTimes;
        public long lastArenaTime;
        public int arenaCdTime;

        public int ringNum;
        public int ringLimit;

        public string my_rank_no;//排名相关信息

        public List<LogInformation> m_listLog = new List<LogInformation>();

    }

    public enum QualifyingType : byte
    {
        INTEGRAL = 0, 
        QUALIFYING = 1,
    }

    public enum SystemInformationType : byte
    {
        NormalWin = 1,
        NormalLost = 2,
        UpgradWin = 3,
        UpgradLost = 4,
        EnterUpgrad = 5,
        UpgradSucceed = 6,
        UpgradFail = 7,
        AcceptPrice = 8,
        NormalLostND = 9,
    }

    public class LogInformation
    {
        public DateTime lastDate;
        public JSONArray houInformation = new JSONArray();
        public SystemInformationType type;
        public string parterName;
    }

    /// <summary>
    /// Remaining-attempt counts used by UpdataArenPanel to refill the three counters.
    /// </summary>
    public class ArenaTimeInformation
    {
        public int rankFightLimit;
        public int rankFightNum;

        public int ringNum;
        public int ringLimit;

        public int crossCanFight;
    }

    private ArenaInformation info;
    private ArenaTimeInformation timeInfo;
    private bool shouldOpenQuality;


    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        arenaAgentNew = mainThread.nguiManager.arenAgentNew;
        arenaAgentNew.ReCallUpdataAranMain = UpdataArenPanel;
        // Hands this panel to the agent; OnDispose passes null so the agent no longer holds a
        // disposed panel.
        arenaAgentNew.RegisterArenaMainPanel(this);

        botton_enterRing.onClick.Add(new EventDelegate(EnterRing));
        botton_enterQualifying.onClick.Add(new EventDelegate(EnterQualifying));

        m_crossEx.AddClick(EnterCross);
    }

    public override void OnOpenAni()
    {
        // Counters stay blank until the requested arena data arrives.
        label_canRingCount.text = string.Empty;
        label_canChallengeCount.text = string.Empty;
        label_canCross.text = string.Empty;
        arenaAgentNew.SendInterArena();
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        OpenPosition();

        m_leitai_label.text = string.Empty;
        MainThread.instance.nguiManager.crossFightAgent.boolsHong();
        UIArenaIndictorManager.Instance.UpdateMainCityArenaIndictor();

        SetStateBtn();

        // The cross state is refreshed only while cross fights are open; otherwise OpenPosition
        // has already hidden that entry.
        if (uiCrossFightInfo.isOpenCross)
        {
            SetCrossStateBtn();
        }
    }

    private void OpenPosition() 
    {
        if (uiCrossFightInfo.isOpenCross)
        {
            m_crossGo.SetActive(true);
            m_guidEx.SetState(1, true, true);
            // Narrower cells when the cross entry is shown and wider ones when it is hidden, so
            // the visible entries fill the grid.
            m_iconGrid.cellWidth = 347f;
        }
        else
        {
            m_crossGo.SetActive(false);
            m_guidEx.SetState(0, true, true);
            m_iconGrid.cellWidth = 443f;
        }
    }

    private void SetStateBtn()
    {
        // State 0 means the ring is unlocked. Otherwise state 1 is used and the label shows the
        // required level from the module condition.
        if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.leitaisai))
        {
            m_leitai_ex.SetState(0, true, true);
        }
        else
        {
            m_leitai_label.text = StrUtil.GetStr("{0}级开启", SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.leitaisai));
            m_leitai_ex.SetState(1, true, true);
        }
    }

    private void SetCrossStateBtn()
    {
        if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.CrossFight))
        {
            m_crossEx.SetState(0, true, true);
        }
        else
        {
            m_crossOpen.text = StrUtil.GetStr("{0}级开启", SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.CrossFight));
            m_crossEx.SetState(1, true, true);
        }
    }

    /// <summary>
    /// 主要用来更新擂台次数的
    /// </summary>
    public void UpdataArenPanel(ArenaTimeInformation timeInfo)
    {
        // Also writes the ladder count label, which ClosePanel of the ranked panel may later
        // overwrite with its own count.
        this.timeInfo = timeInfo;

        label_canChallengeCount.text = timeInfo.rankFightNum.ToString();

        int ringNum = timeInfo.ringNum;
        label_canRingCount.text = ringNum.ToString();

        label_canCross.text = timeInfo.crossCanFight.ToString();
    }

    /// <summary>
    /// Stores the summary, shows the ladder count and passes the arena level on to the summoner
    /// agent.
    /// </summary>
    public void UpdateArenaInfo(ArenaInformation minfo)
    {
        info = minfo;
        label_canChallengeCount.text = info.qualifyingCanCount.ToString();

        MainThread.instance.nguiManager.summonerAgent.SetArenaLevel(info.arenaLevel);

        int ringNum = minfo.ringNum;
        label_canRingCount.text = ringNum.ToString();
    }

    private void EnterRing()
    {
        if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.leitaisai))
        {
            UIRingNewMainPanel.Open(false);
        }
        else
        {
            // A locked ring only shows a hint with the unlock level, formatted into the "{0}级开启"
            // template.
            string label = StrUtil.GetStr("{0}级开启", SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.leitaisai));
            MainThread.instance.nguiManager.hintPanel.ShowHint(label, 0f);
        }
    }

    private void EnterQualifying()
    {
        if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.arena))
        {
            // Passes this panel so the ranked panel can write its remaining attempts back here on
            // close.
            UIArenaGamePanel.OpenRankPanel(this);
        }
        else
        {
            string label = StrUtil.GetStr("{0}级开启", SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.arena));
            MainThread.instance.nguiManager.hintPanel.ShowHint(label, 0f);
        }
    }

    /// <summary>
    /// 进入将乱斗
    /// </summary>
    private void EnterCross(UIItemEx ex)
    {
        // When cross fights are not open the click is ignored. When open but locked, only the
        // unlock-level hint is shown.
        if (uiCrossFightInfo.isOpenCross)
        {
            if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.CrossFight))
            {
                MainThread.instance.nguiManager.crossFightAgent.SendCrossInfo();
            }
            else
            {
                string label = StrUtil.GetStr("{0}级开启", SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.CrossFight));
                MainThread.instance.nguiManager.hintPanel.ShowHint(label, 0f);
            }
        }
    }

    protected override void OnDispose()
    {
        arenaAgentNew.RegisterArenaMainPanel(null);
    }

    /// <summary>
    /// 主界面天梯排名提示
    /// </summary>
    public void UpdateArenaIndictor(bool is_show)
    {
        // Returns quietly when no indicator object is assigned, so callers may invoke it
        // regardless.
        if (arena_indictor_GO == null)
        {
            return;
        }
        arena_indictor_GO.SetActive(is_show);
    }

    /// <summary>
    /// 主界面擂台提示
    /// </summary>
    public void UpdateRingIndictor(bool is_show)
    {
        if (ring_indictor_GO == null)
        {
            return;
        }
        ring_indictor_GO.SetActive(is_show);
    }

    public void UpataCrossFightIndictor(bool is_show)
    {
        if (cross_indictor_Go == null)
        {
            return;
        }
        cross_indictor_Go.SetActive(is_show);
    }
}
