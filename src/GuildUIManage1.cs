/*
 * Runs the management panel that GuildUIMain opens for position 3, with description, application
 * list, settings and break-guild buttons and a close button wired to ClosePanel. UpdatePanel only
 * mirrors the static new-application flag.
 */
using UnityEngine;

public class GuildUIManage1 : UIPanelBase {

	public UIButton m_btnDesc;
	public UIButton m_btnApply;
	public UIButton m_btnSetting;
	public UIButton m_btnBreakGuild;
	public UIButton m_btnClose;

	public UISprite m_sptNewFlag;

	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;

		shouldHideMainCam = false;

		EventDelegate.Set(m_btnDesc.onClick,onClickDesc);
		EventDelegate.Set(m_btnApply.onClick,onClickApply);
		EventDelegate.Set(m_btnSetting.onClick,onClickSetting);
		EventDelegate.Set(m_btnBreakGuild.onClick,onBreakGuild);
		EventDelegate.Set(m_btnClose.onClick,ClosePanel);

	}

	/// <summary>
	/// Asks for confirmation first: OK calls the agent's onExitGuild and then closes this panel,
	/// Cancel does nothing, and both button labels are passed as empty strings.
	/// </summary>
	public void onBreakGuild()
	{
		string content = ClientCodeMessage.GetText("guild_breakConfirm");
		NGUIManager.instance.hintPanel.ShowComfirm(content,
		                                           UIPanelHint.ComfirmType.OKAndCancel,() =>{

			JSONObject data = new JSONObject();

			NGUIManager.instance.gameGuildAgent.onExitGuild();


			ClosePanel();
		},() =>{

	},
		                                           string.Empty,string.Empty);

	}

	public void onClickDesc()
	{
		NGUIManager.instance.ShowPanel("GuildSetDesc");
	}

	public void onClickApply()
	{
		GameGuildAgent.OnOpenInfo openInfo = NGUIManager.instance.gameGuildAgent.m_openInfo;
		// The request goes out only for positions 2 and 3; for any other position the button does
		// nothing.
		if(openInfo.pos == 3 || openInfo.pos == 2)
		{
			JSONObject data = new JSONObject();

			Packet packet = new Packet(8,41,data);
			if (MainThread.instance != null)
			{
				MainThread.instance.net.SocketSend(packet);
			}
		}
		
	}

	public void onClickSetting()
	{
		NGUIManager.instance.ShowPanel("GuildSetting");
	}

	public override void UpdatePanel(object parms = null)
	{
		// Call again after GameGuildAgent.m_bNewApply changes to update the dot.
		m_sptNewFlag.gameObject.SetActive(GameGuildAgent.m_bNewApply);
	}

	protected override void OnDispose()
	{
	}

	public override void ClosePanel()
	{
		base.ClosePanel();
	}
}
