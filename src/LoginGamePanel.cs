/*
 * Drives the server-login screen after account sign-in. It shows the chosen server, the version,
 * the account label and a red-dot flag, and routes the enter, change-account, change-server,
 * notice and agreement buttons. The enter, change-account and change-server handlers each follow
 * the same order: return early while LoginManager.login_sauth_block is set, start an SDK login if
 * none exists, handle an invalid SDK login, and only then act. The selected RoleServerInfo arrives
 * through UpdatePanel's parms and is kept so it can be handed to the server-select panel as the
 * return state. Relogin paths set UniSDKU3DManager.m_loginCB before calling the SDK, so the
 * matching handler runs when login completes.
 */
using UnityEngine;

public class LoginGamePanel : UIPanelBase {

	public UIButton enterButton;
	
	public UILabel serverNameLable;
	
	public UIButton changePlayerButton;

    public UIButton openNotifyInfo;
	public UIButton changeSeverButton;
	public UIButton full_panel_button;
    public UIButton agreement_button;
	/// <summary>
	/// Holds the last server choice. It survives UpdatePanel calls with null parms, so the label
	/// and the enter action keep using it.
	/// </summary>
	private UILogonAgent.RoleServerInfo mRoleServerInfo;

    public UILabel version;
	public UILabel userManageText;
	public UISprite hongdian;



	protected override void  InitImp(MainThread thread, object parms)
	{
		mainThread = thread;
        LoginManager.Instance.RegisterLoginGamePanel(this); 
		// The full-screen button and the enter button both route to EnterGameHandler.
		EventDelegate.Set(full_panel_button.onClick, new EventDelegate.Callback(EnterGameHandler));
		changePlayerButton.gameObject.SetActive(false);
		enterButton.onClick.Add( new EventDelegate( EnterGameHandler ) );
		changePlayerButton.onClick.Add( new EventDelegate( changePlayerHandler ) );
	    changeSeverButton.onClick.Add( new EventDelegate( changeServerHandler ) );
        agreement_button.onClick.Add(new EventDelegate(ShowAgreementPanel));
        EventDelegate.Set(openNotifyInfo.onClick, delegate()
        {
            // The notice is forwarded only when a notice agent exists and LoginManager holds
            // non-empty notice text; otherwise the click does nothing.
            if (MainThread.instance.nguiManager.gameNoticeAgent!=null&&!string.IsNullOrEmpty(LoginManager.Instance.nowNotifyText))
            {
                MainThread.instance.nguiManager.gameNoticeAgent.ReceiveNoticeData(LoginManager.Instance.nowNotifyText);
            }
        });
        SndManage.PlayLoginSnd();
        //关闭游戏公告显示
        NGUIManager.instance.hintPanel.SetNoticeActive(false);
      

    }

    public void UpdateVersion()
    {
        if (version != null)
        {
            // Falls back to 0.0.0 when no resource pack is current or the current one is not
            // valid.
            if (PackTool.ResourcesPack.Current != null && PackTool.ResourcesPack.Current.isVaild)
            {
                version.text = string.Format("version:{0}", PackTool.ResourcesPack.Current.config.version.ToString());
            }
            else
            {
                version.text = "0.0.0";
            }
        }
    }

    public override void UpdatePanel(object parms)
    {
        //更新进入游戏状态
        UniSDKU3DManager.Instance.game_login_state = DallavikLoginState.Login_At_Acount_Panel;
        bool show = UniSDKU3DManager.Instance.IsShowChangeAccountIcon();
        if (show)
        {
            changePlayerButton.gameObject.SetActive(true);
        }

		// The notice button is hidden on each refresh.
		openNotifyInfo.gameObject.SetActive(false);
		userManageText.text = UniSDKU3DManager.LabelInfoForSdkAccount();
		if ( LoginManager.Instance.isZenvalorManagerUpdate )
		{
		    hongdian.gameObject.SetActive(true);
		}else
		{
			hongdian.gameObject.SetActive(false);
		}
        // A null parms keeps the previous mRoleServerInfo. If there is none at all, the label
        // shows LoginManager's last login error text instead of a server name.
        if (parms != null)
        {
            mRoleServerInfo = (UILogonAgent.RoleServerInfo)parms;
        }
        if (mRoleServerInfo != null)
        {
            serverNameLable.text = mRoleServerInfo.serverInfo.name;
        }
        else
        {
            serverNameLable.text = LoginManager.Instance.last_login_game_error_info;
        }
        UpdateVersion();  
        
    }
	
