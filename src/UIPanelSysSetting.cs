/*
 * Settings panel that binds the quality, visible-player-count, music, sound and input-mode
 * controls to SysSettingLoader and RoleInput. It also offers a forum button and a logout button.
 * InitImp only wires up the handlers. UpdatePanel reads the stored settings back into the widgets,
 * and setting a toggle's value there fires its change handler. isFirstOpen stays true until the
 * open animation ends, and while it is true a quality change shows no hint.
 */
using UnityEngine;

public class UIPanelSysSetting : UIPanelBase
{
    public UIButton btnForum;               //论坛
    public UIButton btnLogin;               //登录
    public UIToggle teSys1;                 //系统1 - 最高画质
    public UIToggle teSys2;                 //系统2 - 较低画质
    public UIToggle teMembers;		        //队员数选择项
    public UISliderStyle1 scMembers;        //队员数滑动条
    public UIToggle teMusic;	            //音乐
    public UIToggle teSound;	            //音效
    public UISliderStyle1 scMusic;          //音乐滑动条
    public UISliderStyle1 scSound;          //音效滑动条
    public UIButton m_touchModeBtn;          //操作模式摇杆模式
    public UIButton m_joystickModeBtn;       //操作模式摇杆触屏模式
    public UIItemEx m_touchItem;
    public UIItemEx m_joystickItem;
    public UISprite hongdian;   //账号管家红点
    public UILabel userManageText;  //账号管家
    /// <summary>
    /// Cleared by OnOpenAniEnd; until then the quality handler shows no hint.
    /// </summary>
    public bool isFirstOpen = true;

	public UIPanelSysSetting()
	{

	}

	protected override void OnDispose()
    {
    }

	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;
		isLayerOne = false;

        // The forum button is shown when the SDK config enables a forum or the app is not on a
        // mobile platform. Otherwise, on mobile, it is hidden and gets no click handler.
        if ((UniSDKU3DManager.current_sdk_cfg_data != null && UniSDKU3DManager.current_sdk_cfg_data.has_forum) || !UnityEngine.Application.isMobilePlatform) {
            btnForum.gameObject.SetActive(true);
            EventDelegate.Add(btnForum.onClick, OpenForm);
        }
        else if(UnityEngine.Application.isMobilePlatform) {
            btnForum.gameObject.SetActive(false);
        }

