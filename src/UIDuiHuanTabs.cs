/*
 * Quality tabs for the tabbed normal view. Init resets the toggles to blue and clones the data
 * three times. Each clone's goods list is filtered to entries whose atShopPage equals the tab
 * value 1, 2 or 3. It then shows blue and sets the agent's current data to it. Awake binds each
 * button once. A click shows that tab's filtered data and makes it the agent's current data.
 * Before the first Init the clones are null, so clicks do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDuiHuanTabs : MonoBehaviour
{
    public UIDuiHuanNormalData normalData;

    public UIButton button_blue;
    public UIButton button_violet;
    public UIButton button_orange;

    ShopConvertInfo allInfo;
    ShopConvertInfo blueInfo;
    ShopConvertInfo violetInfo;
    ShopConvertInfo orangeInfo;

    public void Init(ShopConvertInfo firstInfo)
    {
        button_blue.GetComponent<UIToggle>().value = true;
        button_orange.GetComponent<UIToggle>().value = false;
        button_violet.GetComponent<UIToggle>().value = false;
        
        allInfo = firstInfo;
        // Each tab gets its own clone so that it can be filtered separately.
        blueInfo = firstInfo.Clone() as ShopConvertInfo;
        violetInfo = firstInfo.Clone() as ShopConvertInfo;
        orangeInfo = firstInfo.Clone() as ShopConvertInfo;

        DealInfo(blueInfo, InfoType.Blue);
        DealInfo(violetInfo, InfoType.Violet);
        DealInfo(orangeInfo, InfoType.Orange);



        normalData.ChooseTabs(blueInfo);
        // The agent is kept in step with the tab that is shown.
        normalData.duiHuanPanel.duihuanAgent.nowInfo = blueInfo;
    }


    private void DealInfo(ShopConvertInfo info, InfoType infoType)
    {
        Dictionary<int, ShopConvertInfo.shopInfo> newInfoShopList = new Dictionary<int, ShopConvertInfo.shopInfo>();
        // If two entries share an id, only the first one seen is kept.
        foreach (var item in info.shopInfoList)
        {
            if (item.Value.atShopPage == (int)infoType)
                if (!newInfoShopList.ContainsKey(item.Value.id))
                    newInfoShopList.Add(item.Value.id, item.Value);
        }
        // The old dictionary is emptied before the filtered one takes its place.
        info.shopInfoList.Clear();
        info.shopInfoList = newInfoShopList;
    }

    void Awake()
    {
        EventDelegate.Set(button_blue.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            if (blueInfo != null)
            {
                normalData.ChooseTabs(blueInfo);
                normalData.duiHuanPanel.duihuanAgent.nowInfo = blueInfo;


            }
        });

      

        EventDelegate.Set(button_violet.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            if (violetInfo != null)
            {
                normalData.ChooseTabs(violetInfo);
                normalData.duiHuanPanel.duihuanAgent.nowInfo = violetInfo;

            }
        });

        EventDelegate.Set(button_orange.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            if (orangeInfo != null)
            {
                normalData.ChooseTabs(orangeInfo);
                normalData.duiHuanPanel.duihuanAgent.nowInfo = orangeInfo;
            }
        });
    }

    /// <summary>
    /// Values must match the atShopPage numbers in the shop data.
    /// </summary>
    enum InfoType
    {
        Blue = 1,
        Violet = 2,
        Orange = 3,
    }
}
