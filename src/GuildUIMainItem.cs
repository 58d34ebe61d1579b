/*
 * Drives one entry of the guild function list: updateItem binds the config id, name and icon, and
 * for funcID 4 a "redFlag" child that shows while GuildWarMgr reports the war has begun. Clicks
 * are routed by m_funcID only while the "GuildMain" panel can be found.
 */
using UnityEngine;

public class GuildUIMainItem : MonoBehaviour {
	public UILabel m_lbFuncName;
	public UISprite m_sptIcon;
	public UIButton m_btnEnter;

	public int m_funcID;

	private bool bInit;

	private GameObject redFlag = null;

	public void init()
	{
		// bInit makes the click binding run once, even though updateItem calls init on every
		// refresh.
		if (bInit)
		{
			return;
		}
		bInit = true;
		
		EventDelegate.Set(m_btnEnter.onClick,onClick);
	}

	public void updateItem(ConfigGameGuild.GuildFuncInfo funcInfo)
	{
		init();
		m_funcID = funcInfo.funcID;
		m_lbFuncName.text = funcInfo.funcName;
		UIHelper.SetUISpriteTexture(m_sptIcon,funcInfo.funcIcon);

		if (m_funcID == 4){
			if (redFlag == null)
				redFlag = transform.FindChild("redFlag").gameObject;
			if (redFlag != null)
				redFlag.SetActive(GuildWarMgr.Instance.isBeginGuildWar());
		}
	}

	public void onClick()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		GuildUIMain guildUIMain = MainThread.instance.nguiManager.GetPanel("GuildMain") as GuildUIMain;
		if (guildUIMain)
		{
			// 1 and 3 send requests, 2 opens "GuildShop", 4 opens the guild war panel, and any
			// other id does nothing.
			switch(m_funcID)
			{
				case 1:
					onClickGive();
					break;
				case 2:
					onClickShop();
					break;
				case 3:
					onClickRoom();
					break;
                case 4:
                    GuildWarMgr.Instance.OnOpenBattlePanel();
				    break;
				default:
					break;
			}
		}
	}

	void onClickGive()
	{
		JSONObject data = new JSONObject();
		Packet packetReq = new Packet(32,41,data);
		if (MainThread.instance != null)
		{
			MainThread.instance.net.SocketSend(packetReq);
		}
	}

	void onClickShop()
	{
		NGUIManager.instance.ShowPanel("GuildShop");

	}

	void onClickRoom()
	{
		JSONObject data = new JSONObject();

		Packet packetReq = new Packet(29,41,data);
		if (MainThread.instance != null)
		{
			MainThread.instance.net.SocketSend(packetReq);
		}

	}



}
