/*
 * In-battle settings panel that stops the game while open. From it the player can continue, leave
 * the battle, switch music and sound on or off, set their volumes and choose touch or joystick
 * input. InitImp wires the buttons, toggles and sliders to their handlers. UpdatePanel, run on
 * opening, stops the game, records the open time and loads the stored audio settings into the
 * controls. Leaving asks for confirmation and then ends the battle in a way that depends on the
 * level type, and every close adds the real time spent open to the level's pause total.
 */
using UnityEngine;

public class UIGameBattleSetting : UIPanelBase
{
	public UIButton m_continueBtn;
	public UIButton m_exitBtn;
	public UIItemEx m_exitItem;

	public UIToggle m_musicSwitch;
	public UIToggle m_soundSwitch;
	public UISliderStyle1 m_musicSlider;
	public UISliderStyle1 m_soundSlider;

    public UIButton m_touchModeBtn;
    public UIButton m_joystickModeBtn;
    public UIItemEx m_touchItem;
    public UIItemEx m_joystickItem;
	private float m_openTime;

	/// <summary>
	/// ClosePanel records the pause time first; only then is the game stop set by UpdatePanel
	/// lifted.
	/// </summary>
	public void OnContinue()
	{
		ClosePanel();
		MainTime.instance.SetGameStop(false);
	}
    /// <summary>
    /// 战斗失败（自己退出）
    /// </summary>
    private void OnLeaveBattle()
    {
        // Runs only from the confirm dialog opened by OnExit. MOBA levels report failure through
        // LevelLogicMoba and SuoYaoTa opens its end screen. A rune fight room marks the result as
        // sent and requests a rune-over with false. Every other level is set to Lost before
        // ChangeZhucheng(null) is called.
        ClosePanel();
        if (LevelLogicManage.instance.IsMobaLevel() && LevelLogicMoba.instance != null)
        {
            LevelLogicMoba.instance.SetLevelFail();
        }
        else if(LevelLogicManage.instance.IsSuoYaoTa()){
            SuoYaoTaEnd.Open();
            ClosePanel();
        }
        else
        {
            if (ArenaManager.arenaRoomMode == ArenaMode.RuneFightRoom)
            {
                // The cast requires the current logic to be a LevelLogicBossRune whenever the
                // arena mode is RuneFightRoom; any other type throws InvalidCastException.
                LevelLogicBossRune rune = (LevelLogicBossRune)LevelLogicManage.instance.m_curlogic;
                rune.mAlreadySendResult = true;
                MainThread.instance.nguiManager.warStudioAgent.RequestRuneOver(false);
            }
            else
            {
                LevelLogicManage.instance.SetState(LevelLogicManage.State.Lost);
                MainThread.instance.ChangeZhucheng(null);
            }
        }
    }

	public void OnExit()
	{
		// While roomManager.isYinDaoType is set, leaving is refused with a hint and no dialog
		// opens. UpdatePanel shows the exit button as disabled in the same case.
		if(MainThread.instance.roomManager.isYinDaoType)
		{
            ClientCodeMessage.DefaultHint("zhandou_yindao_leave");
			return;
		}
        string text = string.Empty;
        if (LevelLogicManage.instance.IsMobaLevel())
        {
            text = ClientCodeMessage.GetText("zhandou_moba_leave");
        }
        else
        {
            text = ClientCodeMessage.GetText("zhandou_3");
        }
		NGUIManager.instance.hintPanel.ShowComfirm(text, UIPanelHint.ComfirmType.OKAndCancel, OnLeaveBattle,string.Empty);
	}

	public void OnMusicSwitch()
	{
		// Each slider is disabled exactly when its switch is off.
		SysSettingLoader.SetMusicOpen(m_musicSwitch.value);
		if(m_musicSwitch.value)
		{
			m_musicSlider.disable = false;
		}
		else
		{
            m_musicSlider.disable = true;
		}
	}

	public void OnSoundSwitch()
	{
        SysSettingLoader.SetSoundOpen(m_soundSwitch.value);
        if (m_soundSwitch.value)
        {
            m_soundSlider.disable = false;
        }
        else
        {
            m_soundSlider.disable = true;
        }
	}

	public void OnMusicChange()
	{
        SysSettingLoader.SetMusicVolume(m_musicSlider.valueEx);
	}

	public void OnSoundChange()
	{
        SysSettingLoader.SetSoundVolume(m_soundSlider.valueEx);
	}

