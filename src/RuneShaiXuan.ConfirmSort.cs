/*
 * Loads owned and highest-owned rune ids into the filter panel when its open animation ends,
 * registers the confirm button, and keeps a CustomSortRune in step with those lists. The panel
 * keeps the ids as loaded, while customSort receives copies in which each id is replaced by its
 * item prototype's id. StartCreate rebuilds those copies before asking customSort to build, and
 * the confirm button passes the choice to customSort.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class RuneShaiXuan : UIPanelBase
{
    public UIScrollView scrollView;
    public UIGrid gridParent;
    public GameObject togItemPrefab;

    public UIButton queReBtn;
    public UIToggle allTogBtn;
    private Action action;

    public UIRunePanelShow runePanelShow;
    public UISelectTitle outTitle;
    public CustomSortRune customSort = new CustomSortRune();

    [HideInInspector]
    public bool m_isRunePack;
    [HideInInspector]
    public List<string> m_have_rune = new List<string>();
    [HideInInspector]
    public List<string> m_rune_highest_have = new List<string>();

    /// <summary>
    /// Data is reloaded before the confirm handler and title are set, so customSort already holds
    /// the current lists when the button becomes active.
    /// </summary>
    public override void OnOpenAniEnd()
    {
        ResetData();
        RedressData();
        shouldHideMainCam = false;

        // Added on each show and removed in OnClosePanel, so the confirm handler stays registered once
        // per open.
        EventDelegate.Add(queReBtn.onClick,new EventDelegate.Callback(OnClickComfirOut));
        string key = "RuneShaiXuanPanelTitle";
        outTitle.SetMsg(ClientCodeMessage.GetText(key));
    }

    public override void OnClosePanel()
    {
        base.OnClosePanel();
        // A new Callback around the same method removes the one added at open, because NGUI's
        // EventDelegate matches by target and method.
        EventDelegate.Remove(queReBtn.onClick, new EventDelegate.Callback(OnClickComfirOut));
        
    }

    private void ResetData()
    {
        
    }


    /// <summary>
    /// Keeps the raw ids in this panel and hands customSort copies mapped through their item prototypes,
    /// so the panel's lists stay unmapped.
    /// </summary>
    private void RedressData()
    {
        m_have_rune = GameData.instance.summoner.runeNewData.m_have_rune(false);
        m_rune_highest_have = GameData.instance.summoner.runeNewData.m_have_highest_rune();
        customSort.m_have_rune = new List<string>(m_have_rune);
        for (int i = 0; i < customSort.m_have_rune.Count; i++)
        {
            customSort.m_have_rune[i] = ItemPrototypeLoad.GetItemPrototype(customSort.m_have_rune[i]).id;
        }
        customSort.m_rune_highest_id_have = new List<string>(m_rune_highest_have);
        for (int i = 0; i < customSort.m_rune_highest_id_have.Count; i++)
        {
            customSort.m_rune_highest_id_have[i] = ItemPrototypeLoad.GetItemPrototype(customSort.m_rune_highest_id_have[i]).id;
        }
    }

    /// <summary>
    /// Repeats the mapping from the panel's current public lists, so changes made to m_have_rune or
    /// m_rune_highest_have after opening reach customSort before Create builds from them.
    /// </summary>
    public void StartCreate()
    {
        customSort.m_have_rune = new List<string>(m_have_rune);
        for (int i = 0; i < customSort.m_have_rune.Count; i++)
        {
            customSort.m_have_rune[i] = ItemPrototypeLoad.GetItemPrototype(customSort.m_have_rune[i]).id;
        }
        customSort.m_rune_highest_id_have = new List<string>(m_rune_highest_have);
        for (int i = 0; i < customSort.m_rune_highest_id_have.Count; i++)
        {
            customSort.m_rune_highest_id_have[i] = ItemPrototypeLoad.GetItemPrototype(customSort.m_rune_highest_id_have[i]).id;
        }
           
        customSort.Create();
    }
    private void OnClickComfirOut()
    {
        // The confirm outcome is decided entirely by customSort, which holds the mapped lists.
        customSort.OnClickComfir();
    }
}