	public void ResetErrorServerName()
	{
		serverNameLable.text =  ClientCodeMessage.GetText("login_sauth_error");
	}

    protected override void OnDispose()
    {
        // Clears the block that makes the button handlers return early.
        LoginManager.Instance.login_sauth_block = false;
    }

    void EnterGameHandler()
    {
        if (LoginManager.Instance.login_sauth_block)
        {
            return;
        }
        if (!NtUniSdk.Unity3d.SdkU3d.hasLogin())
        {
            // The callback is set before ntLogin so that SDKLoginSuccess handles the result of
            // this login.
            UniSDKU3DManager.Instance.m_loginCB = LoginManager.Instance.SDKLoginSuccess;
            NtUniSdk.Unity3d.SdkU3d.ntLogin();
            return;
        }
        if (UniSDKU3DManager.Instance.IsInvalidSdkLogin())
        {
            UniSDKU3DManager.Instance.CheckInvalidSdkLogin(); 
            return;
        }
        // Without a successful login-center state, pressing enter starts a relogin instead of a
        // server connect.
        if (!LoginManager.Instance.login_state_flag)
        {
            string info_desc = ClientCodeMessage.GetText("login_server_list_error");
            HasLoginOrRelogin();
            return;
        }

        //检查服务器状态信息
        if (mRoleServerInfo == null || mRoleServerInfo.serverInfo == null || 
            string.IsNullOrEmpty(mRoleServerInfo.serverInfo.ip) || string.IsNullOrEmpty(mRoleServerInfo.serverInfo.port))
		{
            // A missing server, IP or port shows the empty-list hint and stops before any
            // connection is attempted.
            string info = ClientCodeMessage.GetText("login_server_empty_list");
            MainThread.instance.nguiManager.hintPanel.ShowHint(info, 0f);
            return;
        }

	    // OnConnectFail re-enables the enter button if the connection fails.
	    LoginManager.Instance.EnterServer(mRoleServerInfo.serverInfo, OnConnectFail);
    }


    /// <summary>
    /// Runs as m_loginCB after an account change or an error relogin. It requests the login center
    /// with an empty account and sends success to UpdateSdkChangeAccount and failure to
    /// WWWHttpRequestFail.
    /// </summary>
    void ChangeSdkAccountCallback(object p)
	{
        //刷新相关调用代码
		MainThread.instance.StartCoroutine(LoginManager.Instance.RequestLoginCenterAndLogin(
            string.Empty,
            LoginManager.Instance.UpdateSdkChangeAccount,
            LoginManager.Instance.WWWHttpRequestFail));
	}

    public void UpdateFlag()
    {
        if (LoginManager.Instance.isZenvalorManagerUpdate)
        {
            hongdian.gameObject.SetActive(true);
        }
        else
        {
            hongdian.gameObject.SetActive(false);
        }
    }

    void OnConnectFail()
    {
        enterButton.isEnabled = true;
    }

