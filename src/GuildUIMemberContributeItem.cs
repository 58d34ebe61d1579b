/*
 * Renders one guild member row in the contribution list and routes its buttons to chat, position
 * editing, leaving the guild and player lookup. updateItem is the entry point. It binds the
 * buttons once through init, caches the member and its position, fills the labels, and sets button
 * visibility by comparing against the shared guild info in gameGuildAgent. The click handlers
 * later read that cached member and position, so they depend on updateItem having run first.
 */
using UnityEngine;

public class GuildUIMemberContributeItem : MonoBehaviour
{
	public UISprite m_sptHead;
	public UILabel m_lbName;
	public UILabel m_lbLevel;
	public UILabel m_lbContribute;
	public UIButton m_btnChat;
	public UIButton m_btnEdit;
	public UISprite m_selfBg;
	public UIButton m_ExitBtn;
	public UIButton m_checkBtn;

	/// <summary>
	/// Set on the first init so the four click handlers are bound only once, even though updateItem
	/// calls init on every refresh.
	/// </summary>
	private bool bInit;
    /// <summary>
    /// Position of the displayed member. It stays 1 until updateItem copies memberInfo.pos.
    /// </summary>
    private int m_pos = 1;
	GameGuildAgent.MemberInfo m_memberInfo;

	public void init()
	{
		if(bInit) return;
		bInit = true;
		EventDelegate.Set(m_btnChat.onClick, onClickChat);
		EventDelegate.Set(m_btnEdit.onClick,onClickEdit);
		EventDelegate.Set(m_ExitBtn.onClick,onClickExit);
        EventDelegate.Set(m_checkBtn.onClick, onCheckPlayer);
	}

	public void onClickExit()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		string str = ClientCodeMessage.GetText("guild_exitConfirm");
		// onExitGuild runs only if the player confirms the dialog; cancelling changes nothing.
		NGUIManager.instance.hintPanel.ShowComfirm(str,UIPanelHint.ComfirmType.OKAndCancel,NGUIManager.instance.gameGuildAgent.onExitGuild);
	}

    public void onCheckPlayer()
    {
        // m_memberInfo is null until the first updateItem, so a click on an unfilled row does
        // nothing.
        if (m_memberInfo != null)
            NGUIManager.instance.mobaAgent.SendCheckPlayerInfo(m_memberInfo.owner, SummonerDataParse.RobotType.Moba);
    }

	public void updateItem(GameGuildAgent.MemberInfo memberInfo)
	{
		init();
		string icon = memberInfo.iconId;
		icon = SummonerHeadPictrue.GetHeadPictureName(icon, 0);
		UIHelper.SetUISpriteTexture(m_sptHead,icon);
        m_pos = memberInfo.pos;
        m_memberInfo = memberInfo;

        string posStr = string.Empty;
        // Position 3 and position 2 each append their own fixed suffix to the name; every other
        // position shows the bare name.
        if (m_pos == 3)
        {
            posStr = StrUtil.GetStr("（会长）");
        }
        else if (m_pos == 2)
        {
            posStr = StrUtil.GetStr("（管理）");
        }
		m_lbName.text = memberInfo.name + posStr;
		m_lbLevel.text = "Lv" + memberInfo.level;
		// The seven-day total is shown first and today's amount second.
		m_lbContribute.text = StrUtil.GetStr("七日 {0}  当天 {1}",memberInfo.contriRecent,memberInfo.contriToday);

		GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;
		// Edit appears only when the viewer's position is strictly higher. A viewer at 3 sees it
		// on a member at 2, but a viewer at 2 does not.
		if(guildInfo.pos <= m_pos)
		{
			m_btnEdit.gameObject.SetActive(false);
		}
		else
		{
			m_btnEdit.gameObject.SetActive(true);
		}

		// The row whose owner equals m_guildInfo.owner gets the self background and the exit
		// button and loses chat; every other row gets the reverse.
		if(m_memberInfo.owner == guildInfo.owner)
		{
			m_btnChat.gameObject.SetActive(false);
			m_selfBg.gameObject.SetActive(true);
			m_ExitBtn.gameObject.SetActive(true);
		}
		else
		{
			m_btnChat.gameObject.SetActive(true);
			m_selfBg.gameObject.SetActive(false);
			m_ExitBtn.gameObject.SetActive(false);
		}
	}

	public void onClickChat()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		// Packs the cached member fields under the keys that the private chat panel reads.
		JSONObject data = new JSONObject ();
		data.put("id", m_memberInfo.owner);
		data.put("name", m_memberInfo.name);
		data.put("iconId", m_memberInfo.iconId);
		data.put("level", m_memberInfo.level);
		data.put("vip", m_memberInfo.vip);
		MainThread.instance.nguiManager.chatAgent.GoToPrivateChatPanel(data);
	}

	public void onClickEdit()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;
		// Carries the viewer's position, together with the target's position, ID and name, into
		// the GuildEditor panel.
		GuildUIEditor.PosInfo posInfo = new GuildUIEditor.PosInfo();
		posInfo.myPos = guildInfo.pos;
		posInfo.otherPos = m_pos;
		posInfo.otherID = m_memberInfo.owner;
		posInfo.otherName = m_memberInfo.name;

		NGUIManager.instance.ShowPanel("GuildEditor", posInfo, false);
	}
}
