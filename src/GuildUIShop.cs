/*
 * Shows the guild shop: the player's contribution as an item icon, plus one GuildUIShopItem per
 * configured goods entry. Open shows the panel and stores an optional callback, which ClosePanel
 * runs once and then clears.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildUIShop : UIPanelBase {
	const int SHOP_LIST_COUNT = 10;
	int m_contributeNum;
	public UILabel m_lbContribute;
	public UIGrid m_grid;
	public UIScrollView m_scrollView;
	public UIItemExGroup m_group;
    public UIItemIcon itemContriNum;
    public UILabel itemNum;

    /// <summary>
    /// Static, so only the callback from the latest Open is kept.
    /// </summary>
    static System.Action closeFunc;
    static public void Open(System.Action closeFun = null)
    {
        NGUIManager.instance.ShowPanel("GuildShop", null, false);
        closeFunc = closeFun;
    }	
	
	protected override void InitImp(MainThread thread, object parms)
	{
        isCanActiveLast = false;

		mainThread = thread;
		shouldHideMainCam = false;
		}
	
	public override void UpdatePanel (object parms = null)
	{
		GameGuildAgent.GuildInfo guildInfo = NGUIManager.instance.gameGuildAgent.m_guildInfo;

        itemContriNum.Init("30221", guildInfo.contribute, false, false, ItemTipsType.ItemSmallTips);
        // At zero or negative contribution the count label is forced to "0"; otherwise this method
        // leaves it unchanged.
        if (guildInfo.contribute <= 0)
        {
            itemNum.text = "0";
            itemNum.gameObject.SetActive(true);

        }

		List<ConfigGameGuild.GuildGoodsInfo> shop = ConfigGameGuild.instance.m_guildGoodsList;
		m_group.SetGroupItemCount(shop.Count);
		for(int i=0;i<shop.Count;i++)
		{
			m_group.GetItem<GuildUIShopItem>(i).updateItem(shop[i]);
		}				
	}
	
	protected override void OnDispose()
	{
	}
	
	public override void ClosePanel()
	{
        base.ClosePanel();
        // Cleared after the call so that a later close does not run it again.
        if (closeFunc != null)
        {
            closeFunc();
            closeFunc = null;
        }
	}
}
