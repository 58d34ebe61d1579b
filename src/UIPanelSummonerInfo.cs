/*
 * Runs the summoner info panel. InitImp wires the buttons once and sets up the bag and head
 * sub-panels hidden. UpdatePanel runs each time the panel is shown: it refreshes the title state,
 * registers the rename callback with SummonerAgent, hides the bag and fills every label. Name and
 * head changes come back through callbacks. The head picker calls OnUpdateHead after the server
 * accepts a new head, and SummonerAgent calls ResetSummonerName after a successful rename, which
 * reads the name from the rename dialog.
 */
using System;
using UnityEngine;

public class UIPanelSummonerInfo : UIPanelBase
{
	public GameObject obj_buttonMe;
	public UIButton button_gift;
	public UIButton button_setting;
	public UIButton button_bag;
	public UILabel label_id;
	public UILabel label_summonerName;
	public UILabel label_summonerLevel;
	public UILabel label_summonerExp;
	public UISprite sprtite_summonerIcon;
	public UIButton button_changeSummonerIcon;
	public UISprite sprite_exp;
	public UILabel label_capacity;
	public UILabel label_guild;
	public UILabel label_maxLevel;
	public UILabel label_arenaGrade;
	public UILabel label_title;
	public UIButton button_title;
    public UIBagInfo bagInfo;
    public UISummonerHead summonerHead;
	public UIItemEx m_toTitlePanelBtn;
	public GameObject m_newGo;
	public UISprite m_titleSpri;
	public UIButton m_haveTitle;
	public UIButton m_noTitleBtn;
	public UIButton m_exitGuildBtn;
	public UISprite m_vipNum0;
	public UISprite m_vipNum1;
	public UIButton m_checkVipBtn;
	public UIButton m_resetNameBtn;
	public UISummonerName m_setSummonerName;

