/*
 * Keeps the client-side shop state: one agent takes the server's JSON answers for shop items, VIP
 * gifts, weekly VIP gifts, recharge goods, VIP progress and first-recharge state, turns them into
 * the data classes below, and passes them to the shop panel's managers and to the main-city flags.
 * The isGetNew* flags say whether a cached list can be shown again; handlers clear them whenever
 * the matching tab is not visible, so the next time it opens it asks the server again. The static
 * getGiftDataCode records why a VIP gift request was sent, and GetShopGiftData reads it to decide
 * what to do with the answer. Several handlers use shopInfo directly, so they expect
 * InitShopInfoPanel to have attached the panel before their data arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//只提供数据
public class UIShopInfoAgent
{
	//数据公用
	public UIShopInfo shopInfo;
	public UIShopFirstRecharge shopFirstRecharge;
	public VipShopShow vipShopShow;
	/// <summary>
	/// True after GetShopItemData filled shopItemDataList; UIShopItemManager.Init reads it to
	/// choose between reusing the list and sending a new request.
	/// </summary>
	public bool isGetNewItemData;
	public bool isGetNewGiftData;
	public bool isGetNewGiftDataInVipShow;
	public bool isGetNewWeekGiftData;
	/// <summary>
	/// Static, so every agent shares it: 0 means the gift answer only updates the main-city flag, 1
	/// means it also fills the gift tab, 2 means it opens the VIP power panel.
	/// </summary>
	public static int getGiftDataCode;
	public bool isGetNewRechargeData;
	public FirstRechageState firstRechargeState;
	public bool isChargeYearCard;//充值年卡
	public bool isShowVipGiftRedPoint;

	public List<ShopItemData> shopItemDataList = new List<ShopItemData>();
	public List<ShopGiftData> shopGiftDataList = new List<ShopGiftData>();
	public List<ShopWeekGiftData> shopWeekGiftDataList = new List<ShopWeekGiftData>();
	public List<ShopRechargeData> shopRechargeDataList = new List<ShopRechargeData>();
	/// <summary>
	/// The first VIP data answer only records the level; later answers also refresh recharge data
	/// and the panel's VIP display.
	/// </summary>
	public bool isVipDataFirst = true;

	public UIShopInfoAgent()
	{
		Singleton<StoreItemTempletNetMessage> .Instance.InitShopInfoAgent( this );
	}

	/// <summary>
	/// Attaches the panel and marks every list stale, so each tab asks for fresh data the first
	/// time it is shown.
	/// </summary>
	public void InitShopInfoPanel( UIShopInfo shopInfo )
	{
		this.shopInfo = shopInfo;
		isGetNewItemData = false;
		isGetNewGiftData = false;
		isGetNewRechargeData = false;
		isGetNewGiftDataInVipShow = false;
		isGetNewWeekGiftData = false;
	}

	public void InitFirstRechargePanel( UIShopFirstRecharge shopFirstRecharge )
	{
		this.shopFirstRecharge = shopFirstRecharge;
	}

	/// <summary>
	/// Empties the gift list so the next InitAndShowFlag sends a new request with code 0.
	/// </summary>
	public void Reset()
	{
		shopGiftDataList.Clear();
		getGiftDataCode = 0;
	}

	//初始化并显示Flag
	public void InitAndShowFlag()
	{
		// With no gift data yet, request it with code 0; GetShopGiftData then calls
		// ShowMainCityFlag once it arrives. Otherwise the cached list is enough.
		if ( shopGiftDataList.Count == 0 )
		{
			getGiftDataCode = 0;
			Singleton<StoreItemTempletNetMessage> .Instance.SendGetVipGiftGoodsData();
		}
		else
		{
			ShowMainCityFlag();
		}
	}

	//主街上加标示
	public void ShowMainCityFlag()
	{
		// The shop flag shows when any unbought VIP gift is within reach or the weekly gift flag
		// was set by CheckVipWeekGiftRedPoint. Example: VIP 3, gift lv1 bought, gift lv3 unbought,
		// so the flag is red.
		bool isEnjoyGiftRed = IsEnjoyGiftCanBuy();
		bool isShowRed = isEnjoyGiftRed || isShowVipGiftRedPoint;
		if ( isShowRed )
		{
			MainThread.instance.nguiManager.mainCityAgent.ShowFlag( SystemManager.SystemEnum.Shop );
			
		}
		else
		{
			MainThread.instance.nguiManager.mainCityAgent.HideFlag( SystemManager.SystemEnum.Shop );
		}
		// Panel widgets are touched only while a panel is attached; the week dot follows only the
		// weekly flag, and the enjoy dot follows only the gift list.
		if ( shopInfo != null )
		{
			shopInfo.vipGiftRedPoint.SetActive( isShowRed );
			shopInfo.shopGiftManager.redWeekFlag.SetActive( isShowVipGiftRedPoint );
			shopInfo.shopGiftManager.redEnjoyFlag.SetActive( isEnjoyGiftRed );
		}
	}

	/// <summary>
	/// Turns the shop and enjoy dots on without checking the gift list; the VIP level change path
	/// uses it.
	/// </summary>
	public void ShowEnjoyFlag()
	{
		MainThread.instance.nguiManager.mainCityAgent.ShowFlag( SystemManager.SystemEnum.Shop );
		if ( shopInfo != null )
		{
			shopInfo.vipGiftRedPoint.SetActive( true );
			shopInfo.shopGiftManager.redEnjoyFlag.SetActive( true );
		}
	}

	/// <summary>
	/// Stops at the first gift that is not bought and whose vipLevel is at most the player's; an
	/// empty list gives false.
	/// </summary>
	public bool IsEnjoyGiftCanBuy()
	{
		List<ShopGiftData> shopGiftDataList = this.shopGiftDataList;
		bool isRed = false;
		foreach ( ShopGiftData shopGiftData in shopGiftDataList )
		{
			if ( shopGiftData.isBuy == false )
			{
				if ( shopGiftData.vipLevel <= GameData.instance.summoner.VipLevel )
				{
					isRed = true;
					break;
				}
			}
		}
		return isRed;
	}

	public void CheckVipWeekGiftRedPoint( bool isShowVipGiftRedPoint )
	{
		this.isShowVipGiftRedPoint = isShowVipGiftRedPoint;
		// Recomputes all shop flags with the new weekly value, so the combined dot stays
		// consistent.
		ShowMainCityFlag();
	}

	public void GetFirstRechargeState( int state )
	{
		// The int becomes the enum directly: 0 NoRecharge, 1 NoGet, 2 Done.
		firstRechargeState = new FirstRechageState();
		firstRechargeState.Init( state );
		if ( firstRechargeState.rechargeState == FirstRechageState.RechargeState.Done )
		{
			// When the reward is done and the first-recharge panel is open, the reward for the
			// player's first hero is shown. The static UIGetRewardTip.fun closes that panel once
			// the reward tip is dismissed. A hero with no entry gets an empty reward id.
			if ( shopFirstRecharge != null && shopFirstRecharge.gameObject.activeSelf )
			{
				string strRewardId = string.Empty;
				if ( ConfigQitaLoad.firstGiftGetDic.ContainsKey( GameData.instance.summoner.firstHeroId ) )
				{
					strRewardId = ConfigQitaLoad.firstGiftGetDic[GameData.instance.summoner.firstHeroId];
				}
				RewardIdShowData rewardIdShowData = new RewardIdShowData( strRewardId, "UI_HIGHT" );
				MainThread.instance.nguiManager.ShowPanel( UIPanelName.GetPanelName( UIPanelName.PanelNameType.PANEL_GETREWARD_NEW ), rewardIdShowData );
				UIGetRewardTip.fun = () =>
				{
					shopFirstRecharge.ClosePanel();
				};
			}
			// Done hides the first-recharge entry; NoGet only shows its flag, and NoRecharge
			// changes nothing here.
			MainThread.instance.nguiManager.mainCityAgent.Hide( SystemManager.SystemEnum.ShouChong );
		}
		else if ( firstRechargeState.rechargeState == FirstRechageState.RechargeState.NoGet )
		{
			MainThread.instance.nguiManager.mainCityAgent.ShowFlag( SystemManager.SystemEnum.ShouChong );
		}
	}

	/// <summary>
	/// Reads firstRechargeState, so GetFirstRechargeState must have run first. Unlike that method,
	/// NoRecharge here hides the flag.
	/// </summary>
	public void CheckRechargeState()
	{
		if ( firstRechargeState.rechargeState == FirstRechageState.RechargeState.Done )
		{
			MainThread.instance.nguiManager.mainCityAgent.Hide( SystemManager.SystemEnum.ShouChong );
		}
		else if ( firstRechargeState.rechargeState == FirstRechageState.RechargeState.NoGet )
		{
			MainThread.instance.nguiManager.mainCityAgent.ShowFlag( SystemManager.SystemEnum.ShouChong );
		}
		else if ( firstRechargeState.rechargeState == FirstRechageState.RechargeState.NoRecharge )
		{
			MainThread.instance.nguiManager.mainCityAgent.HideFlag( SystemManager.SystemEnum.ShouChong );
		}
	}

	//刷新
	public void TimerRefresh( object p )
	{	
		// Timer callback. Only the visible tab sends a request. The other tabs' flags are cleared,
		// so switching to them reloads their data.
		if ( shopInfo != null && shopInfo.gameObject.activeSelf)
		{
			if ( shopInfo.shopItemManager.gameObject.activeSelf )
			{
				Singleton<StoreItemTempletNetMessage> .Instance.SendGetItemGoodsData();
				isGetNewGiftData = false;
				isGetNewRechargeData = false;
			}
			else if ( shopInfo.shopGiftManager.gameObject.activeSelf )
			{
				// Marks the gift tab as the consumer of the next gift answer; items and recharge
				// are marked stale.
				getGiftDataCode = 1;
				if ( shopInfo.shopGiftManager.itemList_enjoy.gameObject.activeSelf )
				{
				}
				else if ( shopInfo.shopGiftManager.itemList_week.gameObject.activeSelf )
				{
					isGetNewGiftData = false;
				}
				isGetNewItemData = false;
				isGetNewRechargeData = false;
			}
			else if ( shopInfo.shopRechargeManager.gameObject.activeSelf )
			{
				Singleton<StoreItemTempletNetMessage> .Instance.SendGetRechargeGoodsData();
				isGetNewItemData = false;
				isGetNewGiftData = false;
			}
			// An open VIP power panel re-requests gift data with code 2, which replaces the 1 set
			// above, so the answer reopens that panel.
			UIShopVipPowerShow showVip = NGUIManager.instance.GetPanel( typeof( UIShopVipPowerShow ).Name ) as UIShopVipPowerShow;
			if ( showVip != null && showVip.gameObject.activeSelf )
			{
				getGiftDataCode = 2;
				Singleton<StoreItemTempletNetMessage> .Instance.SendGetVipGiftGoodsData();
			}
			else if ( !isGetNewGiftData )
			{
				isGetNewGiftDataInVipShow = false;
			}
		}
		else
		{
			// With the shop closed, every list is marked stale.
			isGetNewItemData = false;
			isGetNewGiftData = false;
			isGetNewRechargeData = false;
			isGetNewGiftDataInVipShow = false;
		}
	}

	public void RefreshCard( object p )
	{
		// Recharge goods are re-requested only while the recharge tab is on screen; otherwise the
		// next visit reloads them.
		if ( shopInfo != null && shopInfo.gameObject.activeSelf && shopInfo.shopRechargeManager.gameObject.activeSelf )
		{
			Singleton<StoreItemTempletNetMessage> .Instance.SendGetRechargeGoodsData();
		}
		else
		{
			isGetNewRechargeData = false;
		}
	}

	//Vip礼包显示界面获取数据
	public void GetVipShopShowData( JSONObject json )
	{
		// Builds the VIP progress snapshot; the compare below uses the level stored before this
		// answer.
		vipShopShow = new VipShopShow( json.getInt( "vipLv" ), json.getInt( "vipExp" ), json.getInt( "needStone" ) );
		if ( GameData.instance.summoner.VipLevel != vipShopShow.vipLevel )
		{
			//当前商店操作界面显示且如果为礼包界面
			if ( shopInfo != null && shopInfo.gameObject.activeSelf && shopInfo.shopGiftManager.gameObject.activeSelf )
			{
				//礼包显示内部当前是周礼包还是尊享礼包
				if ( shopInfo.shopGiftManager.showEx.m_curState == 0 )
				{
					//周礼包界面
					getGiftDataCode = 1;
					isGetNewWeekGiftData = false;
					Singleton<StoreItemTempletNetMessage> .Instance.SendGetVipGiftGoodsData();
				}
				else//本身在尊享礼包界面
				{
					isGetNewGiftData = false;
					Singleton<StoreItemTempletNetMessage> .Instance.SendGetVipWeekGiftGoodsData();
					//尊享特惠显示加个标示
					ShowEnjoyFlag();
				}
			}
			else if ( shopInfo != null && shopInfo.gameObject.activeSelf && shopInfo.shopItemManager.gameObject.activeSelf )
			{
				// On the item tab, items are re-requested because a new VIP level can change them,
				// and both gift lists are marked stale.
				Singleton<StoreItemTempletNetMessage> .Instance.SendGetItemGoodsData();
				isGetNewGiftDataInVipShow = false;
				isGetNewGiftData = false;
				isGetNewWeekGiftData = false;
				ShowEnjoyFlag();
			}//不是当前礼包界面则不刷新礼包数据
			else
			{
				isGetNewGiftData = false;
				isGetNewWeekGiftData = false;
				isGetNewItemData = false;
				isGetNewGiftDataInVipShow = false;
				ShowEnjoyFlag();
			}
		}
		// Saved only after the comparison above, so a level change is seen exactly once per
		// answer.
		GameData.instance.summoner.VipLevel = vipShopShow.vipLevel;
        if(isVipDataFirst)
        {
            isVipDataFirst = false;
        }
        else
        {
            //Vip等级变化以后
            if (shopInfo != null && shopInfo.gameObject.activeSelf && shopInfo.shopRechargeManager.gameObject.activeSelf)
            {
                Singleton<StoreItemTempletNetMessage>.Instance.SendGetRechargeGoodsData();
            }
            else
            {
                isGetNewRechargeData = false;
            }

            // Refreshes the panel's VIP display only when the panel is active.
            if (shopInfo != null && shopInfo.gameObject.activeSelf)
            {
                shopInfo.SetVipData();
            }
        }
	}

	public void GetShopItemData( JSONArray array )
	{
		// Rebuilds the list from scratch, sorts it by position, marks it fresh and hands it to the
		// item tab.
		shopItemDataList.Clear();
		for ( int i = 0; i < array.Count(); i++ )
		{
			JSONObject obj = array.getJSONObject( i );
			ShopItemData shopItemData = new ShopItemData();
			shopItemData.Init( obj.getInt( "position" ), obj.getString( "itemContent" ), obj.getInt( "price" ), obj.getInt( "priceType" ), obj.getInt( "limitNum" ), obj.getString( "name" ), obj.getInt( "itemId" ), obj.getInt( "id" ), obj.getInt( "type" ), obj.getInt( "num" ),obj.getString("prices") );
			shopItemDataList.Add( shopItemData );
		}
		shopItemDataList.Sort( SortShopItemDataList );
		isGetNewItemData = true;
		shopInfo.shopItemManager.SetItemData( shopItemDataList );
	}

	/// <summary>
	/// Applies one purchase result. "nums" is the new remaining limit and nowNum is how many were
	/// just bought. Example: limit 5 becomes 3, so nowNum is 2 and haveBuyNum is allCanBuyNum minus
	/// 3.
	/// </summary>
	public void RefreshOneItemData( JSONObject jsonObj )
	{
		int id = jsonObj.getInt( "id" );
		int nums  = jsonObj.getInt( "nums" );
		int price = jsonObj.getInt( "price" );
		int type = jsonObj.getInt( "type" );
		int nowNum = 1;
		ShopItemData shopItemData = new ShopItemData();
		// indexNum counts up to the matching entry in the sorted list, which is also the row index
		// in the item list. With no match it ends at the list count, and a blank ShopItemData with
		// nowNum 1 is passed on.
		int indexNum = 0;
		foreach ( ShopItemData shopData in shopItemDataList )
		{
			if ( shopData.id == id&&shopData.type == type )
			{
				shopItemData = shopData;
				nowNum = shopItemData.limitNum - nums;
				shopItemData.limitNum = nums;
				shopItemData.priceShowNum = price; 
				shopItemData.haveBuyNum = shopItemData.allCanBuyNum - shopItemData.limitNum;
				break;
			}
			indexNum++;
		}
		shopInfo.shopItemManager.RefreshOneItemData( shopItemData, indexNum,nowNum );
	}

	//排序
	int SortShopItemDataList( ShopItemData a, ShopItemData b )
	{
		// Subtraction comparator: ascending by position.
		return a.positon - b.positon;
	}

	public void GetShopGiftData( JSONArray array )
	{
		// Gift entries take their text and prices from VipGiftConfig by level; the list is kept
		// sorted by VIP level.
		shopGiftDataList.Clear();
		for ( int i = 0; i < array.Count(); i++ )
		{
			JSONObject obj = array.getJSONObject( i );
			ShopGiftData shopGiftData = new ShopGiftData();
			shopGiftData.Init( obj.getInt( "lv" ), obj.getInt( "state" ) );
			shopGiftDataList.Add( shopGiftData );
		}
		shopGiftDataList.Sort( SortShopGiftDataList );

		if ( getGiftDataCode == 0 )
		{
			ShowMainCityFlag();
		}
		else if ( getGiftDataCode == 1 )
		{
			isGetNewGiftData = true;
			isGetNewGiftDataInVipShow = true;
			shopInfo.shopGiftManager.SetGiftData( shopGiftDataList );
			ShowMainCityFlag();
		}
		else if ( getGiftDataCode == 2 )
		{
			isGetNewGiftDataInVipShow = true;
			// Zero opens the VIP power panel at its default; any other value opens it at that
			// level.
			if ( UIShopVipPowerShow.openToVipPowerLevel == 0 )
			{
				UIPanelBase.Show<UIShopVipPowerShow>();
			}
			else
			{
				UIPanelBase.Show<UIShopVipPowerShow>( UIShopVipPowerShow.openToVipPowerLevel );
			}
		}
	}

	//获取周礼包数据
	public void GetShopWeekGiftData( JSONArray array )
	{
		// Same rebuild for weekly gifts; the tab's countdown is reset after the new data is set.
		shopWeekGiftDataList.Clear();
		for ( int i = 0; i < array.Count(); i++ )
		{
			JSONObject obj = array.getJSONObject( i );
			ShopWeekGiftData shopWeekGiftData = new ShopWeekGiftData();
			shopWeekGiftData.Init( obj.getInt( "lv" ), obj.getInt( "state" ) );
			shopWeekGiftDataList.Add( shopWeekGiftData );
		}
		isGetNewWeekGiftData = true;
		shopWeekGiftDataList.Sort( SortShopWeekGiftDataList );
		shopInfo.shopGiftManager.SetWeekGiftData( shopWeekGiftDataList );
		shopInfo.shopGiftManager.ReSetCountDownTime();
	}

	//刷新尊享礼包数据
	public void RefreshOneGiftData( JSONObject jsonObj )
	{
		// Finds the gift by VIP level and stores the server's success flag as isBuy.
		int vipLv = jsonObj.getInt( "vipLv" );
		bool isSuccess = jsonObj.getBoolean( "success" );
		ShopGiftData shopGiftData = new ShopGiftData();
		int indexNum = 0;
		foreach ( ShopGiftData shopData in shopGiftDataList )
		{
			if ( shopData.vipLevel == vipLv )
			{
				shopGiftData = shopData;
				shopGiftData.isBuy = isSuccess;
				break;
			}
			indexNum++;
		}

		if ( shopInfo != null && shopInfo.shopGiftManager.gameObject.activeSelf )
		{
			shopInfo.shopGiftManager.RefreshOneGiftData( shopGiftData, indexNum );
		}
		else
		{
			isGetNewGiftData = false;
		}
		//修改vip礼包显示界面内容 如果存在
		UIShopVipPowerShow shopVipPowerShow = NGUIManager.instance.GetPanel( typeof( UIShopVipPowerShow ).Name ) as UIShopVipPowerShow;
		if ( shopVipPowerShow != null && shopVipPowerShow.gameObject.activeSelf )
		{
			shopVipPowerShow.ChangeState();
		}

		// The bought gift's reward id is expanded into reward strings for the reward panel. The
		// flags are then recomputed, because a purchase can clear the red dot.
		List<string> strs = UIGetRewardTip.FormRewardListS( shopGiftData.shopContentId, 1 );
		GiftShowData giftShowData = new GiftShowData( strs );
		MainThread.instance.nguiManager.ShowPanel( UIPanelName.GetPanelName( UIPanelName.PanelNameType.PANEL_GETREWARD_NEW ), giftShowData );
		ShowMainCityFlag();
	}

	//刷新周礼包数据
	public void RefreshOneWeekGiftData( JSONObject jsonObj )
	{
		int vipLv = jsonObj.getInt( "vipLv" );
		bool isSuccess = jsonObj.getBoolean( "success" );
		ShopWeekGiftData shopWeekGiftData = new ShopWeekGiftData();
		int indexNum = 0;
		foreach ( ShopWeekGiftData shopData in shopWeekGiftDataList )
		{
			if ( shopData.vipLevel == vipLv )
			{
				shopWeekGiftData = shopData;
				shopWeekGiftData.isBuy = isSuccess;
				break;
			}
			indexNum++;
		}

		if ( shopInfo != null && shopInfo.shopGiftManager.gameObject.activeSelf )
		{
			shopInfo.shopGiftManager.RefreshOneWeekGiftData( shopWeekGiftData, indexNum );
		}
		else
		{
			isGetNewWeekGiftData = false;
		}

		// The weekly reward list comes straight from the answer's "items", each written as
		// "id|nums".
		List<string> strs = new List<string>();
		JSONArray array = jsonObj.getJSONArray( "items" );
		for ( int i = 0; i < array.Count(); i++ )
		{
			JSONObject jsonObject = array.getJSONObject( i );
			string array_itemId = jsonObject.getString( "id" );
			int array_itemNum = jsonObject.getInt( "nums" );
			strs.Add( array_itemId + "|" + array_itemNum );
		}
		GiftShowData giftShowData = new GiftShowData( strs );
		MainThread.instance.nguiManager.ShowPanel( UIPanelName.GetPanelName( UIPanelName.PanelNameType.PANEL_GETREWARD_NEW ), giftShowData );
	}

	int SortShopGiftDataList( ShopGiftData a, ShopGiftData b )
	{
		return a.vipLevel - b.vipLevel;
	}

	int SortShopWeekGiftDataList( ShopWeekGiftData a, ShopWeekGiftData b )
	{
		return a.vipLevel - b.vipLevel;
	}

	public void GetShopRechargeData( JSONArray array )
	{
		// Each entry takes its PayConfig by id. The list is sorted by the config's sortOrder, and
		// the panel gets it only while active.
		shopRechargeDataList.Clear();
		for ( int i = 0; i < array.Count(); i++ )
		{
			JSONObject obj = array.getJSONObject( i );
			ShopRechargeData shopItemData = new ShopRechargeData();
			shopItemData.Init( obj.getInt( "id" ), obj.getInt( "isRecharge" ),obj.getInt("days") );
			shopRechargeDataList.Add( shopItemData );
		}
		shopRechargeDataList.Sort( SortShopRechargeDataList );
		isGetNewRechargeData = true;
		if ( shopInfo != null && shopInfo.gameObject.activeSelf )
		{
			shopInfo.shopRechargeManager.SetRechargeData( shopRechargeDataList );
		}
	}

	/// <summary>
	/// Marks the recharged goods by order id and refreshes that row, using the same index-matching
	/// rule as RefreshOneItemData.
	/// </summary>
	public void RefreshShopRechargeData( int orderId )
	{
		ShopRechargeData shopData = new ShopRechargeData();
		int indexNum = 0;
		foreach ( ShopRechargeData rechargeData in shopRechargeDataList )
		{
			if ( rechargeData.id == orderId )
			{
				shopData = rechargeData;
				shopData.isRecharge = true;
				break;
			}
			indexNum++;
		}
		shopInfo.shopRechargeManager.RefreshOneRechargeData( shopData, indexNum );
	}

	int SortShopRechargeDataList( ShopRechargeData a, ShopRechargeData b )
	{
		PayConfig payA = a.payConfig;
		PayConfig payB = b.payConfig;
		return payA.sortOrder.CompareTo( payB.sortOrder );
	}
}

//VIP商店显示数据
public class VipShopShow
{
	public int vipLevel;
	public int vipExp;
	public int needStone;
	public int vipAllExp;

	public VipShopShow( int vipLevel, int vipExp, int needStone )
	{
		this.vipLevel = vipLevel;
		this.vipExp = vipExp;
		this.needStone = needStone;

		// Sum of current experience and the stones still needed. Example: 300 + 200 = 500.
		vipAllExp = vipExp + needStone;
	}
}

//商店道具数据
public class ShopItemData
{
	public int positon;
	public int goodsId;
	public List<ItemContent> itemContentList = new List<ItemContent>();
	public string showName;
	public string itemContentText;
	public string priceShowItemId;
	public int priceShowNum;
	public int limitNum;
	public string showItemId;
	public string showDes;
	public int id;
	public int type;
	public int haveBuyNum;
    public string[] prices;
	public int allCanBuyNum;

	public ShopItemData()
	{
	}

	public void Init( int positon, string itemContent, int price, int priceType, int limitNum, string goodsName, int goodsId, int id, int type, int haveBuyNum, string prices )
	{
		this.showName = goodsName;
		this.positon = positon;
		this.goodsId = goodsId;
		// priceType 1 prices in the RMB item; any other value prices in gold.
		priceShowItemId = priceType == 1 ? Money.RmbItemId : Money.GoldItemId;
		priceShowNum = price;
		this.limitNum = limitNum;
		this.itemContentText = itemContent;
		this.id = id;
		this.type = type;
		// itemContent is entries split by '|', each "itemId*count". Example: "a*5|b*2" gives two
		// entries, with counts 5 and 2.
		string[] itemContents = itemContent.Split( new char[] { '|' } );
		foreach ( string strItem in itemContents )
		{
			ItemContent itC;
			itC.itemId = string.Empty;
			itC.itemNum = 0;
			itC.itemNumShowText = string.Empty;
			string[] oneItem = strItem.Split( new char[] { '*' } );
			itC.itemId = oneItem[0];
			itC.itemNum = int.Parse( oneItem[1] );
			itC.itemNumShowText = oneItem[1];
			itemContentList.Add( itC );
		}
		// A single item shows its own icon and description. A bundle shows the configured shop
		// icon and a description of comma-joined item names, with no trailing comma.
		if ( itemContentList.Count == 1 )
		{
			showItemId = itemContentList[0].itemId;
			showDes = ItemPrototypeLoad.GetItemPrototype( showItemId ).describe;
		}
		else
		{
			showItemId = ConfigQitaLoad.shopItemShowId;
			showDes = StrUtil.GetStr("购买可获得:");
			int i = 0;
			foreach ( ItemContent itemContent2 in itemContentList )
			{
				string itemName = ItemPrototypeLoad.GetItemPrototype( itemContent2.itemId ).name;
				if ( i != itemContentList.Count - 1 )
				{
					showDes = showDes + itemName + ",";
				}
				else
				{
					showDes += itemName;
				}
				i++;
			}
		}
		this.haveBuyNum = haveBuyNum;
        // The prices string is kept as comma-split parts.
        this.prices = prices.Split(new char[] { ',' });
		// Server "num" is the bought count, so the total is bought plus remaining. Example: 2 + 3
		// = 5.
		allCanBuyNum = haveBuyNum + limitNum;
	}

	public struct ItemContent
	{
		public string itemId;
		public int itemNum;
		public string itemNumShowText;
	}
}

//商店尊享礼包数据
public class ShopGiftData
{
	public int vipLevel;
	public string name;
	public string showItemId;
	public string des;
	public int oldPrice;
	public int nowPrice;
	public string shopContentId;
	public bool isBuy;

	public ShopGiftData()
	{
	}

	public void Init( int vipLv, int state )
	{
		vipLevel = vipLv;
		// Looked up with the dictionary indexer, so the level must exist in the VIP gift config.
		// Any nonzero state counts as bought.
		VipGiftConfig vipGiftConfig = VipGiftConfigLoad.vipGiftConfigDic[vipLv];
		name = vipGiftConfig.name;
		showItemId = vipGiftConfig.giftSpriteResourceId;
		des = vipGiftConfig.des;
		oldPrice = vipGiftConfig.oldPrice;
		nowPrice = vipGiftConfig.nowPrice;
		shopContentId = vipGiftConfig.rewardId;
		isBuy = state == 0 ? false : true;
	}
}

public class ShopWeekGiftData
{
	public int vipLevel;
	public string name;
	public List<VipWeekGiftConfig.GiftShow> giftShowList;
	public string des;
	public int oldPrice;
	public int nowPrice;
	public string shopContentId;
	public bool isBuy;

	public ShopWeekGiftData()
	{
	}

	public void Init( int vipLv, int state )
	{
		vipLevel = vipLv;
		VipWeekGiftConfig vipGiftConfig = VipWeekGiftConfigLoad.vipWeekGiftConfigDic[vipLv];
		name = vipGiftConfig.name;
		giftShowList = vipGiftConfig.giftShowList;
		des = vipGiftConfig.des;
		oldPrice = vipGiftConfig.oldPrice;
		nowPrice = vipGiftConfig.nowPrice;
		shopContentId = vipGiftConfig.dropRewardId;
		isBuy = state == 0 ? false : true;
	}
}

//商店充值数据
public class ShopRechargeData
{
	public int id;
	public PayConfig payConfig;
	public bool isRecharge;
	public int lastDays;

	public ShopRechargeData()
	{
	}

	public void Init( int id, int isRechargeNum, int lastDays )
	{
		this.id = id;
		// An unknown id is logged, and payConfig stays unset.
		if ( PayConfigLoad.payConfigDic.ContainsKey( id ) )
		{
			payConfig = PayConfigLoad.payConfigDic[id];
		}
		else
		{
			Debuger.LogError( "服务器下发的充值商品ID在客户端的pay.csv表找不到,此ID为" + id );
		}

		isRecharge = isRechargeNum == 0 ? false : true;
		this.lastDays = lastDays;
	}
}

//首充数据
public class FirstRechageState
{
	public enum RechargeState
	{
		NoRecharge = 0,
		NoGet = 1,
		Done = 2,
	}

	public RechargeState rechargeState;

	public FirstRechageState()
	{
	}

	public void Init( int state )
	{
		// Cast without a range check; values outside 0..2 match none of the handlers' branches.
		rechargeState = (RechargeState)state;
	}
}

//商店道具数据显示
public class UIShopItemData : MonoBehaviour
{
	public UIItemIcon itemIcon;
	public UIButton button_itemIcon;
	public UILabel name;
	public UIClipSprite priceShow;
	public UILabel priceNum;
	public UILabel lastBuyTime;
	public UILabel des;
	public UIButton button_buy;
	public UIItemEx button_buyEx;
	public UIShopBuyChooseNum buyChooseNum;

	private ShopItemData nowShopItemData;
	private BuyState buyState;
	private enum BuyState
	{
		CanBuy,
		NoBuy
	}

	/// <summary>
	/// Re-initialises the row with the updated data, then shows the reward. A single item shows
	/// count × buyNum, for example 10 × 2 = 20; a bundle shows its whole content.
	/// </summary>
	public void Refresh( ShopItemData shopItemData,int buyNum )
	{
		Init( shopItemData );
		if ( nowShopItemData.itemContentList.Count == 1 )
		{
			List<string> strs = new List<string>();
			strs.Add( nowShopItemData.itemContentList[0].itemId + "|" + nowShopItemData.itemContentList[0].itemNum * buyNum );
			GiftShowData giftShowData = new GiftShowData( strs );
			MainThread.instance.nguiManager.ShowPanel( UIPanelName.GetPanelName( UIPanelName.PanelNameType.PANEL_GETREWARD_NEW ), giftShowData );
		}
		else
		{
			GiftShowData giftShowData = new GiftShowData( nowShopItemData.showItemId, nowShopItemData.showName, nowShopItemData.itemContentText );
			MainThread.instance.nguiManager.ShowPanel( UIPanelName.GetPanelName( UIPanelName.PanelNameType.PANEL_GETREWARD_NEW ), giftShowData );
		}
	}

	public void Init( ShopItemData shopItemData )
	{
		nowShopItemData = shopItemData;
		itemIcon.Init( shopItemData.showItemId, 0, false, false, ItemTipsType.ItemSmallTips );
		if ( nowShopItemData.itemContentList.Count == 1 )
		{
			// English text adds a space before the multiplication sign.
			string consort = "[ffffff]×";
			if ( ComLanguage.instance.UseLanguage == ComLanguage.Language.EN )
			{
				consort = "[ffffff] ×";
			}
			name.text = MainThread.instance.itemManager.GetItemName( nowShopItemData.itemContentList[0].itemId ) + consort + nowShopItemData.itemContentList[0].itemNum;
		}
		else
		{
			name.text = shopItemData.showName;
		}
		UIHelper.AutoSetItemIconByID( priceShow, shopItemData.priceShowItemId );
		priceNum.text = shopItemData.priceShowNum.ToString();

		// A limit of -1 hides the counter and leaves buyState as it was; the enum's default is
		// CanBuy.
		if ( shopItemData.limitNum != -1 )
		{
			lastBuyTime.gameObject.SetActive( true );
			string str = string.Empty;
			// Type 1 shows a lifetime limit; other types show today's remaining count.
			if ( shopItemData.type == 1 )
			{
				str = StrUtil.GetStr( "[c5ac1c]总共可购买{0}个" );
			}
			else
			{
				str = StrUtil.GetStr( "[4a88bc]今日还可购买{0}个" );
			}
			lastBuyTime.text = string.Format( str, shopItemData.limitNum );

			// Zero remaining switches the button to state 1 and blocks Buy.
			if ( shopItemData.limitNum == 0 )
			{
				button_buyEx.SetState( 1, true, true );
				buyState = BuyState.NoBuy;
			}
			else
			{
				button_buyEx.SetState( 0, true, true );
				buyState = BuyState.CanBuy;
			}
		}
		else
		{
			lastBuyTime.gameObject.SetActive( false );
		}

		des.text = shopItemData.showDes;

		// EventDelegate.Set replaces earlier handlers, so refreshing a row does not stack clicks.
		EventDelegate.Set( button_buy.onClick, Buy );
		EventDelegate.Set( button_itemIcon.onClick, ShowItemTips );
	}

	//显示Tips
	void ShowItemTips()
	{
		SndManage.PlayUISnd( SndManage.UISndType.ui_btn_normal );
		if ( nowShopItemData.itemContentList.Count == 1 )
		{
			// Single items of item type 24 open rune tips; other single items use the small tips,
			// and bundles open the gift show panel.
			if ( ItemTypeLoad.Get( nowShopItemData.itemContentList[0].itemId ).id == 24 )
			{		
				UIItemTipsManager.GetTips( nowShopItemData.itemContentList[0].itemId, ItemTipsType.RuneItemTips );
			}
			else
			{
				UIItemTipsManager.GetTips( nowShopItemData.itemContentList[0].itemId, ItemTipsType.ItemSmallTips );
			}
		}
		else
		{
			UIPanelBase.Show<UIShopGiftShow>( nowShopItemData.itemContentText );
		}
	}

	void Buy()
	{
		SndManage.PlayUISnd( SndManage.UISndType.ui_btn_normal );
		if ( buyState == BuyState.CanBuy )
		{
			// Opens the quantity chooser for this row's data; the purchase itself continues from
			// there.
			buyChooseNum.gameObject.SetActive( true );
			buyChooseNum.Init( nowShopItemData );
		}//购买次数已经用完
		else if ( buyState == BuyState.NoBuy )
		{
			MainThread.instance.nguiManager.hintPanel.ShowHint( StrUtil.GetStr("当日购买次数已经用完") );
		}
	}
}

//商店道具manager
public class UIShopItemManager : MonoBehaviour
{
	public UIItemList itemList;

	public void Init()
	{
		// Reuses the cached list while it is fresh. Otherwise it sends a request, and the agent's
		// GetShopItemData calls SetItemData when the answer arrives.
		UIShopInfoAgent shopInfoAgent = MainThread.instance.nguiManager.shopInfoAgent;
		if ( !shopInfoAgent.isGetNewItemData )
		{
			Singleton<StoreItemTempletNetMessage>.Instance.SendGetItemGoodsData();
		}
		else
		{
			SetItemData( shopInfoAgent.shopItemDataList );
		}
	}

	public void SetItemData( List<ShopItemData> shopItemDataList )
	{
		itemList.SetList( shopItemDataList );
		itemList.ResetPosition();
	}

	/// <summary>
	/// i must be the entry's position in the sorted list, because rows are fetched by active index.
	/// </summary>
	public void RefreshOneItemData( ShopItemData itemData, int i,int buyNum )
	{
		UIShopItemData shopItemData = itemList.GetOneActive<UIShopItemData>( i );
		shopItemData.Refresh( itemData, buyNum );
	}
}
