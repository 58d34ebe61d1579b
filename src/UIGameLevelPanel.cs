/*
 * Battle HUD panel that holds the head, deputy, skill bars, progress, timer and tip widgets, and
 * switches them per level type. Awake sets a static instance that dispose clears. InitImp
 * registers the panel with the battle agent and applies any visibility requested earlier through
 * StartVaild and IsVisible. The guide region runs coroutines that pause the game and mask the
 * screen, unlock skill slots with effects, and then resume the game.
 */
using PackTool;
using System.Collections;
using UnityEngine;

public class UIGameLevelPanel : UIPanelBase
{
    /// <summary>
    /// StartVaild marks that IsVisible should be applied once InitImp runs. OnDispose resets both.
    /// </summary>
    public static bool StartVaild = false;
    public static bool IsVisible = false;

    public static UIGameLevelPanel instance = null;

    public UIGameHead head;
    public UIGameFuj fujiang;
    public UIGameJiNeng jinengTouch;
    public UIGameJiNeng jinengJoystick;
    public UIGameJinDu jindu;
    public UIGameTime towerTime;
    public UIGameEnemy enemy;
    public UIGameDialogue dialogue;
    public UIGameFenshu markObj;
    public UIGameTitleBegin titleBegin;
    public UIGameBossAppearTishi appearTishi;
    public UISprite background_di;

    private RoleManager roleManager;
    private UIGameBattle battleAgent;

    public UIAutoBattleAskTips m_autoBattleAskTips;
    public GameObject aniStart;
    public GameObject aniTimeOut;
    public UIPanel uiEffectPlanel;

    /// <summary>
    /// Not stored in the scene. Awake points it at jinengTouch, and most skill-bar calls in this
    /// panel go through it.
    /// </summary>
    [System.NonSerialized]
    public UIGameJiNeng jineng;

    public UIGameMoba m_moba;
    public GameObject m_friendTeamTipsObj;  //组队关卡好友tips

    public void SetFriendTeamTipsActive(bool active)
    {
        if (m_friendTeamTipsObj != null)
        {
            m_friendTeamTipsObj.SetActive(active);
        }
    }

    void Awake()
    {
        instance = this;

        jineng = jinengTouch;
    }

    /// <summary>
    /// Unregisters from the battle agent by passing null, and clears the static state so that a
    /// later panel starts fresh.
    /// </summary>
    protected override void OnDispose()
    {
        StartVaild = false;
        IsVisible = false;

        if (battleAgent != null)
        {
            battleAgent.InitGLPanel(null);
        }
        instance = null;
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;

        roleManager = mainThread.roleManager;
        
        isLayerOne = false;

        shouldHideMainCam = false;

        battleAgent = mainThread.nguiManager.battleAgent;
        battleAgent.InitGLPanel(this);

        // A visibility requested before the panel existed is applied once, and then the request is
        // cleared.
        if (StartVaild)
        {
            StartVaild = false;
            gameObject.SetActive(IsVisible);
        }
    }

    /// <summary>
    /// Guide levels hide the skill bar, background and timer. Other levels show the deputy and
    /// skill bar and hide the timer's offset. In guild boss levels both bars are hidden; in all
    /// others the bar is initialised.
    /// </summary>
    public override void UpdatePanel(object parms)
    {
        BackFirstState();
        MapLevelInfo.LevelType levelType = LevelLogicManage.instance.GetLevelType();
        m_autoBattleAskTips.gameObject.SetActive(false);
        if (m_moba != null)
        {
            m_moba.Init();
        }
        if (m_friendTeamTipsObj != null)
        {
            m_friendTeamTipsObj.SetActive(false);
        }
        if (levelType == MapLevelInfo.LevelType.YinDao) //引导关
        {
            jineng.gameObject.SetActive(false);
            background_di.gameObject.SetActive(false);
            towerTime.gameObject.SetActive(false);
            head.Init(roleManager);
            fujiang.Init();
        }
        else
        {
            fujiang.gameObject.SetActive(true);
            jineng.gameObject.SetActive(true);
            towerTime.offset.SetActive(false);
            int playerType = head.Init(roleManager);
            fujiang.Init();
            if (levelType == MapLevelInfo.LevelType.GuildBoss)
            {
                jinengJoystick.gameObject.SetActive(false);
                jinengTouch.gameObject.SetActive(false);
            }
            else
            {
                // head.Init returns the player type passed to the bar, and panel type 0 means
                // GLPanel. Both bars reset their level-1 guide flag, not only the one in use.
                jineng.Init(playerType, 0);                
                jinengTouch.InitSkillGuideOnLevel1();
                jinengJoystick.InitSkillGuideOnLevel1();
            }
             
            // Only non-guide levels set up the progress bar with the level type.
            jindu.Init((int)levelType);
        }
    }

