/*
 * Shows one guild shop entry and sends its purchase request. updateItem fills the price, the
 * remaining purchase count and the icon from the goods config and from the guild agent's open info
 * and guild info, then chooses which of the two buttons is visible. onClickBuy is registered once
 * by init, checks the player's contribution locally and then sends the goods id to the server.
 */
using UnityEngine;

//公会商店用物品
public class GuildUIShopItem : MonoBehaviour 
{
	public UILabel m_lbGoodsName;

	public UILabel m_lbPrice;
	//还可以购买x次
	public UILabel m_lbLeftTimes;

	public UIButton m_btnBuy;
	//不能购买
	public UIButton m_btnCantBuy;
	
	public UIItemIcon itemIcon;
	private ConfigGameGuild.GuildGoodsInfo m_goodsInfo = new ConfigGameGuild.GuildGoodsInfo();
	private int m_ID;
	/// <summary>
	/// Guards init so the buy callback is registered only once, even though updateItem calls init
	/// on every refresh.
	/// </summary>
	private bool bInit = false;

	public void init()
	{
		if(bInit)
			return;
		bInit = true;
		EventDelegate.Set(m_btnBuy.onClick,new EventDelegate.Callback(onClickBuy));
	}

	public void updateItem(ConfigGameGuild.GuildGoodsInfo goodsInfo)
	{
		init();
		m_goodsInfo =goodsInfo;
		GameGuildAgent.OnOpenInfo openInfo = NGUIManager.instance.gameGuildAgent.m_openInfo;
		GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;
		m_lbPrice.text = m_goodsInfo.costContriNum + "";

		//物品剩余兑换次数
		int used = 0;
		string goodsid = m_goodsInfo.id + "";
		// The map is keyed by the goods id as a string. A goods id with no entry counts as zero
		// purchases, so limitTimes 3 with no entry leaves 3.
		if(openInfo.convertItemMap.ContainsKey(goodsid))
		{
			openInfo.convertItemMap.TryGetValue(goodsid,out used);
		}
		int leftTimez = goodsInfo.limitTimes - used;
		m_lbLeftTimes.text = StrUtil.GetStr("可购买{0}次",leftTimez);
		if(leftTimez > 0)
		{
			m_btnBuy.gameObject.SetActive(true);
			m_btnCantBuy.gameObject.SetActive(false);
		}
		else
		{
			m_btnBuy.gameObject.SetActive(false);
			m_btnCantBuy.gameObject.SetActive(true);
		}

		// This check runs after the count check, so a too-low guild level overrides the count text
		// and the button state even when purchases are left.
		if(guildInfo.level < goodsInfo.guildLevel)
		{
			m_lbLeftTimes.text = StrUtil.GetStr("公会{0}级可购买",goodsInfo.guildLevel);
			m_btnBuy.gameObject.SetActive(false);
			m_btnCantBuy.gameObject.SetActive(true);
		}
		itemIcon.Init(m_goodsInfo.goodsID,m_goodsInfo.goodsNum,false,false,ItemTipsType.ItemSmallTips);
		itemIcon.gameObject.SetActive(true);
	}

	public void onClickBuy()
	{
		SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
		GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;
		// A cost equal to the current contribution is allowed; only a strictly larger cost shows
		// the hint and stops.
		if(m_goodsInfo.costContriNum>guildInfo.contribute)
		{
			MainThread.instance.nguiManager.hintPanel.ShowHint( StrUtil.GetStr("贡献度不够，无法兑换"),0);
			return;
		}
		JSONObject data = new JSONObject();
		data.put("id",m_goodsInfo.id);
		Packet packet = new Packet((byte)23,(byte)41,data);
		if (MainThread.instance!=null){
			MainThread.instance.net.SocketSend(packet);
		}	
	}
}
