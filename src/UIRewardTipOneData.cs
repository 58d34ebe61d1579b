/*
 * Shows one entry in a reward tip, either an item with a count or a gift entry. Each Init stores
 * the mode and data that OpenTips reads when the button, wired once in Awake, is clicked. Item
 * mode opens item or rune tips on the stored layer. Gift mode opens the shop gift view.
 */
using UnityEngine;

public class UIRewardTipOneData : MonoBehaviour 
{
    public UISprite iconKuang;

    public UIClipSprite itemImage;//物品的图片
    public UITexture slaveImage;//奴隶的图片


    public UILabel nameText;//物品的名字
    public UILabel numText;// 物品的数量

    public UIItemIcon itemIcon;
    public UIButton button_openTip;
    private ShowType showType;
    private GiftShowData nowShowData;
    private string nowItemId;
    private string tipsLayerName;
    /// <summary>
    /// When false, OpenTips does nothing. Each Init call sets it.
    /// </summary>
    private bool m_canShowItemTips = true;

    enum ShowType
    {
        Item,
        Fuli,
    }

    /// <summary>
    /// An empty or null layer name falls back to "NGUI", and InitItem reads the stored value.
    /// </summary>
    public void Init(string id, int num,string tipsLayerName="",bool canShowTips = true)
    {
        m_canShowItemTips = canShowTips;
        nowItemId = id;
        if (!string.IsNullOrEmpty(tipsLayerName))
        {
            this.tipsLayerName = tipsLayerName;
        }else
        {
            this.tipsLayerName = "NGUI";
        }
        InitItem(id, num);
        showType = ShowType.Item;
    }

    public void Init(GiftShowData showData,bool canShowTips=true)
    {
        m_canShowItemTips = canShowTips;
        nowShowData = showData;
        // Gift entries show the icon with count 0 and the gift name.
        itemIcon.Init(showData.showItemId, 0, false, false, ItemTipsType.ItemSmallTips);
        nameText.text = showData.showName;
        showType = ShowType.Fuli;
    }

    void InitItem(string itemId,int num)
    {
        itemImage.gameObject.SetActive(true);//让物体的图片显示
        // Item entries always show the item image and hide slaveImage.
        slaveImage.gameObject.SetActive(false);//让奴隶的图片隐藏

        string amount = num.ToString();
        if (!string.IsNullOrEmpty(tipsLayerName))
        {
            itemIcon.layerName = tipsLayerName;
        }
        else
        {
            itemIcon.layerName = "NGUI";
        }
        itemIcon.Init(itemId, amount, false, ItemTipsType.ItemSmallTips,false);
    }

    void OpenTips()
    {
        if (!m_canShowItemTips)
        {
            return;
        }
        if (showType == ShowType.Item)//如果是显示物品的话
        {
            if(string.IsNullOrEmpty(tipsLayerName))
            {
                tipsLayerName = "NGUI";
            }
            ItemTipsData data = new ItemTipsData(nowItemId, tipsLayerName);

            // Item type id 24 uses RuneItemTips. Every other type uses the small item tips.
            if (ItemTypeLoad.Get(nowItemId).id == 24)
            {
                UIItemTipsManager.GetTips(data, ItemTipsType.RuneItemTips);
            }
            else
            {
                UIItemTipsManager.GetTips(data, ItemTipsType.ItemSmallTips);
            }
        }
        else if (showType == ShowType.Fuli)
        {
            // Gift mode passes the stored gift's shop item list to UIShopGiftShow.
            UIPanelBase.Show<UIShopGiftShow>(nowShowData.shopItemList, false);
        }
    }

    void Awake()
    {
        // Set rather than Add, so the button keeps exactly one OpenTips handler.
        EventDelegate.Set(button_openTip.onClick, OpenTips);
    }
}