    /// <summary>
    /// Shows the timer and its offset, which reverses the offset hidden in UpdatePanel. SetLeftTime
    /// does the same.
    /// </summary>
    public void InitTime(int time)
    {
        if (!towerTime.gameObject.activeSelf)
        {
            towerTime.gameObject.SetActive(true);
        }
        towerTime.offset.gameObject.SetActive(true);
        towerTime.InitTime(time);
    }

    public void SetLeftTime(int time)
    {
        if (!towerTime.gameObject.activeSelf)
        {
            towerTime.gameObject.SetActive(true);
        }
        towerTime.offset.gameObject.SetActive(true);
        towerTime.SetLeftTime(time);
    }

    /// <summary>
    /// InitRing and InitRune are identical: they hide progress and combo, then pass the deputy to
    /// the auto-battle prompt.
    /// </summary>
    public void InitRing()
    {
        jindu.gameObject.SetActive(false);
        fujiang.comboParent.SetActive(false);

        m_autoBattleAskTips.Show(fujiang);
    }

    public void InitRune()
    {
        jindu.gameObject.SetActive(false);
        fujiang.comboParent.SetActive(false);

        m_autoBattleAskTips.Show(fujiang);
    }

    /// <summary>
    /// Formats seconds as m:ss, padding minutes below 10 to two digits. For example, 125 gives m 2
    /// and sec 5, so "02:05", and 600 gives "10:00".
    /// </summary>
    string EditTimeText(int time)
    {
        string s = string.Empty;
        int m = time / 60;
        int sec = time % 60;
        if (m < 10)
        {
            if (sec == 0)
                s = "0" + m + ":00";
            else if (sec > 0 && sec < 10)
                s = "0" + m + ":0" + sec;
            else
                s = "0" + m + ":" + sec;
        }
        else
        {
            if (sec == 0)
                s = m + ":00";
            else if (sec > 0 && sec < 10)
                s = m + ":0" + sec;
            else
                s = m + ":" + sec;
        }
        return s;
    }

    public void SetAutoPlayBtn(int state)
    {
        fujiang.SetAutoPlayButtonState(state);
    }

    public void AutoPlayGuide()
    {
        fujiang.ShowAutoPlayGuide();
    }

    public void PlayUIEffect(string effectName, Vector3 pos, float destroyTime)
    {
        if (uiEffectPlanel != null)
        {
            UIHelper.CreateUIEff(uiEffectPlanel, effectName, pos, destroyTime);
        }
    }

    #region 开始动画
    public void PlayStartAni()
    {
        StartCoroutine(CoStopStartAni());
    }

    public void StopStartAni()
    {
        //开始动画
        aniStart.SetActive(false);
        //退出战斗 check box 自动战斗。
        if (m_autoBattleAskTips != null)
        {
            m_autoBattleAskTips.TimeOutClose();
        }
    }

    IEnumerator CoStopStartAni()
    {
        // Turning it off and on again restarts the animation on every call. After 4 s,
        // StopStartAni hides it and closes the auto-battle prompt.
        aniStart.SetActive(false);
        aniStart.SetActive(true);
        yield return new WaitForSeconds(4.0f);
        StopStartAni();
    }
    #endregion

    #region 挑战时间到
    public void PlayTimeOutAni()
    {
        StartCoroutine(CoPlayTimeOutAni());
    }

    public void StopTimeOutAni()
    {
        aniTimeOut.SetActive(false);
    }

    IEnumerator CoPlayTimeOutAni()
    {
        UIPlayTweenEx tween = aniTimeOut.GetComponent<UIPlayTweenEx>();
        aniTimeOut.SetActive(true);
        // Resetting before Play restarts the tween from its start each time. The object is hidden
        // after 4 s.
        tween.ResetToBeginning();
        tween.Play(true);
        yield return new WaitForSeconds(4.0f);
        StopTimeOutAni();
    }
    #endregion

    #region 新手指引
    /// <summary>
    /// Runs when guide "103" is unfinished or plot debugging is on. It records "103" as finished at
    /// once; that is the guide SetSkillIcon checks for the team slot.
    /// </summary>
    public void OpenAssembleSkill()
    {
        if (UIGuideCheckFinish.IsUnfinishGuide("103") || ComGMTest.s_plotDebug)
        {
            HudManager.ShowGuideMaskTips("1019", 1, -1, string.Empty, ShowAssembleSkillGuide);
            NGUIManager.instance.uiGuideAgent.SendGuideFinishedRecord("103");
        }
    }

    void ShowAssembleSkillGuide()
    {
        StartCoroutine("ShowAssembleSkillGuideLogic");
    }