    /// <summary>
    /// The switch happens only when touch is not already active, so a repeated click merely
    /// refreshes the highlights. If isYinDaoType is set and IsOpenAllSkillsOnYindao is false,
    /// ClosePlayerSkills(false) runs after the switch.
    /// </summary>
    public void OnTouchMode()
    {
        if (!RoleInput.IsTouchInput)
        {
            RoleInput.ChangeInputType();
            if (MainThread.instance.roomManager.isYinDaoType && !NGUIManager.instance.battleAgent.GLPanel.IsOpenAllSkillsOnYindao())
            {
                NGUIManager.instance.battleAgent.GLPanel.ClosePlayerSkills(false);
            }
        }
        SetInputState();
    }

    public void OnJoystickMode()
    {
        if (RoleInput.IsTouchInput)
        {
            RoleInput.ChangeInputType();
            if (MainThread.instance.roomManager.isYinDaoType && !NGUIManager.instance.battleAgent.GLPanel.IsOpenAllSkillsOnYindao())
            {
                NGUIManager.instance.battleAgent.GLPanel.ClosePlayerSkills(false);
            }
        }
        SetInputState();
    }

    /// <summary>
    /// Highlights the button of the active input mode and dims the other one.
    /// </summary>
    private void SetInputState()
    {
        if (RoleInput.IsTouchInput)
        {
            m_touchItem.SetState((int)UIItemEx.ItemExState.BattleSettngToggle, true, true);
            m_joystickItem.SetState((int)UIItemEx.ItemExState.BattleSettngToggle_noactive, true, true);
        }
        else
        {
            m_touchItem.SetState((int)UIItemEx.ItemExState.BattleSettngToggle_noactive, true, true);
            m_joystickItem.SetState((int)UIItemEx.ItemExState.BattleSettngToggle, true, true);
        }
    }

	////////////////////// main loop
	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;
		shouldHideMainCam = false;
		EventDelegate.Add(m_continueBtn.onClick, OnContinue);
		EventDelegate.Add(m_exitBtn.onClick, OnExit);
		EventDelegate.Add(m_musicSwitch.onChange, OnMusicSwitch);
		EventDelegate.Add(m_soundSwitch.onChange, OnSoundSwitch);
		EventDelegate.Add(m_musicSlider.onChange, OnMusicChange);
		EventDelegate.Add(m_soundSlider.onChange, OnSoundChange);
        EventDelegate.Add(m_touchModeBtn.onClick, OnTouchMode);
        EventDelegate.Add(m_joystickModeBtn.onClick, OnJoystickMode); 
	}

	/// <summary>
	/// Runs each time the panel opens. It stops the game if it is not already stopped and starts
	/// the pause timer used by ClosePanel.
	/// </summary>
	public override void UpdatePanel(object parms)
	{
		if(!MainTime.instance.IsGameStop())
		{
			MainTime.instance.SetGameStop(true);
		}

		m_openTime = Time.realtimeSinceStartup;

		// The 1 to 100 range is set before any stored volume is written. When a switch is off, the
		// stored volume is not loaded and the slider keeps its previous value.
		m_musicSlider.SetRange(1, 100);
		m_soundSlider.SetRange(1, 100);
        if (SysSettingLoader.MusicOpen != (int)eShowState.YES)
        {
            m_musicSwitch.value = false;
            m_musicSlider.disable = true;
        }
        else
        {
            m_musicSwitch.value = true;
            m_musicSlider.disable = false;
            m_musicSlider.valueEx = SysSettingLoader.MusicVolume;
        }
        if (SysSettingLoader.SoundOpen != (int)eShowState.YES)
        {
            m_soundSwitch.value = false;
            m_soundSlider.disable = true;
        }
        else
        {
            m_soundSwitch.value = true;
            m_soundSlider.disable = false;
            m_soundSlider.valueEx = SysSettingLoader.SoundVolume;
        }

		if(MainThread.instance.roomManager.isYinDaoType)
		{
			m_exitItem.SetState((int)UIItemEx.ItemExState.DisableButtonActive, true, true);
		}
		else
		{
            m_exitItem.SetState((int)UIItemEx.ItemExState.EnableButtonActive, true, true);
		}

        SetInputState();
	}
	/// <summary>
	/// The time since the last UpdatePanel or close is added to the level's pause total on every close.
	/// </summary>
	public override void ClosePanel()
	{
		base.ClosePanel();
		LevelLogicRecord.instance.AddPauseTime(Time.realtimeSinceStartup - m_openTime);
		m_openTime = Time.realtimeSinceStartup;
	}

	void Start()
	{
	}
	void Update()
	{

	}
}
