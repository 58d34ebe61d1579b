/*
 * Drives the little-dragon entry screen. SetUp wires its buttons to a UILittleDragonPanel owner,
 * SetUpMyHeros and RefreshAddBuff fill the team and buff readouts from GameData and the
 * UILittleDragonManager singleton, and SetBtnState picks how the fight item looks. Pressing fight
 * passes through a series of checks: gold buff first, then gem buff, then an empty-slot check, and
 * only then is the enter-battle request sent through the agent. Moving to the rank, rule or buff
 * screens is left to main_panel.OptPanel. Closing plays an animation guarded by isPlayCloseAni and
 * then hands back to main_panel.ClosePanel.
 */
using UnityEngine;

public class LittleDragonEntryPanel : MonoBehaviour {

    public UISprite[] m_half_body;
    public UILabel m_my_gold_buff;
    public UILabel m_my_gem_buff;
    public UILabel m_hit_lable;
    public UIButton goto_fight_button;
    public UIButton goto_rank_button;
    public UIButton goto_rule_button;
    public UIButton goto_add_buff_button;
    public UIButton close_main_panel_button;
    public UILabel m_allFight;
    public GameObject m_endLabel;
    public UIItemEx m_itemZhuangTai;
    public GameObject m_timeGo;
    public UILabel m_textTime;

    [HideInInspector]
	public UILittleDragonPanel main_panel;

    static public float CLOSETIME = 0.3f;
    private bool isOpended;

    private bool isPlayCloseAni;

	/// <summary>
	/// This must run before any button is used, because every handler dereferences main_panel. Each
	/// onClick list is cleared before its handler is added, so calling SetUp again does not stack
	/// duplicate handlers. The fight item is wired through AddClick instead.
	/// </summary>
	public void SetUp(UILittleDragonPanel main_panel)
	{
		
        this.main_panel = main_panel;
		goto_rank_button.onClick.Clear();
		goto_rank_button.onClick.Add(new EventDelegate(ToRank));

		goto_rule_button.onClick.Clear();
		goto_rule_button.onClick.Add(new EventDelegate(ToRule));

        m_itemZhuangTai.AddClick(ToFight);

        SetBtnState();

        close_main_panel_button.onClick.Clear();
        close_main_panel_button.onClick.Add(new EventDelegate(CloseMainPanel));

        NGUIManager.PlayOpenAni(this.gameObject, "panel_ani_open");
	}

    public void SetUpMyHeros()
    {
        // The three portrait sprites are blanked first, so slots beyond the current battle role
        // count stay empty.
        for (int i = 0; i < 3; i++)
        {
            m_half_body[i].spriteName = null;
        }

        int battleRoleCount = GameData.instance.summoner.GetBattleRoleCnt();

        for (int i = 0; i < battleRoleCount; i++)
        {
            RoleData r_data = GameData.instance.summoner.GetBattleRoleDataByID(i);
            string half_picture = r_data.m_rolePrototype.halfPicture;
            UIHelper.SetUISpriteAtlas(m_half_body[i], half_picture);
        }

        m_allFight.text = GameData.instance.summoner.GetTeamCapacity().ToString();

        // The remaining-fights counter shows only when more than one fight is allowed, the
        // activity is running and fights remain. For example, max 3 with the activity on and 2
        // left shows "2". With max 1 the counter stays hidden whatever the count.
        int max_count = UILittleDragonManager.Instance.m_toFightMaxTime;

        if (max_count > 1)
        {
            if (UILittleDragonManager.Instance.m_IsActivityTime)
            {
                int count = UILittleDragonManager.Instance.m_toFightTime;
                if (count > 0)
                {
                    m_timeGo.SetActive(true);

                    m_textTime.text = count.ToString();
                }
                else
                {
                    m_timeGo.SetActive(false);
                }
            }
            else
            {
                m_timeGo.SetActive(false);
            }
            

        }
        else
        {
            m_timeGo.SetActive(false);
        }

    }

    /// <summary>
    /// The buff values are whole percentages that the agent has already rounded up when the status
    /// reply arrived. A rate of 0.25 therefore displays as "25%".
    /// </summary>
    public void RefreshAddBuff()
    {
        string str  = "{0}%";

        m_my_gold_buff.text = string.Format(str,UILittleDragonManager.Instance.gold_add_buff_value);
        m_my_gem_buff.text = string.Format(str,UILittleDragonManager.Instance.gem_add_buff_value);
    }

    public void BeginAddBuffNum()
    { 
    }

	/// <summary>
	/// The order of the checks matters. If there is no gold buff (neither reported by the server
	/// through m_IsAdd nor chosen locally through is_gold_add_buff), the buff hint and the add-buff
	/// panel open. If there is gold but no gem buff, the gem panel opens. Only with both does
	/// CheckFight run. Each sub-panel is SetUp before OptPanel switches to it.
	/// </summary>
	void ToFight(UIItemEx ex)
	{


        if (UILittleDragonManager.Instance.m_IsAdd || UILittleDragonManager.Instance.is_gold_add_buff)
        {
            if (UILittleDragonManager.Instance.m_IsAddGem || UILittleDragonManager.Instance.is_gem_add_buff)
            {
                CheckFight();
            }
            else
            {
                main_panel.add_gem_panel.SetUp(main_panel);
                ToGemBuff();
            }
        }
        else
        {
            main_panel.m_buff_hit.gameObject.SetActive(true);
            UIDrugBuffHit.OpenThisPane(main_panel.m_buff_hit);
            main_panel.add_buff_panel.SetUp(main_panel);
            ToAddBuff();
        }
        
	}