    /// <summary>
    /// Pauses everything but animations, masks the screen and spawns the unlock effect at the
    /// player. After 0.2 s it triggers the team slot effect, and after 1 s more it resumes and
    /// unmasks before the tip for the input type.
    /// </summary>
    IEnumerator ShowAssembleSkillGuideLogic()
    {
        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }

        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
        PrefabLoad.Load("xuzhang_kaiqijineng", LoadMainRoleEffectEnd, null);
        yield return new WaitForSeconds(0.2f);
        jineng.jineng[UIGameJiNeng.TEAM_SKILL].SetEffect(null);
        
        yield return new WaitForSeconds(1.0f);

        if (MainTime.instance.IsGamePause())
        {
            //防止教学开始时暂停无法取消问题
            MainTime.instance.ResumeGamePause();
        }
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);

        if (RoleInput.IsTouchInput)
        {
            HudManager.ShowGuideMaskTips("1022", 1, -1, string.Empty, null);
        }
        else
        {
            HudManager.ShowGuideMaskTips("1023", 1, -1, string.Empty, null);
        }
    }

    public void SetDuosanSkillActive()
    {
        jineng.SetDuosanSkillActive();
    }

    public void SetZhongjiActive()
    {
        jineng.SetZhongjiActive();
    }

    /// <summary>
    /// Starts true. ClosePlayerSkills can set it false, and OpenPlayerAllSkills sets it back.
    /// </summary>
    bool m_openAllSkillsOnYindao = true;
    public bool IsOpenAllSkillsOnYindao()
    {
        return m_openAllSkillsOnYindao;
    }

    /// <summary>
    /// SetSkillsActive(false) still leaves the normal-attack slot shown on non-touch input.
    /// </summary>
    public void ClosePlayerSkills(bool isOpenAllSkill = false)
    {
        m_openAllSkillsOnYindao = isOpenAllSkill;
        jineng.SetSkillsActive(false);
    }

    public void OpenPlayerAllSkills()
    {
        m_openAllSkillsOnYindao = true;
        StartCoroutine(OpenPlayerAllSkillLogic());
    }

    /// <summary>
    /// Load callback that places the effect at the battle player's position. A null result is
    /// logged and ignored.
    /// </summary>
    void LoadMainRoleEffectEnd(GameObject go, object para)
    {
        if (go == null)
        {
            Debuger.LogError("没找到新手关技能全开特效：xuzhang_kaiqijineng");
            return;
        }
        BaseRole mainRole = MainThread.instance.roleManager.battlePlayer;
        if(mainRole != null) {
            go.transform.position = mainRole.transform.position;
        }
    }

    /// <summary>
    /// Same pause-and-mask pattern as the team skill guide. After 0.2 s the bar is shown and slots
    /// 0–2 are set lockable. Their effects then fire 0.3 s and 0.2 s apart, and after 1 s the game
    /// resumes.
    /// </summary>
    IEnumerator OpenPlayerAllSkillLogic()
    {
        if (!MainTime.instance.IsGamePause())
        {
            MainTime.instance.SetGamePauseButAni();
        }

        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
        PrefabLoad.Load("xuzhang_kaiqijineng", LoadMainRoleEffectEnd, null);
        SndManage.PlayGameEventSnd(SndManage.GameEventSndType.op_level00_skillTeach);
        yield return new WaitForSeconds(0.2f);
        jineng.SetSkillsActive(true);
        jineng.jineng[0].SetState(UIJiNengItem.State.lockable);
        jineng.jineng[1].SetState(UIJiNengItem.State.lockable);
        jineng.jineng[2].SetState(UIJiNengItem.State.lockable);
        jineng.jineng[0].SetEffect(null);
        yield return new WaitForSeconds(0.3f);
        jineng.jineng[1].SetEffect(null);
        yield return new WaitForSeconds(0.2f);
        jineng.jineng[2].SetEffect(null);
        yield return new WaitForSeconds(1.0f);
        
        if (MainTime.instance.IsGamePause())
        {
            MainTime.instance.ResumeGamePause();
        }
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
    }

    void SkillLogicFirstEnd()
    {
        StartCoroutine(newPlayerOpenSkill());
    }

    IEnumerator newPlayerOpenSkill()
    {
        yield return new WaitForSeconds(0.3f);
        // Writes the state field directly rather than through SetState, then plays the guide
        // effect on slot 2. It waits 1.5 s before resuming and unmasking.
        jineng.jineng[2].state = UIJiNengItem.State.zhiyin;
        jineng.jineng[2].PlayEffects("Fx_Ui_xinshouzhiyin", 3015);
        yield return new WaitForSeconds(1.5f);

        if (MainTime.instance.IsGamePause())
        {
            MainTime.instance.ResumeGamePause();
        }
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
    }

    //刷新界面但是游戏结束没有刷新的最后一步。
    void BackFirstState()
    {
        fujiang.UIDefense.gameObject.SetActive(false);
    }
    #endregion

    public void ShowLevelBattleButton()
    {
        fujiang.ShowLevelBattleButton();
    }
}