	void changePlayerHandler()
	{
        if (LoginManager.Instance.login_sauth_block)
        {
            return;
        }
		if (!NtUniSdk.Unity3d.SdkU3d.hasLogin())
		{
            UniSDKU3DManager.Instance.m_loginCB = LoginManager.Instance.SDKLoginSuccess;
			NtUniSdk.Unity3d.SdkU3d.ntLogin();
			return;
		}

        if (UniSDKU3DManager.Instance.IsInvalidSdkLogin())
        {
            UniSDKU3DManager.Instance.CheckInvalidSdkLogin();
            return;
        }

        //切换百度账号
        if (LMSdkChannel.IsBaiduChannel() && LMSdkChannel.IsBaiduFirstLoginDone)
        {
            // On that channel, once its first login is done, a fresh SDK login that reports to
            // SDKLoginSuccess replaces the account switch.
            UniSDKU3DManager.Instance.m_loginCB = LoginManager.Instance.SDKLoginSuccess;
            NtUniSdk.Unity3d.SdkU3d.ntLogin();
            return;
        }
		//重置登录相关数据
		LoginManager.Instance.isZenvalorManagerUpdate = false;
		// After this the red dot stays hidden, including through UpdateFlag, until LoginManager
		// sets the flag again.
		hongdian.gameObject.SetActive(false);
		UniSDKU3DManager.Instance.m_loginCB = null;
		// The callback must be set before SdkChangeAccount so the switch completes through
		// ChangeSdkAccountCallback. The null assignment just before it is overwritten at once.
		UniSDKU3DManager.Instance.m_loginCB = ChangeSdkAccountCallback;
        UniSDKU3DManager.Instance.SdkChangeAccount();
        
    }
	//重登导致登入出错时，构造一个callback，在SDKLoginSuccess后实现ChangeSdkAccountCallback的调用；
	void LoginErrorRelogin()
	{
		UniSDKU3DManager.Instance.m_loginCB = null;
		UniSDKU3DManager.Instance.m_loginCB = ChangeSdkAccountCallback;
        // Uses the same callback as an account change, so an error relogin also refreshes the
        // login center afterwards.
        UniSDKU3DManager.Instance.SdkLoginErrorRelogin();
	}

	void changeServerHandler()
	{
        if (LoginManager.Instance.login_sauth_block)
        {
            return;
        }
		if (!NtUniSdk.Unity3d.SdkU3d.hasLogin())
		{
            UniSDKU3DManager.Instance.m_loginCB = LoginManager.Instance.SDKLoginSuccess;
			NtUniSdk.Unity3d.SdkU3d.ntLogin();
			return;
		}

        if (UniSDKU3DManager.Instance.IsInvalidSdkLogin())
        {
            UniSDKU3DManager.Instance.CheckInvalidSdkLogin();
            return;
        }

        if (!LoginManager.Instance.login_state_flag)
        {
            string info_desc = ClientCodeMessage.GetText("login_server_list_error");
            // 重登导致登入出错时，构造一个callback，在SDKLoginSuccess后实现唤起服务器列表界面的调用；
            HasLoginOrRelogin();
            return;
        }
        // Opens the server-select panel and records this panel and the current mRoleServerInfo as
        // the return target, so the choice can come back through UpdatePanel.
        NGUIManager.ShowAndHidePanelData data = new NGUIManager.ShowAndHidePanelData();
	    data.panelName = UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SELECT_SERVER_PANEL);
	    data.parms = null;
	    data.lastType = UIPanelName.PanelNameType.PANEL_LOGIN_GAME_PANEL;
	    data.lastParms = mRoleServerInfo;
	    data.shouldUpdate = true;
	    MainThread.instance.nguiManager.ShowPanelAndHidePanel(data);
	}

	void HasLoginOrRelogin()
	{
		
        // Chooses between a plain SDK login, on that channel after its first login, and the
        // change-account style relogin of LoginErrorRelogin.
        if (LMSdkChannel.IsBaiduChannel() && LMSdkChannel.IsBaiduFirstLoginDone)
        {
            UniSDKU3DManager.Instance.m_loginCB = LoginManager.Instance.SDKLoginSuccess;
            NtUniSdk.Unity3d.SdkU3d.ntLogin();
            return;
        }
        LoginErrorRelogin();
	}

    public void CheckInvalidLogin()
    {
        UniSDKU3DManager.Instance.CheckInvalidSdkLogin();
    }

    void ShowAgreementPanel()
    {
        // Opens the UiAgreement panel by name with no parameters.
        MainThread.instance.nguiManager.ShowPanel("UiAgreement",null,false);
    }



}