        EventDelegate.Add(btnLogin.onClick, LogoutAccount);
        // Only teSys1's change is handled; its checked state alone chooses between quality 0 and
        // quality 1.
        EventDelegate.Add(teSys1.onChange, OnQualityChange);
		EventDelegate.Add(teMembers.onChange, OnToggleMembers);
        // The player count is saved only when the drag finishes, while music and sound volumes are
        // saved on every change.
        scMembers.onDragFinished2 = new UISliderStyle1.OnDragFinished2(OnMemberChangeFinish);
		EventDelegate.Add(teMusic.onChange, OnToggleMusic);
		EventDelegate.Add(teSound.onChange, OnToggleSound);
		EventDelegate.Add(scMusic.onChange, OnMusicChange);
		EventDelegate.Add(scSound.onChange, OnSoundChange);
        EventDelegate.Add(m_touchModeBtn.onClick, OnTouchMode);
        EventDelegate.Add(m_joystickModeBtn.onClick, OnJoystickMode);
	}

    void LogoutAccount() {
        // On the channel checked by IsToutiaoChannel, logout first asks for confirmation and
        // continues in ToutiaoLogout only if confirmed. None of the steps below run on that
        // channel.
        if (LMSdkChannel.IsToutiaoChannel()) {
            MainThread.instance.nguiManager.hintPanel.ShowComfirm(
                    StrUtil.GetStr("是否退出登陆?"),UIPanelHint.ComfirmType.OKAndCancel,ToutiaoLogout);
            return;
        }
        // Clears the account-manager update flag and hides its red dot before leaving the game.
        LoginManager.Instance.isZenvalorManagerUpdate = false;
        hongdian.gameObject.SetActive(false);
        // There are three routes: open the SDK account manager, log out through the SDK, or
        // refresh the login inside the game.
        if(UniSDKU3DManager.IsZenvalorChannel()){
            NtUniSdk.Unity3d.SdkU3d.ntOpenManager();
        }else{
            if (LMSdkChannel.IsKuaifaChannel()) {
                NtUniSdk.Unity3d.SdkU3d.ntLogout();
            } else {
                LoginManager.Instance.InGameRefreshLogin(DallavikLoginState.Login_At_In_Game_SysLogout);
            }
        }
    }

    void ToutiaoLogout() {
        LoginManager.Instance.InGameRefreshLogin(DallavikLoginState.Login_At_In_Game_SysLogout);
    }

    public void OpenForm()
    {
        // A built-in address is used when no forum text is configured.
        string url = ClientCodeMessage.GetText("game_forum_url");
        if(string.IsNullOrEmpty(url)) {
            url = "http://forum.example/";
        }
        Application.OpenURL(url);
    }

    void OnQualityChange() {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // Checked means quality 0 and unchecked means quality 1. ChangeQuality runs only when the
        // stored value differs, so choosing the current quality does nothing and shows no hint.
        if(teSys1.value) {
            if (SysSettingLoader.GameQualityValue != 0) {
                SysSettingLoader.ChangeQuality(0);
                if(!isFirstOpen) {
                    mainThread.nguiManager.hintPanel.ShowHint(
                        StrUtil.GetStr("画质改变在重新进入游戏的时候生效"),0);
                }
            }
        }
        else {
            if (SysSettingLoader.GameQualityValue != 1) {
                SysSettingLoader.ChangeQuality(1);
                if (!isFirstOpen) {
                    mainThread.nguiManager.hintPanel.ShowHint(
                        StrUtil.GetStr("画质改变在重新进入游戏的时候生效"), 0);
                }
            }
        }
    }

	void OnToggleMembers()
	{
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		// Saves the on/off flag, then enables the slider only while the feature is on.
		SysSettingLoader.SetMembersOpen(teMembers.value);
        if (teMembers.value) {
            scMembers.disable = false;
        }
        else {
            scMembers.disable = true;
        }
	}

    void OnMemberChangeFinish() {
        // The value falls in the range set in UpdatePanel, from 1 to NEAR_PLAYER_REAL_MAX.
        SysSettingLoader.SetMembersCount(scMembers.valueEx);
    }

    void OnToggleMusic()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        SysSettingLoader.SetMusicOpen(teMusic.value);
        if (teMusic.value) {
            scMusic.disable = false;
        }
        else {
            scMusic.disable = true;
        }
    }

    void OnMusicChange()
	{
        SysSettingLoader.SetMusicVolume(scMusic.valueEx);
	}

	void OnToggleSound()
	{
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        SysSettingLoader.SetSoundOpen(teSound.value);
        if (teSound.value) {
            scSound.disable = false;
        }
        else {
            scSound.disable = true;
        }
	}

	void OnSoundChange()
	{
        SysSettingLoader.SetSoundVolume(scSound.valueEx);
	}

    public void OnTouchMode()
    {
        // ChangeInputType is called only when the current mode is not touch; the item highlight is
        // refreshed either way.
        if (RoleInput.IsTouchInput == false)
        {
            RoleInput.ChangeInputType();
        }
        SetInputState();
    }

    public void OnJoystickMode()
    {
        if (RoleInput.IsTouchInput == true)
        {
            RoleInput.ChangeInputType();
        }
        SetInputState();
    }

    /// <summary>
    /// The active mode's item is shown as Exist and the other as NotGet.
    /// </summary>
    void SetInputState()
    {
        if (RoleInput.IsTouchInput)
        {
            m_touchItem.SetState(UIItemEx.State.Exist, true);
            m_joystickItem.SetState(UIItemEx.State.NotGet, true);
        }
        else
        {
            m_touchItem.SetState(UIItemEx.State.NotGet, true);
            m_joystickItem.SetState(UIItemEx.State.Exist, true);
        }
    }

    public override void UpdatePanel(object parms)
    {
        userManageText.text = UniSDKU3DManager.LabelInfoForSdkAccount();
        if (LoginManager.Instance.isZenvalorManagerUpdate) {
            hongdian.gameObject.SetActive(true);
        } else {
            hongdian.gameObject.SetActive(false);
        }
        // Each Init call loads the stored values before the matching properties are read.
        SysSettingLoader.InitQuality();
        if(SysSettingLoader.GameQualityValue == 0) {
            teSys1.value = true;
        }
        else {
            teSys2.value = true;
        }
        SysSettingLoader.InitScreenMembers();
        scMembers.SetRange(1, Config.instance.NEAR_PLAYER_REAL_MAX);
        // The slider shows the stored count even while the feature is off; it is only disabled
        // then.
        if (SysSettingLoader.MembersOpen != 1)
        {
            teMembers.value = false;
            scMembers.valueEx = SysSettingLoader.MembersCount;
            scMembers.disable = true;
        }
        else
        {
            teMembers.value = true;
            scMembers.valueEx = SysSettingLoader.MembersCount;
            scMembers.disable = false;
        }


        SysSettingLoader.InitSoundData();
        scMusic.SetRange(1, 100);
        scSound.SetRange(1, 100);
		// When music is off, the volume slider keeps whatever value it already had; when music is
		// on, it shows the stored volume. Sound below follows the same rule.
		if(SysSettingLoader.MusicOpen != 1)
		{
			teMusic.value = false;
			scMusic.disable = true;
		}
		else
		{
			teMusic.value = true;
			scMusic.disable = false;
			scMusic.valueEx = SysSettingLoader.MusicVolume;
		}
		if(SysSettingLoader.SoundOpen != 1)
		{
			teSound.value = false;
			scSound.disable = true;
		}
		else
		{
			teSound.value = true;
			scSound.disable = false;
			scSound.valueEx = SysSettingLoader.SoundVolume;
		}

        // Highlights whichever input mode is currently active.
        SetInputState();
    }

    public override void OnOpenAniEnd()
    {
        // From now on, a quality change shows the hint that it takes effect after re-entering the
        // game.
        isFirstOpen = false;
    }

    public override void ClosePanel()
	{
	    base.ClosePanel();

	}
}
