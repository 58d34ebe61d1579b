/*
 * Base view for one exchange panel. Init stores the shop data and shows "used/limit" for the daily
 * exchange count only when a limit exists. It then fills the goods list, registers RefreshPanel as
 * the agent's refresh callback and fills the produced-item icons. Last, it binds the close button
 * to the owning panel. After an exchange, RefreshPanel receives new count strings and a goods id.
 * It updates the shop label and the one matching goods row, then redraws the produced-item icons.
 * Subclasses override Init and call this one, directly or through tabs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 兑换面板基类(数据对应界面)
/// </summary>
public class UIDuiHuanData : MonoBehaviour
{
    public UIDuiHuanPanel duiHuanPanel;

    /// <summary>
    /// 兑换时间
    /// </summary>
	public UILabel duihuanTime;
    /// <summary>
    /// 出产物品显示
    /// </summary>
    public UIItemIcon[] appearItemList;
    /// <summary>
    /// 兑换商品显示
    /// </summary>
    public UIItemList duihuanItemList;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public UIButton button_close;

    /// <summary>
    /// Read by InitShopInfoData and SetAppearItemData, so Init must set it before either runs.
    /// </summary>
    private ShopConvertInfo nowConvertInfo;
    /// <summary>
    /// 初始化界面
    /// </summary>
    public virtual void Init(ShopConvertInfo nowInfo)
    {
        nowConvertInfo = nowInfo;

        if (nowInfo != null)
        {
            // A limit of -1 means no daily limit, so the label is hidden. Otherwise it reads, for
            // example, "2/5" for 2 exchanges used out of 5.
            if (nowInfo.convertLimit != -1)
            {
                if (duihuanTime != null)
                {
                    duihuanTime.gameObject.SetActive(true);
                    duihuanTime.text = StrUtil.GetStr(@"今日兑换次数:[66CEFF]") + nowInfo.convertTimes + "/" + nowInfo.convertLimit;
                }
            }
            else
            {
                if (duihuanTime != null)
                    duihuanTime.gameObject.SetActive(false);
            }
        }

        if (nowInfo != null)
        {
            InitShopInfoData(nowInfo.shopInfoList);
        }

        // Registered again on every Init, so the agent's refresh always reaches the view that was
        // shown last.
        duiHuanPanel.duihuanAgent.InitRefs(RefreshPanel);
        SetAppearItemData();

        duihuanItemList.ResetPosition();

        // EventDelegate.Set replaces any earlier handler, so calling Init again does not stack
        // close handlers.
        EventDelegate.Set(button_close.onClick, () =>
        {
            duiHuanPanel.ClosePanel();
        });
    }

    protected void InitShopInfoData(Dictionary<int, ShopConvertInfo.shopInfo> shopInfoList)
    {

        // Type 5 hands the list the dictionary itself; every other type hands it the dictionary's
        // values as a list.
        if (nowConvertInfo.type == 5)
        {
            duihuanItemList.SetList(shopInfoList);
        }
        else
        {
            List<ShopConvertInfo.shopInfo> shopInfoListOther = new List<ShopConvertInfo.shopInfo>(shopInfoList.Values);
            duihuanItemList.SetListOther(shopInfoListOther);
        }
        
    }
    /// <summary>
    /// 设置产出物品数据
    /// </summary>
    protected void SetAppearItemData()
    {
        if (UIShopConfigLoad.shopConfigDic.ContainsKey(nowConvertInfo.type))
        {
            string[] itemsData = UIShopConfigLoad.shopConfigDic[nowConvertInfo.type].itemIds;
            List<string> itemList = new List<string>();
            for (int i = 0; i < itemsData.Length; i++)
            {
                // Empty ids in the config are skipped, so they leave no gap among the icons.
                if (itemsData[i] != string.Empty)
                    itemList.Add(itemsData[i]);

            }
           

            // After the loop, useCount equals the item count. With 2 items and 3 icons, icon 2 is
            // hidden; with 5 items and 3 icons, the extra items are simply not shown.
            int useCount = 0;
            for (int i = 0; i < itemList.Count; i++)
            {
                if (i < appearItemList.Length)
                {
                    appearItemList[i].Init(itemList[i], UIGetItemNum.GetitemNum(itemList[i]), false, true, ItemTipsType.ItemSmallTips);

                    if (!appearItemList[i].gameObject.activeSelf)
                    {
                        appearItemList[i].gameObject.SetActive(true);
                    }
                }
                useCount = i + 1;
            }

            for (int i = useCount; i < appearItemList.Length; i++)
            {
                if (appearItemList[i].gameObject.activeSelf)
                {
                    appearItemList[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            Debuger.LogError("不存在类型:" + nowConvertInfo.type);
        }
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    protected void RefreshPanel(string timesDataShop, string timesDataGoods,int goodsId)
    {
        // The label is only active when the shop has a limit (see Init), so unlimited shops keep
        // it hidden.
        if (duihuanTime != null && duihuanTime.gameObject.activeSelf)
        {
            duihuanTime.text = StrUtil.GetStr(@"今日兑换次数:[66CEFF]") + timesDataShop;
        }
        // Only the first row whose id equals goodsId is updated.
        foreach (UIDuiHuanItem item in duihuanItemList.Get<UIDuiHuanItem>())
        {
            if (goodsId == item.id)
            {
                item.UpdateLimitTime(timesDataGoods);
                break;
            }
        }

        // Run again because the exchange can change how many of the produced items the player
        // owns.
        SetAppearItemData();
    }

}
