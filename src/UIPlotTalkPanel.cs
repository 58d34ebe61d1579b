/*
 * Shows one plot dialogue line at a time, with a portrait on the left or right and typewriter
 * text, and can also offer a main-city NPC module entry button. UpdatePanel takes the talk id and,
 * for NPC talks, the module data; DealTalk sets up the portrait, whose callback starts the typing.
 * A tap or AutoPlay reveals the full line, and after a delay ContinuePlay asks PlotManager for the
 * next line. Module talks skip that chain and close through SetDisappear, which stores a one-shot
 * callback that ClosePanel runs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class UIPlotTalkPanel : UIPanelBase
{

    /// <summary>
    /// The panel is in SHOW while the portrait appears, PLAY while typing, PLAYEND once the line is
    /// complete and HIDE after SetDisappear. Taps act only in PLAY and PLAYEND.
    /// </summary>
    private enum PlayPhase
    {
        SHOW = 0,
        PLAY = 1,
        PLAYEND = 2,
        HIDE = 3,
    };

    public UIPlotHeadItem leftItem;
    public UIPlotHeadItem rightItem;
    public UILabel contentLabel;
    public UISprite mask;
    public UISprite bgSp;
    // 主城NPC系统
    public UIButton m_moduleEntryBtn;
    public UILabel m_entryLabel;
    bool m_isModuleTalk = false;
    CityNpcController.NpcType m_npcModuleType = CityNpcController.NpcType.Talk_Npc;
    string m_moduleEntryName = string.Empty;
    string m_moduleParam = string.Empty;
    PlayPhase currentPhase = PlayPhase.HIDE;
    bool isCanClick = true;
    string currentTalk = string.Empty;
    int currentTalkIndex = 0;
    Action OnSetDisappearFun;
    /// <summary>
    /// Places the background at y -170 so that DealTalk can slide it up.
    /// </summary>
    protected override void InitImp(MainThread thread, object parms)
    {
        NGUIManager.instance.plotAgent.RegisterUI(this);
        shouldHideMainCam = false;
        EventDelegate.Add(m_moduleEntryBtn.onClick, OnOpenSysModule);
        mask.gameObject.SetActive(false);
        leftItem.SetSide(UIPlotHeadItem.HeadSide.Left);
        rightItem.SetSide(UIPlotHeadItem.HeadSide.Right);
        bgSp.gameObject.transform.localPosition = new Vector3(0f, -170f, 0f);
        Reset();
        defaultDepth = 100;
    }

    // 因错过剧情（战斗失败原路返回等）之后强制关闭剧情界面（fix）
    public void Exit()
    {
        // ClosePanel runs before the callback is cleared, so a pending SetDisappear callback still
        // fires while the panel is active. CancelInvoke drops any pending close or continue.
        if (this.gameObject.activeSelf)
            ClosePanel();
        CancelInvoke();
        OnSetDisappearFun = null;
    }

    /// <summary>
    /// parms must be an Array. Element 0 is the talk id; when there is more than one element,
    /// elements 1 to 3 are the NPC type, entry label and module parameter.
    /// </summary>
    public override void UpdatePanel(System.Object parms)
    {
        CancelInvoke();
        // 开箱子时，此界面放在主城开箱界面上面，所以要把它调到该界面的深度之上（模块界面不管它）
        if (m_moduleEntryBtn != null)
        {
            PanelDepth depth = new PanelDepth();
            depth.InitDefaultDepth(m_moduleEntryBtn.transform.parent.gameObject, true);
            depth.AddDepth(101);
            m_moduleEntryBtn.gameObject.SetActive(false);
        }

        m_isModuleTalk = false;
        Array prms = (Array)parms;
        string talkid = string.Empty;
        if (prms.Length > 0)
        {
            talkid = (string)prms.GetValue(0);
        }

        TalkTable.TalkInfo talkinfo = TalkTable.Get(talkid);
        // A missing talk still advances the plot and lifts the game pause unless a transition is
        // playing.
        if (talkinfo == null)
        {
            Debuger.LogError("没有此对话。talk表有问题：" + talkid);
            ContinuePlay();
            if (!MainTime.instance.IsGuoChangePlaying())
                MainTime.instance.ResumeGamePause();
            return;
        }


        // Forces the battle player to idle, except while a skill is in effect or while the
        // controller is in the state named by the literal.
        if (MainThread.instance.roleManager.battlePlayer != null &&
            MainThread.instance.roleManager.battlePlayer.baseController != null
            && MainThread.instance.roleManager.battlePlayer.skillAgent != null
            && !MainThread.instance.roleManager.battlePlayer.skillAgent.SkillEffecting()
            && MainThread.instance.roleManager.battlePlayer.baseController.controller.GetCurStateName() != "出生"
            )
            MainThread.instance.roleManager.battlePlayer.baseController.controller.ForceMeDaiji();

        DealTalk(talkinfo);

        // 主城NPC系统，显示系统功能入口按钮
        m_npcModuleType = CityNpcController.NpcType.Talk_Npc;
        m_moduleEntryName = string.Empty;
        m_moduleParam = string.Empty;
        // The entry button appears 0.3 s later through SetModuleData.
        if (prms.Length > 1)
        {
            m_npcModuleType = (CityNpcController.NpcType)prms.GetValue(1);
            m_moduleEntryName = (string)prms.GetValue(2);
            m_moduleParam = (string)prms.GetValue(3);
            m_isModuleTalk = true;
            Invoke("SetModuleData", 0.3f);
        }
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
        HUDRoot.tapRecognizer.EventMessageTarget = gameObject;
        // Taps are ignored until ResetCanClick runs 0.5 s later.
        isCanClick = false;
        Invoke("ResetCanClick", 0.5f);

        //发剧情点击自动完成命令
        if (AutoPlayManage.instance.m_isTestRobot)
        {
            // The string form of StartCoroutine is used so that StopCoroutine("AutoPlay") can stop
            // a run left over from the previous line.
            StopCoroutine("AutoPlay");
            StartCoroutine("AutoPlay");
        }
    }

    /// <summary>
    /// For the test robot, does after one second what OnTap does, without the isCanClick check.
    /// </summary>
    IEnumerator AutoPlay()
    {
        yield return new WaitForSeconds(1f);
        switch (currentPhase)
        {
            case PlayPhase.PLAY:
                contentLabel.text = currentTalk;
                EndPlay();
                break;
            case PlayPhase.PLAYEND:
                CancelInvoke("ContinuePlay");
                if (m_isModuleTalk)
                {
                    m_moduleEntryBtn.gameObject.SetActive(false);
                    SetDisappear();
                }
                else
                    ContinuePlay();
                break;
        }
    }

    void ResetCanClick()
    {
        isCanClick = true;
    }

    void Reset()
    {
        leftItem.Reset();
        rightItem.Reset();
        contentLabel.text = string.Empty;
    }

    /// <summary>
    /// roleId "-1" uses the battle player's name, or a fixed string when that name is empty; "-2"
    /// uses the player's prototype name. A name that is still empty is looked up in RolePrototype
    /// by roleId.
    /// </summary>
    void DealTalk(TalkTable.TalkInfo info)
    {
        currentPhase = PlayPhase.SHOW;
        string name = info.name;

        if (info.roleId == "-1")
        {
            if (string.IsNullOrEmpty(MainThread.instance.roleManager.battlePlayer.name))
            {

                name = StrUtil.GetStr("召唤师");
            }
            else
            {
                name = MainThread.instance.roleManager.battlePlayer.name;
            }

        }
        else if (info.roleId == "-2")
        {
            name = MainThread.instance.roleManager.battlePlayer.prototype.name;
        }

        if (string.IsNullOrEmpty(name)) {
            RolePrototype proto = RolePrototype.Get(info.roleId);
            if (proto != null) {
                name = proto.name;
            }
            else {
                Debuger.LogError("半身像角色名称为空！对话id：" + info.id);
            }
        }

        currentTalk = info.content;
        currentTalkIndex = 0;

        // pos "0" lights the left portrait and "1" the right one, and PlayCharacter goes to
        // SetShow as the callback that starts typing. Any other pos ends the line at once.
        if (info.pos == "0")
        {
            leftItem.SetBright();
            rightItem.SetDark();
            leftItem.SetShow(info.type, info.roleId, PlayCharacter, name);
        }
        else if (info.pos == "1")
        {
            rightItem.SetBright();
            leftItem.SetDark();
            rightItem.SetShow(info.type, info.roleId, PlayCharacter, name);
        }
        else
        {
            Debuger.LogError("这种对话必须要有头像位置：" + info.id);
            EndPlay();
        }
        // The background slides from y -170 to 0 over 0.3 s, and only while the label is empty.
        if (contentLabel.text == string.Empty)
        {
            bgSp.gameObject.transform.localPosition = new Vector3(0f, -170f, 0f);
            TweenPosition.Begin(bgSp.gameObject, 0.3f, Vector3.zero);
        }
    }

    void SetModuleData()
    {
        m_moduleEntryBtn.gameObject.SetActive(true);
        m_entryLabel.text = m_moduleEntryName;
    }

    /// <summary>
    /// Talk, bounty and mail NPC types open nothing. Every type plays the button sound and closes
    /// the talk.
    /// </summary>
    void OnOpenSysModule()
    {
        switch (m_npcModuleType)
        {
            case CityNpcController.NpcType.Talk_Npc:
                break;
            case CityNpcController.NpcType.BOUNTY_NPC:
                break;
            case CityNpcController.NpcType.MAIL_NPC:
                break;
            case CityNpcController.NpcType.ARENA_NPC:
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_ARENA_QUALITY);
                break;
            case CityNpcController.NpcType.GUILD_NPC:
                NGUIManager.instance.gameGuildAgent.sendGuildInfoForOpen();
                break;
            case CityNpcController.NpcType.EQUIP_NPC:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_EQUIP_INFO));
                break;
            case CityNpcController.NpcType.RUNE_NPC:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_RUNE));
                break;
            case CityNpcController.NpcType.GEM_BOX_NPC:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW));
                break;
            case CityNpcController.NpcType.SHOP_SECRET_NPC:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SHENMI_SHOP));
                break;
            case CityNpcController.NpcType.SHOP_ACTIVITY_NPC:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SHOP));
                break;
            case CityNpcController.NpcType.OPERATE_NPC:
                NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_OPERATINGACTIVITIES), m_moduleParam);
                break;
            case CityNpcController.NpcType.SpringDrop_NPC:
                NGUIManager.instance.springDropAgent.SendGetSpringWordInfoReq(true);
                break;
        }
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        m_moduleEntryBtn.gameObject.SetActive(false);
        SetDisappear();
    }

    /// <summary>
    /// In PLAY, shows the whole line and ends typing. In PLAYEND, cancels the timed continue and
    /// then either closes a module talk or moves on at once.
    /// </summary>
    public void OnTap(TapGesture gesture)
    {
        if (!isCanClick) return;
        switch (currentPhase)
        {
            case PlayPhase.PLAY:
                contentLabel.text = currentTalk;
                EndPlay();
                break;
            case PlayPhase.PLAYEND:
                CancelInvoke("ContinuePlay");
                if (m_isModuleTalk)
                {
                    m_moduleEntryBtn.gameObject.SetActive(false);
                    SetDisappear();
                }
                else
                    ContinuePlay();
                break;
        }
    }

    void PlayCharacter() //剧情出现时播放一次，播放到本次结束为止
    {
        currentPhase = PlayPhase.PLAY;
        // Typing starts 0.3 s after this call and takes one step every 0.05 s.
        InvokeRepeating("ShowCharacter", 0.3f, 0.05f);
    }

    /// <summary>
    /// Appends one character per tick. An NGUI markup run from "[" to the next "[-]" is appended
    /// whole, so partial tags never show. For "a[ff0000]red[-]b" at index 1, "[-]" is found at 12,
    /// a substring of length 12 - 1 + 3 = 14 is added, and the index jumps to 15. A "[" with no
    /// later "[-]" is typed as a plain character.
    /// </summary>
    void ShowCharacter()
    {
        if (currentTalkIndex < currentTalk.Length)
        {
            var word = currentTalk[currentTalkIndex].ToString();
            if (word == "[")
            {
                var index = currentTalk.IndexOf(@"[-]", currentTalkIndex);
                if (index == -1)
                {
                    currentTalkIndex = currentTalkIndex + 1;
                    contentLabel.text = contentLabel.text + word;
                }
                else
                {
                    word = currentTalk.Substring(currentTalkIndex, index - currentTalkIndex + 3);
                    contentLabel.text = contentLabel.text + word;
                    currentTalkIndex = index + 3;
                }
            }
            else
            {
                currentTalkIndex = currentTalkIndex + 1;
                contentLabel.text = contentLabel.text + word;
            }
        }
        else
        {
            EndPlay();
        }
    }

    /// <summary>
    /// Waits 0.15 s per character index reached. A fully typed 20-character line waits 3 s, while a
    /// tap after 4 characters waits 0.6 s, because revealing the text does not advance
    /// currentTalkIndex.
    /// </summary>
    private void EndPlay()
    {
        currentPhase = PlayPhase.PLAYEND;
        CancelInvoke("ShowCharacter");
        Invoke("ContinuePlay", currentTalkIndex * 0.15f);
    }

    /// <summary>
    /// Module talks never advance on their own; they wait for a tap or the entry button.
    /// </summary>
    void ContinuePlay()
    {
        if (m_isModuleTalk)
            return;
        PlotManager.Play();
        contentLabel.text = string.Empty;
    }

    //设置此界面渐消失，消失后的回调（如果此时界面还在剧情中则不影响）
    public void SetDisappear(Action action = null)
    {
        // The slide-out runs once per HIDE phase. The screen mask is always hidden, and ClosePanel
        // is always scheduled 0.5 s later, which runs the stored callback.
        contentLabel.text = string.Empty;
        // If a callback is already waiting, the plot is cancelled and both the old and the new
        // callback are dropped.
        if (OnSetDisappearFun != null)
        {
            Debuger.LogError("UIPlotTalkPanel SetDisappear时覆盖了原来的回调 OnSetDisappearFun");
            PlotManager.CancelPlot();//容错
            OnSetDisappearFun = null;
            action = null;//必须在OnSetDisappearFun = null;之后
        }
        OnSetDisappearFun = action;

        if (currentPhase != PlayPhase.HIDE)
        {
            currentPhase = PlayPhase.HIDE;
            TweenPosition.Begin(bgSp.gameObject, 0.3f, new Vector3(0f, -170f, 0f));
            leftItem.SetDisappear();
            rightItem.SetDisappear();
        }

        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
        Invoke("ClosePanel", 0.5f);
    }

    public override void ClosePanel()
    {
        // The callback is cleared after it runs, so it fires at most once per SetDisappear.
        Reset();
        base.ClosePanel();
        if (OnSetDisappearFun != null)
        {
            OnSetDisappearFun();
            OnSetDisappearFun = null;
        }
    }
}