    void FightToAddBuff()
    {
        ToAddBuff();
    }

    /// <summary>
    /// When the hall agent reports an empty hero slot, a two-button confirm offers
    /// JumpToSummonerHall and EnterBattle as its callbacks. Otherwise the enter-battle request is
    /// sent straight away.
    /// </summary>
    public void CheckFight()
    {
        if (MainThread.instance.nguiManager.hallAgentNew.IHasEmpty())
        {
            string message = StrUtil.GetStr("您有未上阵英雄，是否需要添加出战英雄！");
            string cancle = StrUtil.GetStr("前往添加");
            string ok = StrUtil.GetStr("继续挑战");
            MainThread.instance.nguiManager.hintPanel.ShowComfirm(message, UIPanelHint.ComfirmType.OKAndCancel, JumpToSummonerHall, EnterBattle, cancle, ok);
        }
        else
        {
            EnterBattle();
        }
    }

    /// <summary>
    /// Closes the war studio and this dragon panel immediately and opens the summoner hall. It then
    /// registers OnSummorHallBack, so leaving the hall reopens the war studio on the small-dragon
    /// boss.
    /// </summary>
    void JumpToSummonerHall()
    {
        NGUIManager.instance.ClosePanelImmediate("WarStudioPanel");
        NGUIManager.instance.ClosePanelImmediate("UILittleDragonPanel");
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_SUMMONER, null);
        MainThread.instance.nguiManager.AddClose(OnSummorHallBack);
    }

    /// <summary>
    /// Acts only when the closing panel is a UIPanelSummonerHallNewTwo; in that case it reopens the
    /// war studio and returns true. Any other panel gets false and no action.
    /// </summary>
    public bool OnSummorHallBack(UIPanelBase p)
    {
        if (!(p is UIPanelSummonerHallNewTwo))
        {
            return false;
        }

        MainThread.instance.nguiManager.warStudioAgent.TaskOpenWarStudioPanel(WarStudioBossType.SmallDragonBoss);
        return true;
    }

    public void EnterBattle()
    {
        MainThread.instance.nguiManager.littleDragonAgent.OnSendEnterBattle();
    }

    void ToRank()
	{
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		main_panel.OptPanel(LittleDragonOptPanelType.EntryPanel,LittleDragonOptPanelType.RankPanel);
	}

	void ToRule()
	{
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		main_panel.OptPanel(LittleDragonOptPanelType.EntryPanel,LittleDragonOptPanelType.RulePanel);
	}

	public void ToAddBuff()
	{
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		main_panel.OptPanel(LittleDragonOptPanelType.EntryPanel,LittleDragonOptPanelType.AddBuffPanel);
	}

    public void ToGemBuff()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        main_panel.OptPanel(LittleDragonOptPanelType.EntryPanel,LittleDragonOptPanelType.AddGemPanel);
    }

    /// <summary>
    /// 打开主界面动画关闭方法
    /// </summary>
    void CloseMainPanel()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_close);
        // The close sound plays on every tap, but the guard lets only the first tap start the
        // animation. The OneHandle.Do callback clears the guard right before ImplClose. Both
        // locally chosen buff flags are reset, so the next fight press relies on the
        // server-reported m_IsAdd and m_IsAddGem.
        if(isPlayCloseAni)
        {
            return;
        }
        else
        { 
            UILittleDragonManager.Instance.is_gold_add_buff = false;
            UILittleDragonManager.Instance.is_gem_add_buff = false;
            isPlayCloseAni = true;
            NGUIManager.PlayOpenAni(this.gameObject, "panel_ani_close");
            OneHandle.Do(this.gameObject, (p) =>
            {
                isPlayCloseAni = false;
                ImplClose();
            });
        }

    }
    /// <summary>
    /// 关闭备案
    /// </summary>
    void ImplClose()
    { 
        // Hides this object and leaves the rest of the teardown to main_panel.ClosePanel.
        this.gameObject.SetActive(false);
        isOpended = false;
        main_panel.ClosePanel();
    }

    public void SetBtnState()
    {
        // The fight item uses state 0 when the activity runs and fights remain, state 1 when it
        // runs with none left, and state 2 outside the activity time.
        if (UILittleDragonManager.Instance.m_IsActivityTime)
        {
            if (UILittleDragonManager.Instance.m_toFightTime > 0)
            {
                m_itemZhuangTai.SetState(0, true, true);
                
            }
            else
            {
                m_itemZhuangTai.SetState(1, true, true);
            }

        }
        else
        {
            m_itemZhuangTai.SetState(2, true, true);

        }

    }
}
