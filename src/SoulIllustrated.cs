/*
 * Illustrated soul panel with two tabs: whole souls and soul fragments. It lists every configured
 * soul, sorted by item quality from high to low, in a pool of SoulItem rows that grows on demand.
 * An ownership toggle can hide unowned entries. Clicks open the soul info panel or the fragment
 * pop-up. A static instance lets other code close the panel, reselect its first tab or refresh its
 * badge. The badge shows when any fragment stack can be composed. needUpdate records changes so
 * that closing asks UIPanelSoul to refresh.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoulIllustrated : UIPanelBase
{
    private enum SoulType
    {
        Soul = 0,
        SoulFragment = 1,
    }

    /// <summary>
    /// Set in Awake. The static helpers check it before use, except UpdateTipNum.
    /// </summary>
    public static SoulIllustrated instance;

    /// <summary>
    /// Tab index from the item group. 0 is souls and 1 is fragments.
    /// </summary>
    private SoulType m_nCurrentPageIndex = SoulType.Soul;

    private SoulAgent m_SoulAgent;
    public UIGrid m_gidGrid;
    public UIScrollView m_svScrollView;
    public OptScrollCustom m_custonScrollView;
    private List<UIWidget> m_widget= new List<UIWidget>();
    

    public UIButton m_btnDisposeAll;
    public UIButton m_btnShop;
    public UIToggle m_tgeShowOwnership;
    public UILabel m_lblShowOwnership;
    public UIItemExGroup m_gopItemGruop;
    public UILabel m_lblNoSoul;
    public SoulPageDispose m_pgeSoulDispose;
    public SoulFragmentInformation m_pgeSoulFragmentInformation;
    public SoulItem m_itemTemplate;

    private List<SoulItem> m_SoulItemList;
    private int soulListUseCount;
    /// <summary>
    /// Set after a dispose message or a compose. Cleared when the panel is updated on open.
    /// </summary>
    private bool needUpdate = false;
    [HideInInspector]
    public bool isNeedFuWei = true;

    public FXRenderTexture m_fxCompose;
    public GameObject m_numGo;
    public UILabel m_lableNum;

    void Awake()
    {
        instance = this;
    }

    #region 分页相关
    public override void OnClosePanel()
    {
        // Only asks UIPanelSoul to refresh if something changed while this panel was open.
        if (needUpdate)
        {
            UIPanelSoul.updateOnReopen();
        }
    }

    //关闭界面
    public static void ClosePage()
    {
        if (instance != null)
        {
            instance.ClosePanel();
        }
    }

    //更新界面
    public static void ShowDisposeMessage()
    {
        // Reselects the first tab if the panel is active, then marks it so closing triggers the
        // outer refresh.
        if (instance != null)
        {
            updateOnReopen();
            instance.needUpdate = true;
        }
    }

    //更新界面,开启
    public static void updateOnReopen()
    {
        if (instance != null && instance.gameObject.activeInHierarchy)
        {
            // Selection goes back to index 0, the soul tab.
            instance.m_gopItemGruop.SetSel(0);
        }
    }
    #endregion

    protected override void InitImp(MainThread thread, System.Object parms)
    {
        mainThread = thread;
        if (NGUIManager.instance != null)
        {
            m_SoulAgent = NGUIManager.instance.soulAgent;
        }
        shouldHideMainCam = false;
        isLayerOne = true;
        m_SoulItemList = new List<SoulItem>();
        // The scene's template row is the first pooled item and is reused like any other row.
        m_SoulItemList.Add(m_itemTemplate);
        m_itemTemplate.init(onClickSoulInformation, m_fxCompose!=null?m_fxCompose.getTexture():null);
        EventDelegate.Set(m_btnDisposeAll.onClick, onClickDisposeAll);
        EventDelegate.Set(m_btnShop.onClick, onClickSoulShop);
        EventDelegate.Set(m_tgeShowOwnership.onChange, onChangeShowOwnership);
        if (m_gopItemGruop != null)
        {
            m_gopItemGruop.AddSel(onSelectSoulPageCallBack);
        }
        m_nCurrentPageIndex = SoulType.Soul;
        m_pgeSoulDispose.init();
        // The fragment pop-up calls back here on close after a compose, to redraw without
        // resetting the scroll.
        m_pgeSoulFragmentInformation.setCallBack(updateCallBack);
    }

    public override void UpdatePanel(System.Object parms)
    {
        // Each open returns the scroll to the top, closes the dispose sub-page, hides the fragment
        // pop-up and selects the soul tab.
        isNeedFuWei = true;
        if (m_pgeSoulDispose != null)
        {
            m_pgeSoulDispose.onClosePanel();
        }
        if (m_pgeSoulFragmentInformation != null)
        {
            m_pgeSoulFragmentInformation.gameObject.SetActive(false);
        }
        m_gopItemGruop.SetSel(0);
        needUpdate = false;

        UpdateTipNum();
    }

    private void updateCallBack()
    {
        isNeedFuWei = false;
        updateItem();
        needUpdate = true;
    }

    #region 按钮回调

    //切换
    private void onSelectSoulPageCallBack(UIItemEx itemEx, int index)
    {
        // The group index is cast directly to SoulType, so tab order must match the enum values.
        m_nCurrentPageIndex = (SoulType)index;
        updateItem();
        if (m_nCurrentPageIndex == SoulType.Soul)
        {
            m_lblShowOwnership.text = StrUtil.GetStr("拥有的斗魂");
            m_btnDisposeAll.gameObject.SetActive(true);
        }
        else
        {
            m_lblShowOwnership.text = StrUtil.GetStr("拥有的斗魂碎片");
            m_btnDisposeAll.gameObject.SetActive(false);
        }
    }

    //进入商店
    private void onClickSoulShop()
    {
        // The shop opens only when the module condition is met. Otherwise a hint is shown.
        if (!SystemManager.IsModuleConditionReach(SystemManager.SystemEnum.SlaveShop))
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("斗魂商店功能还未开启"));
            return;
        }
        UIPanelBase.Show<UIDuiHuanPanel>(ShopCode.FightSprit, false);
    }

    /// <summary>
    /// 进入化魂界面
    /// </summary>
    private void onClickDisposeAll()
    {
        // Stops at the first soul with a positive bag count; ownedCount is not reset per soul, so once it
        // is positive the loop has already ended.
        int ownedCount = 0;
        var tipitor = ConfigSoul.instance.getSoulOddEnumerator();
        while (tipitor.MoveNext())
        {
            string key = tipitor.Current.Key;
            SummonerBag.BagInfo item = GameData.instance.summoner.bag.GetBagInfo(key);
            if (item != null)
            {
                ownedCount = (int)item.count;
            }
            if (ownedCount > 0)
            {
                break;
            }
        }
        if (ownedCount <= 0)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("当前没有可化魂的斗魂"));
            return;
        }
        if (m_pgeSoulDispose != null)
        {
            m_pgeSoulDispose.onEnterPanel();
        }
    }

    /// <summary>
    /// On the soul tab, opens the info panel with the soul id followed by " showcompose" as its
    /// parameter. On the fragment tab, shows the local pop-up.
    /// </summary>
    private void onClickSoulInformation(SoulItem item)
    {
        if (m_nCurrentPageIndex == SoulType.Soul)
        {
            string allPath = item.m_soulID + " showcompose";
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_SOUL_INFORMATION), allPath);
        }
        else
        {
            m_pgeSoulFragmentInformation.gameObject.SetActive(true);
            m_pgeSoulFragmentInformation.init(item.m_soulID);
        }
    }

    private void onChangeShowOwnership()
    {
        updateItem();
    }
    #endregion

    #region 更新
    private void updateItem()
    {
        // The widget list is rebuilt from scratch, and the scroll view reads it through
        // ReturnWidget.
        m_widget.Clear();
        var tipitor = ConfigSoul.instance.getSoulOddEnumerator();
        List<ConfigSoul.SoulOdd> odds = new List<ConfigSoul.SoulOdd>();
        // Insertion sort by descending quality. Each soul goes before the first listed entry of
        // strictly lower quality, so equal qualities keep their enumeration order. A missing
        // prototype counts as quality 0. Example: qualities 3a, 5, 3b give [3a], then [5, 3a],
        // then [5, 3a, 3b].
        while (tipitor.MoveNext())
        {
            ConfigSoul.SoulOdd odd = tipitor.Current.Value;
            ItemPrototype itemOdd = MainThread.instance.itemManager.GetItemPrototype(odd.id);
            int oddQuality = itemOdd != null ? itemOdd.quality : 0;
            int index = 0;
            while (index < odds.Count)
            {
                itemOdd = MainThread.instance.itemManager.GetItemPrototype(odds[index].id);
                int listCount = itemOdd != null ? itemOdd.quality : 0;
                if (oddQuality > listCount)
                {
                    break;
                }
                index++;
            }
            odds.Insert(index, odd);
        }

        soulListUseCount = 0;
        for (int i = 0; i < odds.Count; i++)
        {
            ConfigSoul.SoulOdd odd = odds[i];
            // The fragment tab skips souls with composeItemId "-1" and counts the fragment item.
            // The soul tab counts the soul itself. Both pass odd.id to the row, with a flag
            // telling it which count it shows.
            if (m_nCurrentPageIndex == SoulType.SoulFragment)
            {
                if (odd.composeItemId == "-1")
                {
                    continue;
                }
                SummonerBag.BagInfo item = GameData.instance.summoner.bag.GetBagInfo(odd.composeItemId);
                int ownedCount = 0;
                if (item != null)
                {
                    ownedCount = (int)item.count;
                }
                // With the ownership toggle on, entries with count 0 are hidden.
                if (m_tgeShowOwnership.value && ownedCount == 0)
                {
                    continue;
                }
                SoulItem t_SoulItem = showItem();
                t_SoulItem.update(odd.id, ownedCount, true);
                m_widget.Add(t_SoulItem.GetComponent<UIWidget>());
            }
            else
            {
                SummonerBag.BagInfo item = GameData.instance.summoner.bag.GetBagInfo(odd.id);
                int ownedCount = 0;
                if (item != null)
                {
                    ownedCount = (int)item.count;
                }
                if (m_tgeShowOwnership.value && ownedCount == 0)
                {
                    continue;
                }
                SoulItem t_SoulItem = showItem();
                t_SoulItem.update(odd.id, ownedCount, false);
                m_widget.Add(t_SoulItem.GetComponent<UIWidget>());
            }

        }

        if (m_widget != null)
        {
            m_custonScrollView.Set(ReturnWidget);
        }
        // Rows beyond this pass's count are hidden, not destroyed, so later passes can reuse them.
        for (int i = soulListUseCount; i < m_SoulItemList.Count; i++)
        {
            m_SoulItemList[i].gameObject.SetActive(false);
        }

        if (m_lblNoSoul != null)
        {
            if (soulListUseCount <= 0)
            {
                m_lblNoSoul.gameObject.SetActive(true);
                if (m_nCurrentPageIndex == SoulType.Soul)
                {
                    m_lblNoSoul.text = StrUtil.GetStr("尚未拥有斗魂");
                }
                else if (m_nCurrentPageIndex == SoulType.SoulFragment)
                {
                    m_lblNoSoul.text = StrUtil.GetStr("尚未拥有斗魂碎片");
                }
            }else{
                m_lblNoSoul.gameObject.SetActive(false);
            }
        }
        m_gidGrid.Reposition();
        // isNeedFuWei decides whether the scroll is reset after the grid is repositioned.
        if (isNeedFuWei && m_svScrollView != null)
        {
            m_svScrollView.ResetPosition();
        }
    }

    private List<UIWidget> ReturnWidget()
    {
        return m_widget;
    }

    

    private SoulItem showItem()
    {
        SoulItem result;
        // Reuses the next pooled row if there is one. Otherwise it clones the template under the
        // same parent, with a neutral transform and the same click handler and effect texture. The
        // clone is named by its position in the pool, counting from 1.
        if (soulListUseCount < m_SoulItemList.Count)
        {
            result = m_SoulItemList[soulListUseCount];
            result.gameObject.SetActive(true);
        }
        else
        {
            GameObject go = Instantiate(m_itemTemplate.gameObject) as GameObject;
            go.name = (m_SoulItemList.Count + 1).ToString();
            result = go.GetComponent<SoulItem>();
            result.transform.parent = m_itemTemplate.transform.parent;
            result.transform.localPosition = Vector3.zero;
            result.transform.localRotation = Quaternion.identity;
            result.transform.localScale = Vector3.one;
            result.init(onClickSoulInformation, m_fxCompose != null ? m_fxCompose.getTexture() : null);
            m_SoulItemList.Add(result);
        }
        soulListUseCount += 1;
        return result;
    }
    #endregion

    #region 小数字更新
    /// <summary>
    /// 刷新Tip数字
    /// </summary>
    public static void UpdateTipNum()
    {
        // The badge shows when at least one compose is possible. Its label is set to empty, so it
        // marks without showing the count.
        int composableCount = HasHeSuiPian();
        if (composableCount > 0)
        {
            instance.m_numGo.SetActive(true);
            instance.m_lableNum.text = "";
        }else
        {
            instance.m_numGo.SetActive(false);
        }
    }

    /// <summary>
    /// 判断能拥有多少英雄斗魂
    /// 计算碎片有几个
    /// </summary>
    static private int HasHeSuiPian()
    {
        // Adds up how many whole composes each fragment stack allows. For example, 25 fragments
        // with a requirement of 10 add 2, and 9 add nothing.
        int composableCount = 0;
        var tipitor = ConfigSoul.instance.getSoulOddEnumerator();
        while (tipitor.MoveNext())
        {
            int index = 0;
            ConfigSoul.SoulOdd odd = tipitor.Current.Value;
            if (odd.composeItemId == "-1")
            {
                continue;
            }
            SummonerBag.BagInfo item = GameData.instance.summoner.bag.GetBagInfo(odd.composeItemId);
            if (item != null)
            {
                index = (int)item.count;
            }
            if (index >= odd.composeItemNum)
            {
                int count = index / odd.composeItemNum;
                composableCount += count;
            }
        }
        
        return composableCount;
    }
    #endregion
}
