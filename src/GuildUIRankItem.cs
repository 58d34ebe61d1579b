/*
 * Fills one ranking row from a GuildInfo and highlights it when that guild is the player's own.
 */
using UnityEngine;

public class GuildUIRankItem : MonoBehaviour
{
	public UISprite m_rankNumIcon;
	public UILabel m_rankNum;
	public UILabel m_lbGuildName;
	public UILabel m_lbGuildLevel;
	public UILabel m_lbGuildProsperity;
	public UILabel m_lbGuildID;
	public UISprite m_rankBg;

	public void updateItem (GameGuildAgent.GuildInfo guildInfo)
	{
		// The markId is folded into the name label, which is why the separate ID label is hidden
		// below.
		m_lbGuildName.text = StrUtil.GetStr("{0}  (ID {1})",guildInfo.name,guildInfo.markId);
		m_lbGuildLevel.text = "Lv." + guildInfo.level;
		m_lbGuildID.gameObject.SetActive(false);
		m_lbGuildProsperity.text = "" + guildInfo.liveNum;
		GameGuildAgent.GuildInfo myGuild =  NGUIManager.instance.gameGuildAgent.m_guildInfo;
		// When the id matches m_guildInfo.id, the highlight background is shown.
		if(guildInfo.id == myGuild.id)
		{
			m_rankBg.gameObject.SetActive(true);
		}
		else
		{
			m_rankBg.gameObject.SetActive(false);
		}
	}
}
