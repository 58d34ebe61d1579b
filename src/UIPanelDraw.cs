/*
 * Runs the draw panel. It shows up to four draw buttons with prices, free counts and cooldowns,
 * sends draw requests and routes results into UIDrawResult. A click goes through OnButtonClick and
 * RecruitSlave, which checks for a free turn or enough funds. SureToDraw then picks the model type
 * and asks the agent to draw. UpdateLuckyDrawResult parses the reply and shows one or ten results,
 * and UpdateDrawPanelData refreshes the buttons from server data. ShowModle and HideModle own a
 * temporary render texture that caSelf draws the model into.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelDraw : UIPanelBase
{
    public GameObject longGO;
    public GameObject longCameraGO;
    public GameObject backGo;
	public DrawItem[] drawItems;
	public DrawExchange exItem;
    public DrawExchange exSlave;
    public UIDrawResult drawResult;
    public SlaveLuckyDrawAgent agent;
    public UILabel label_gold;
    public UILabel label_RMB;
    public UIButton button_addRMB;
    public UIButton button_addGold;
    public UIButton button_duihuan;
    public UIClipSprite duihuanCostImage;
    public UILabel duihuanCostNumText;

    public UIButton toDuihuanTip;

    private GameObject drawLongContainer;
    public GameObject centreAnchor;
    public Camera caSelf;

    /// <summary>
    /// FREE is used when a free turn is spent and ZS otherwise; the value is sent with each draw
    /// request.
    /// </summary>
    public enum CostType : byte
    {
        FREE,
        ZS,
    }

    //获取的将信息
    public class GetItem
    {
        public bool isSlave;
        public string itemId;
        public int count;
        public bool isRepeat;
        public bool isSpeShow;
        /// <summary>
        /// For a slave only the prefix is returned, without the id.
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;
            if (isSlave)
            {
                result += "slave:";
            }
            else
            {
                result += "item:" + itemId;
            }
            return result;
        }
    }

    [System.Serializable]
    public class DrawExchange
    {
        public UILabel exNum;
        public UIButton exButton;
        public ShopCode shopCode;
        public enum ExChangeType
        {
            item,
            slave,
        }
        private ExChangeType exTpye;

        /// <summary>
        /// Shows the held amount of gold for item exchanges or of rmb for slave exchanges. Set
        /// replaces the click handler, so calling Init again does not stack handlers.
        /// </summary>
        public void Init(ExChangeType type)
        {
            exTpye = type;
            string moneyId = string.Empty;
            switch (type)
            {
                case ExChangeType.item:
                    moneyId = Money.GoldItemId;
                    break;
                case ExChangeType.slave:
                    moneyId = Money.RmbItemId;
                    break;
            }
            exNum.text = UIGetItemNum.GetitemNumText(moneyId);
            EventDelegate.Set(exButton.onClick, ToExChange);
        }

        private void ToExChange()
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            UIPanelBase.Show<UIDuiHuanPanel>(shopCode);
        }

    }

    //抽1次和抽10次的按钮
    [System.Serializable]
    public class DrawItem
    {
        public UIButton button;
        public UILabel label_price;
        public GameObject backGo;
        public int index; //抽mypubs.xml进行索引
        private System.Action<DrawItem> onDrawSlave;
        public UITimepieceManager.Timepiece timepiece;
        public Pub pub;
        public UILabel freeTag;//免费标示
        public GameObject costObj;

		[HideInInspector]
        public int time;

        public Money price;
        [HideInInspector]
        public int count;
       
		private System.Action requestPanelData;
		public UILabel label_describ;


        //大龙转盘赋值项
        public UIItemEx ex;
        public bool isBig;
        public GameObject showCost;
        public UIClipSprite costImage;
        public UILabel costNum;

        public UILabel costItemName;
        public UIClipSprite costItemImage;
        public UILabel costItemNum;
        public UIItemEx costEx;


		private bool isLevelLimit;

        /// <summary>
        /// pub is looked up by index, so index must be set before Init; clearing onClick first lets
        /// Init run again without doubling the handler.
        /// </summary>
        public void Init(Action requestPanelData, Action<DrawItem> onDrawSlave)
        {
            pub = Pub.Get(index);
            this.requestPanelData = requestPanelData;
            button.onClick.Clear();
            button.onClick.Add(new EventDelegate(OnClick));
            this.onDrawSlave = onDrawSlave;
        }

        public void SetData(int freeCount, int timepiece)
        {
			// Items with index above 1 are marked level limited, and their disable overlay shows
			// while the summoner's level is below 1.
			if (index > 1) {
				isLevelLimit = true;
				if (GameData.instance.summoner.level < 1) {
					
					button.transform.FindChild("disable").gameObject.SetActive(true);
				} else {
					if(button.transform.FindChild("disable").gameObject.activeSelf){
						button.transform.FindChild("disable").gameObject.SetActive(false);
					}
				}
			}else{
				isLevelLimit = false;
			}

			
            time = timepiece;
            // The previous countdown is removed before any new one is added, so repeated SetData
            // calls never leave two timers writing the label.
            if (this.timepiece != null)
            {
                UITimepieceManager.Remove(this.timepiece);
            }

            // A missing price falls back to an empty Money, so the label and the funds check still
            // have a value.
            price = MainThread.instance.itemManager.GetPrice(pub.priceId);
            if (price == null)
            {
                price = new Money();
            }

            if (label_price != null)
            {
                label_price.text = price.GetMainValueForShow().ToString();
            }
            count = freeCount;

			//具体赋值
			if(isBig)
			{
				// costNum shows how many of the pub 3 cost item are held. costEx state 1 shows the
				// item cost when the held amount reaches itemNum; state 0 is used otherwise.
				Pub.GetCostItem costItem = Pub.Get(3).costItem;

				if(!string.IsNullOrEmpty(costItem.itemId)){
					string itemId = costItem.itemId;
					int itemHave = UIGetItemNum.GetitemNum(itemId);
					costItemName.text = MainThread.instance.itemManager.GetItemName(itemId);

					UIHelper.AutoSetItemIconByID(costImage, itemId, true);
					costNum.text = itemHave.ToString();

					if(itemHave >= costItem.itemNum){
						costEx.SetState(1, true, true);
						UIHelper.AutoSetItemIconByID(costItemImage, itemId, true);
						costItemNum.text = costItem.itemNum.ToString();
					}else{
						costEx.SetState(0, true, true);
					}
				}
				
			}

            if (label_describ != null)
            {
                // A nonzero cooldown shows a countdown and the paid cost; zero shows the remaining
                // free count and the free tag instead.
                if (timepiece != 0)
                {
                    this.timepiece = new UITimepieceManager.Timepiece(label_describ, true, timepiece, StrUtil.GetStr("后免费"), OnCountDownEnd, string.Empty);
                    UITimepieceManager.Add(this.timepiece);

					if(ex != null){
                        ex.SetState(1,true,true);
                    }else{
                       
					   costObj.gameObject.SetActive(true);
						freeTag.gameObject.SetActive(false);
                    }

                }
                else
                {
                    label_describ.text = StrUtil.GetStr("剩余免费次数:") + count;
				  
					if(ex != null){
                    	ex.SetState(0, true, true);
                    }else{
                   		costObj.gameObject.SetActive(false);
						freeTag.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// When the countdown ends, panel data is requested again, and UpdateDrawPanelData then
        /// resets this item.
        /// </summary>
        private void OnCountDownEnd()
        {
            if (requestPanelData != null)
            {
                requestPanelData();
            }
        }

        /// <summary>
        /// Stops any running guide before passing this item to the panel's click handler.
        /// </summary>
        private void OnClick()
        {
            UIGuideMgr.StopGuide();
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            if (onDrawSlave != null)
            {
                onDrawSlave(this);
            }
        }
    }

    /// <summary>
    /// Reports whether the last clicked draw button was the big one; it is set in OnButtonClick.
    /// </summary>
    public bool m_nowIsBig
    {
        get
        {
            return nowIsBig;
        }
    }

    /// <summary>
    /// Each DrawItem gets RequestPanelDate for when its countdown ends and OnButtonClick for
    /// clicks. The result view gets DrawAgain for its Again button.
    /// </summary>
    protected override void InitImp(MainThread thread, System.Object parms)
    {
        mainThread = thread;
        agent = mainThread.nguiManager.slaveAgent.luckyDrawAgent;
        isLayerOne = false;
        EventDelegate.Add(closeButton.onClick, OnBackClick);
        EventDelegate.Add(button_addGold.onClick, OnAddGold);
        EventDelegate.Add(button_addRMB.onClick, OnAddRMB);
        EventDelegate.Set(button_duihuan.onClick, OpenDuiHuanShop);
        EventDelegate.Set(toDuihuanTip.onClick, ToDuiHuanTip);

        for (int i = 0; i < drawItems.Length; i++)
        {
			drawItems[i].Init(RequestPanelDate, OnButtonClick);
        }

        drawResult.Init(mainThread, DrawAgain,this);
        //关闭镜头体
        caSelf.gameObject.SetActive(false);
    }


    private void ToDuiHuanTip()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        UIItemTipsManager.GetTips(ItemPrototypeLoad.bigDragonIntegral, ItemTipsType.ItemSmallTips);
    }

    private void OpenDuiHuanShop()
    {
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        // DealData is passed to the shop as its callback, so the panel can rebuild itself from it.
        UIDuiHuanPanel.Open(ShopCode.BigLong, DealData);
    }


    private void OnBackClick()
    {
        BackPanel();
		HideLong();
    }

    private void OnAddRMB()
    {
        MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.PANEL_SLAVE_DEAW);
    }

    private void OnAddGold()
    {
        NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_SHOP, ShopCode.Gold);
        // Opens the gold shop and closes this panel.
        ClosePanel();
    }

    private float timer;
    private string tempGold;
    private string tempRmb;

    private float intervalTime = 0.2f;
    /// <summary>
    /// Polls both currencies every 0.2 s rather than every frame, and writes a label only when its
    /// text changes. timer is reset to 0, so any time past the interval is dropped.
    /// </summary>
    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= intervalTime)
        {

            int goldCount = GameData.instance.summoner.money.GetById(0);
            int rmbCount = GameData.instance.summoner.money.GetById(1);
            tempGold = Money.GetGoldShow(goldCount, 1000000);
            tempRmb = rmbCount.ToString();
            if (label_RMB.text != tempRmb)
            {
                label_RMB.text = tempRmb;
            }
            if (label_gold.text != tempGold)
            {
                label_gold.text = tempGold;
            }
            timer = 0;
        }
        
    }
    public override void UpdatePanel(System.Object parms)
    {
        DealData();

    }


    /// <summary>
    /// Resets the panel to its idle view: the model is released and hidden, data is requested, the
    /// anchor is shown, exchange counts are refreshed and the result view is hidden.
    /// </summary>
    private void DealData()
    {
        HideModle();
        RequestPanelDate();
        ShowLong();

        SetDuihuanData();

        drawResult.gameObject.SetActive(false);
        exItem.Init(DrawExchange.ExChangeType.item);
        exSlave.Init(DrawExchange.ExChangeType.slave);
    }
    private void SetDuihuanData(){

        UIHelper.AutoSetItemIconByID(duihuanCostImage, ItemPrototypeLoad.bigDragonIntegral, true);
        duihuanCostNumText.text = UIGetItemNum.GetitemNumText(ItemPrototypeLoad.bigDragonIntegral);
    }

	public UITexture resultLongTexture;
    /// <summary>
    /// ReleaseTemporary returns the texture to Unity's pool, and clearing the field makes the next
    /// ShowModle get a new one.
    /// </summary>
    public void HideModle()
    {
        if(renderTexture != null){
            RenderTexture.ReleaseTemporary(renderTexture);//Release方式释放
            renderTexture = null;
        }
		caSelf.gameObject.SetActive(false);
		resultLongTexture.cachedGameObject.SetActive(false);
    }


    private RenderTexture renderTexture;

    public void ShowModle()
    {
		caSelf.gameObject.SetActive(true);
		resultLongTexture.cachedGameObject.SetActive(true);
        if (renderTexture == null)
        {
			
            // Below 1024 px of screen width the screen size is used. Otherwise the width is fixed
            // at 1024 and the height keeps the aspect ratio; for example, 1920x1080 gives
            // 1024x576.
            if(Screen.currentResolution.width < 1024){
                renderTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
            }else{
                int tempWidth = 1024;
                int tempHeight = (int)(((float)Screen.currentResolution.height / (float)Screen.currentResolution.width) * tempWidth);
                renderTexture = RenderTexture.GetTemporary(tempWidth, tempHeight, 24, RenderTextureFormat.ARGB32);
            }
        }
		
		caSelf.gameObject.SetActive(true);

        caSelf.targetTexture = renderTexture;//需要在gameobject处于active状态进行该操作
		caSelf.useOcclusionCulling = false;
        resultLongTexture.mainTexture = caSelf.targetTexture;
    }

	public void ShowLong() {
		centreAnchor.SetActive(true);
	}

	public void HideLong() {
		centreAnchor.SetActive(false);
	}

    protected override void OnDispose()
    {

    }

    public void RequestPanelDate()
    {
        agent.RequestDrawPanelData(this);
    }

    /// <summary>
    /// At most four entries are applied, pairing entry i with drawItems[i], so drawItems needs that
    /// many elements.
    /// </summary>
    public void UpdateDrawPanelData(List<SlaveLuckyDrawAgent.DrawItemDate> datas)
    {
        for (int i = 0; i < datas.Count; i++)
        {
            if (i >= 4) break;
            drawItems[i].SetData(datas[i].freeNum, datas[i].cdTime);
			
        }
        exItem.Init(DrawExchange.ExChangeType.item);
        exSlave.Init(DrawExchange.ExChangeType.slave);

        SetDuihuanData();
    }
    /// <summary>
    /// Set in RecruitSlave, so DrawAgain can repeat the draw and the result view can show the last
    /// item's price.
    /// </summary>
    DrawItem lastDrawItem;

    Pub.DrawType lastDrawType;

    CostType lastCostType;
    private bool nowIsBig;

    private void DrawAgain()
    {
        
        // Nothing happens before the first draw, because lastDrawItem is only set in RecruitSlave.
        if (lastDrawItem != null)
        {
            RecruitSlave(lastDrawItem, lastDrawType);
        }
    }

    public void UpdateLuckyDrawResult(JSONObject jsonObj)
    {

        int mypubsIndex = jsonObj.getInt("pubsIndex");
        Pub.DrawType drawOffType = (Pub.DrawType)jsonObj.getInt("drawOffType");
        JSONArray jsonArr = jsonObj.getJSONArray("itemList");
        JSONArray jsonArrOther = jsonObj.getJSONArray("itemOtherList");

        List<GetItem> getItemList = new List<GetItem>();
        List<GetItem> getItemListOther = new List<GetItem>();

        // Each entry supplies only id and nums; isSlave and the other flags keep their defaults.
        for (int i = 0; i < jsonArr.Count(); i++)
        {
            JSONObject itemJson = jsonArr.getJSONObject(i);
            GetItem temp = new GetItem();
            temp.itemId = itemJson.getString("id");
            temp.count = itemJson.getInt("nums");
            getItemList.Add(temp);
        }

        for (int i = 0; i < jsonArrOther.Count(); i++)
        {
            JSONObject itemJson = jsonArrOther.getJSONObject(i);
            GetItem temp = new GetItem();
            temp.itemId = itemJson.getString("id");
            temp.count = itemJson.getInt("nums");
            getItemListOther.Add(temp);
        }


        //随机排列 规范抽取结果的随机性，不再依赖抽取
        List<GetItem> randomCfgL = new List<GetItem>();

        // Builds a reordered copy by inserting each item at Random.Range(0, Count). With int
        // arguments that range excludes Count, and for the first item both bounds are 0.
        foreach (var item in getItemList)
        {
            randomCfgL.Insert(UnityEngine.Random.Range(0, randomCfgL.Count),item);
        }

        getItemList = randomCfgL;

        // A NORMAL reply with at least one item shows only the first item after reordering.
        // Anything else, including a NORMAL reply with no items, goes to the list view. Price and
        // type come from the last click, not from the reply.
        if (drawOffType == Pub.DrawType.NORMAL && getItemList.Count >= 1)
        {
			if (getItemList[0] != null)
			{
				
				drawResult.SetData(getItemList[0], lastDrawItem.price, curLongType);
			}
		}
		else
		{
			drawResult.SetData(getItemList,getItemListOther, lastDrawItem.price, curLongType);
		}
		
        HideLong();
    }

    /// <summary>
    /// Set by SureToDraw before the request is sent, and read when the result is shown.
    /// </summary>
    UISlaveDrawLong.LongType curLongType;

    void OnButtonClick(DrawItem item)
    {
        // When ShowEquipIsMax returns true, the draw is handed to it as a callback and nothing
        // more happens here; otherwise the draw runs at once. In both paths nowIsBig is set and
        // the model is shown after the request.
        if (mainThread.nguiManager.equipInfoAgent.ShowEquipIsMax(() =>
        {

            RecruitSlave(item, item.pub.drawType);
            nowIsBig = item.isBig;
            ShowModle();
        }))
        {
            return;
        }
        else
        {
            RecruitSlave(item, item.pub.drawType);
            nowIsBig = item.isBig;
            ShowModle();
        }
    }

    /// <summary>
    /// Remembers the item and type for DrawAgain, and assumes a paid draw until a free turn is
    /// found.
    /// </summary>
    public void RecruitSlave(DrawItem item, Pub.DrawType type)
    {
        lastDrawItem = item;
        lastDrawType = type;
        lastCostType = CostType.ZS;
        // The price's main currency id picks the prompt below: 1 offers a recharge and 0 offers a
        // purchase. Any other id returns without a prompt.
        int itemIndex = item.price.GetMainIdForShow();
        switch (type)
        {
            case Pub.DrawType.NORMAL:
                // A normal draw is free when count is not negative and no cooldown time remains.
                if (item.count >= 0 && item.time == 0)
                {
                    lastCostType = CostType.FREE;
                    SureToDraw();
                }
                else
                {

                    //判定 金币钻石是否足够 
                    if(!GameData.instance.summoner.money.IsEnough(item.price))
                    {
                        if (itemIndex == 1)
                        {
                            mainThread.nguiManager.hintPanel.ShowComfirm(ClientCodeMessage.GetText("draw_1_1") + StrUtil.GetStr("是否前往充值"), UIPanelHint.ComfirmType.OKAndCancel, delegate ()
                            {
                                //打开充值界面
                                UIPanelBase.Show<UIShopInfo>(0);
                                ClosePanel();
                            }, string.Empty);
                        }
                        else if (itemIndex == 0)
                        {
                            mainThread.nguiManager.hintPanel.ShowComfirm(ClientCodeMessage.GetText("draw_1_2") + StrUtil.GetStr("是否前往购买"), UIPanelHint.ComfirmType.OKAndCancel, delegate ()
                            {
                                //打开元宝购买界面
                                UIPanelBase.Show<UIShopInfo>();
                                ClosePanel();
                            }, string.Empty);
                        }
                        return;
                    }
                    SureToDraw();
                }
                break;
            case Pub.DrawType.Ten:
                // A ten draw is blocked only when the pub 3 cost item is short and the money is
                // also not enough; either one alone lets it go ahead.
                if (UIGetItemNum.GetitemNum(Pub.Get(3).costItem.itemId) < Pub.Get(3).costItem.itemNum && !GameData.instance.summoner.money.IsEnough(item.price))
                {
					if (itemIndex == 1)
                    {
						mainThread.nguiManager.hintPanel.ShowComfirm(ClientCodeMessage.GetText("draw_1_1") + StrUtil.GetStr("是否前往充值"), UIPanelHint.ComfirmType.OKAndCancel, delegate ()
                        {
							//打开充值界面
                            UIPanelBase.Show<UIShopInfo>(0);
							ClosePanel();
						}, string.Empty);
					}
					else if (itemIndex == 0)
                    {
						mainThread.nguiManager.hintPanel.ShowComfirm(ClientCodeMessage.GetText("draw_1_2") + StrUtil.GetStr("是否前往购买"), UIPanelHint.ComfirmType.OKAndCancel, delegate ()
                        {
							//打开元宝购买界面
                            UIPanelBase.Show<UIShopInfo>();
							ClosePanel();
						}, string.Empty);
					}
					return;
				}
				SureToDraw();
                break;
            default:
                break;
        }
    }

    private void SureToDraw()
    {
        // Indexes 0 and 1 use the small model and 2 and 3 the big one; any other index keeps the
        // type from the previous draw.
        switch (lastDrawItem.index)
        {
            case 0:
                curLongType = UISlaveDrawLong.LongType.small;
                break;
			case 1:
				curLongType = UISlaveDrawLong.LongType.small;
				break;
			case 2:
				curLongType = UISlaveDrawLong.LongType.big;
				break;
			case 3:
				curLongType = UISlaveDrawLong.LongType.big;
				break;
            default:
                break;
        }
        agent.RequestLuckyDraw(lastDrawItem.index, lastCostType);
    }

    public override void BackPanel()
    {
        base.BackPanel();
    }
}
