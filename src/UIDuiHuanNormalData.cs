/*
 * Normal-style exchange view. Types 7 and 13 use a tabbed layout: the data is cloned into allInfo
 * and the clip area shrinks. UIDuiHuanTabs then filters the data and calls ChooseTabs, which runs
 * the base Init with the filtered data. Every other type uses the full-height layout and runs the
 * base Init directly. OpenPanel sets the static isStartAllState flag and opens the FightSprit
 * shop; UIDuiHuanPanel.ClosePanel clears the flag.
 */
using UnityEngine;

/// <summary>
/// 普通样式的兑换面板界面 （武魂商店，金币商店，裂痕商店）
/// </summary>
public class UIDuiHuanNormalData : UIDuiHuanData
{
    public UIPanel scrollPanel;
    public ShopConvertInfo nowInfoData;

    public UIButton choose;
    public UIDuiHuanChooseBuyNum chooseBuyNum;
    public GameObject gou;
    /// <summary>
    /// Static, so every instance shares it; OpenPanel sets it and UIDuiHuanPanel.ClosePanel clears
    /// it.
    /// </summary>
    public static bool isStartAllState = false;
    public ShopConvertInfo allInfo;
    public UIDuiHuanTabs tabs;
    public UIWidget dragArea;
    public UIItemEx contentEx;

    /// <summary>
    /// 初始化界面
    /// </summary>
    public override void Init(ShopConvertInfo nowInfo)
    {
        bool isTabs = false;
        // Only these two types get tabs; base Init is then reached only through ChooseTabs.
        if (nowInfo.type == 7 || nowInfo.type == 13)//物品或符文
            isTabs = true;

        if (isTabs)
        {
            allInfo = nowInfo.Clone() as ShopConvertInfo;
            PanelState2();
            tabs.Init(nowInfo);
        }
        else
        {
            PanelState1();
            base.Init(nowInfo);
        }
    }


    public void ChooseTabs(ShopConvertInfo Info)
    {

        base.Init(Info);
    }

    void PanelState1()
    {
        // Full-height clip region and drag area. PanelState2 moves the region down and makes it
        // shorter to leave room for the tab buttons.
        scrollPanel.baseClipRegion = new Vector4(54f, -76f, 1142f, 466f);
        dragArea.SetDimensions(dragArea.width, 464);
        contentEx.SetState(0);
    }

    void PanelState2()
    {
        scrollPanel.baseClipRegion = new Vector4(54f, -104f, 1142f, 420f);
        dragArea.SetDimensions(dragArea.width, 435);
        contentEx.SetState(1);
    }

    void OnDisable()
    {
        // Hides the check mark whenever the view is disabled.
        if (gou != null)
            gou.SetActive(false);
    }

    /// <summary>
    /// 打开
    /// </summary>
    public static void OpenPanel()
    {
        isStartAllState = true;
        UIPanelBase.Show<UIDuiHuanPanel>(ShopCode.FightSprit, true);
    }
}