	public UIItemEx m_langugeEx;
	public UIButton m_langugeBtn;
    protected override void InitImp(MainThread thread, object parms)
	{
		this.mainThread = thread;
        this.bagInfo.Init();
        this.bagInfo.Hide();
        this.isLayerOne = false;
        // OnUpdateHead is handed to the head picker so the icon here changes only after the server
        // confirms the new head.
        this.summonerHead.Init(OnUpdateHead);
        this.summonerHead.Hide();
        EventDelegate.Add(this.button_gift.onClick, onClickGift);
        EventDelegate.Add(this.closeButton.onClick, ClosePanel);
        EventDelegate.Add(this.button_setting.onClick, OpenSetting);
        EventDelegate.Add(this.button_bag.onClick, OpenBag);
        EventDelegate.Add(this.button_changeSummonerIcon.onClick, ChangeSummonerIcon);
		EventDelegate.Add(this.m_noTitleBtn.onClick,ToTitleName);
		EventDelegate.Add(this.m_haveTitle.onClick, ToTitleName);
        if (this.button_title != null) {
            this.button_title.gameObject.SetActive(false);
        }
		EventDelegate.Add(this.m_exitGuildBtn.onClick, OnExitGuild);
		EventDelegate.Add (m_checkVipBtn.onClick, OnCheckVip);
		EventDelegate.Add (m_resetNameBtn.onClick, OnSetName);
		EventDelegate.Add (m_langugeBtn.onClick, OnClickLangugeBtn);
	}
    private void OpHeroInfo()
    {
        NGUIManager.ShowAndHidePanelData showPanel = new NGUIManager.ShowAndHidePanelData();

        showPanel.panelName = UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW);
        showPanel.parms = null;
        showPanel.lastType = UIPanelName.PanelNameType.PANEL_SUMMONER_INFO;
        showPanel.lastParms = null;
        showPanel.shouldUpdate = true;
        mainThread.nguiManager.ShowPanelAndHidePanel(showPanel);
    }
    private void OnUpdateHead()
    {
        // If no picture name is found, the sprite name is cleared instead of keeping the old head.
        string spN = SummonerHeadPictrue.GetHeadPictureName(GameData.instance.summoner.iconId, 1);
        if (!string.IsNullOrEmpty(spN))
        {
            this.sprtite_summonerIcon.spriteName = spN;
        }
        else {
            this.sprtite_summonerIcon.spriteName = null;
        }
    }
	private void OpenTitle()
	{
		this.mainThread.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("common_1"), 0f);
	}

    private void ChangeSummonerIcon()
    {
        this.summonerHead.Show();
    }

	/// <summary>
	/// Shows a VIP level of one or two digits with one digit sprite each. For example, 12 uses
	/// sprites for '1' and '2', and 5 hides the second sprite. A level with more digits leaves both
	/// sprites unchanged.
	/// </summary>
	private void SetVipNum(int num)
	{
		string strNum = num.ToString ();

		if (strNum.Length == 1) {
			m_vipNum0.gameObject.SetActive(true);
			m_vipNum1.gameObject.SetActive (false);
			UIHelper.SetUISpriteTexture(this.m_vipNum0, "ui_shangdian_" + strNum, false, null);

		} else if (strNum.Length == 2) {
			m_vipNum0.gameObject.SetActive(true);
			m_vipNum1.gameObject.SetActive (true);
			UIHelper.SetUISpriteTexture(this.m_vipNum0, "ui_shangdian_" + strNum[0], false, null);
			UIHelper.SetUISpriteTexture(this.m_vipNum1, "ui_shangdian_" + strNum[1], false, null);
		}
	}

	private void OnCheckVip()
	{
		UIShopVipPowerShow.Open (null);
	}

	public void OnExitGuild()
	{
		string content = ClientCodeMessage.GetText ("guild_exitConfirm");
		// On OK, the confirm dialog runs gameGuildAgent.onExitGuild.
		NGUIManager.instance.hintPanel.ShowComfirm (content, UIPanelHint.ComfirmType.OKAndCancel, NGUIManager.instance.gameGuildAgent.onExitGuild, string.Empty);
	}
	/// <summary>
	/// Registered as the guild exit callback in UpdateGuild. When true is passed, the guild label
	/// is re-read from GameData.
	/// </summary>
	public void ChangeGuild(bool hasExit){
		if (hasExit) {
			UpdateGuild (GameData.instance.summoner.guildName);
		}
	}
	public void onClickGift()
	{
		NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GIFTPACKS), null, false);
	}

	private void OnSetName()
	{
		if (m_setSummonerName != null) {
			m_setSummonerName.Open ();
		}
	}
	private void OpenBag()
	{
        this.bagInfo.Show();
	}

	private void OpenSetting()
	{
		NGUIManager.ShowAndHidePanelData showPanel = new NGUIManager.ShowAndHidePanelData();
		showPanel.panelName = UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SYSTEM_SETTING);
		showPanel.parms = null;
		showPanel.lastType = UIPanelName.PanelNameType.PANEL_SUMMONER_INFO;
		showPanel.lastParms = null;
		showPanel.shouldUpdate = true;
		MainThread.instance.nguiManager.ShowPanelAndHidePanel(showPanel);
	}

	/// <summary>
	/// The rename callback is registered again on every show, replacing whatever SummonerAgent held
	/// before.
	/// </summary>
	public override void UpdatePanel(object parms)
	{
		UpDataTitle ();
        this.button_changeSummonerIcon.isEnabled = true;
        this.button_title.isEnabled = true;
		NGUIManager.instance.summonerAgent.SetResetNameCallback (new System.Action (ResetSummonerName));
        this.obj_buttonMe.SetActive(true);
        bagInfo.Hide();
        this.OnUpdateHead();
        UpdateSummonerInfo();
	}
	/// <summary>
	/// The exit callback is set only while the summoner is in a guild and is cleared otherwise. The
	/// exit button is hidden in both cases.
	/// </summary>
	private void UpdateGuild(string guildName){
		if (string.IsNullOrEmpty (guildName)) {
			NGUIManager.instance.gameGuildAgent.SetExitGuideCallback (null);
			this.label_guild.text = StrUtil.GetStr ("无");
		} else {
			NGUIManager.instance.gameGuildAgent.SetExitGuideCallback (ChangeGuild);
			this.label_guild.text = guildName;
		}
		this.m_exitGuildBtn.gameObject.SetActive(false);
	}
	/// <summary>
	/// Called from SummonerAgent after the server accepts the name. It reads the name the dialog
	/// still holds, then updates the label, GameData, the SDK name property and user info, and the
	/// battle player's name position.
	/// </summary>
	private void ResetSummonerName()
	{
		string name = m_setSummonerName.GetInputName ();
		this.label_summonerName.text = name;
		GameData.instance.summoner.SetUserName(name);
		NtUniSdk.Unity3d.SdkU3d.setPropStr("USR_NAME", name);
		UniSDKU3DManager.Instance.UpdateUserInfo(LMSdkChannelConst.USERINFO_DATATYPE_login_game);
		MainThread.instance.roleManager.battlePlayer.RefreshNamePosition ();

	}
	private void UpdateSummonerInfo()
	{
		SummonerDataMe summoner = GameData.instance.summoner;
        this.label_summonerName.text = summoner.name;
        this.label_id.text = summoner.id.idForShow.ToString();
        // English uses "lvl." as the level prefix; every other language uses "Lv".
        string levelShow = "Lv";
        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
        {
            levelShow = "lvl.";
        }
        this.label_summonerLevel.text = levelShow + summoner.level;
        this.label_capacity.text = summoner.GetTeamCapacity().ToString();
		this.UpdateGuild (summoner.guildName);
		SetVipNum (summoner.VipLevel);
		SetLangugeState ();
        // The arena grade shows the grade name, the "none" text if the arena level has no entry,
        // or the "not opened" text while the arena module is locked.
        if (SystemManager.CheckModuleOpened(SystemManager.SystemEnum.arena))
        {
            UIArenaGameInfo.DanReward arenaGrade = UIArenaGameInfo.GetInfoById(summoner.arenaLevel.ToString());
            if (arenaGrade != null)
            {
                this.label_arenaGrade.text = arenaGrade.name;
            }
            else
            {
                this.label_arenaGrade.text = StrUtil.GetStr("无");
            }

        }
        else
        {
            this.label_arenaGrade.text = StrUtil.GetStr("未开启");
        }

		string curLevelId = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(false);
        // A node id of "0" is treated as no cleared level and shows the "not cleared" text without
        // a lookup.
        var levelInfo = curLevelId == "0" ? null :MapLevelInfo.Get(curLevelId);
        if (levelInfo != null)
        {
            this.label_maxLevel.text = levelInfo.levelName;
        }
        else
        {
            this.label_maxLevel.text = StrUtil.GetStr("未通关");
        }
        string headPictureName = SummonerHeadPictrue.GetHeadPictureName(summoner.iconId, 1);
        UIHelper.SetUISpriteTexture(this.sprtite_summonerIcon, headPictureName);
        // upgradeExp is indexed by level, so it needs entries up to MAX_ROLE_LEVEL. For example,
        // with exp 600 against a threshold of 500, the fill is capped at 1 and the label reads
        // "600/500".
        if ((int)summoner.level <= Const.MAX_ROLE_LEVEL)
        {
            int exp = this.mainThread.roleManager.upgradeExp[(int)summoner.level];
            if (this.sprite_exp != null)
            {
                this.sprite_exp.fillAmount = ((long)summoner.exp > exp ? exp : summoner.exp) / (float)exp;
            }
            this.label_summonerExp.text = summoner.exp + "/" + exp;
        }
        else
        {
            if (this.sprite_exp != null)
            {
                this.sprite_exp.fillAmount = 1;
            }
            int exp = this.mainThread.roleManager.upgradeExp[Const.MAX_ROLE_LEVEL];
            this.label_summonerExp.text = summoner.exp + "/" + exp;
        }
    }
    /// <summary>
    /// Title button state 1 means a title is in use and its sprite is shown, 2 means titles are
    /// owned but none is used, and 0 means none is owned. The new marker appears while
    /// m_lastLockTitle has entries.
    /// </summary>
    public void UpDataTitle()
    {
		string name = GameData.instance.summoner.titleData.IsUseName();
		if (name == string.Empty) {
			if (GameData.instance.summoner.titleData.IsHaveTtielName ()) {
				m_toTitlePanelBtn.SetState (2, true, true);
			} else {
				m_toTitlePanelBtn.SetState (0, true, true);
			}
		} else {

			m_toTitlePanelBtn.SetState (1, true, true);
			m_haveTitle.normalSprite = TitileNameInfo.GetTitleInfo (name).titleURL;
		}
		if (mainThread.nguiManager.titileNameAgent.m_lastLockTitle.Count > 0) {
			m_newGo.SetActive (true);
		} else {
			m_newGo.SetActive (false);
		}
    }
	private void ToTitleName()
	{
        if (SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.TitleName))
        {
            UITtileNamePanelShow.OpenTitlePanel(this);
        }
        else
        {
            // Before the title module is open, a hint shows the level it needs.
            string str = string.Format(ClientCodeMessage.GetText("title_name_open"), SystemManager.GetModuleLevelCondition(SystemManager.SystemEnum.TitleName));
            MainThread.instance.nguiManager.hintPanel.ShowHint(str, 0.0f);
        }
	}

	//调整语言
	private void SetLangugeState()
	{
		// Always sets the language item to state 0, whatever language is in use.
		m_langugeEx.SetState (0,true,true);
	}
	private void OnClickLangugeBtn()
	{
		
		MainThread.instance.nguiManager.ShowPanel ("LangugeChage", null, false);
	}
	protected override void OnDispose()
	{
	}
	
}
