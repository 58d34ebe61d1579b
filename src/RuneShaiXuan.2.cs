using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Filter panel over the owned-rune list; sorting and confirmation are handed to customSort.
/// </summary>
public class RuneShaiXuan : UIPanel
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
    /// p_runePanel replaces the stored panel only when given, so a null keeps the previous one; the
    /// list is rebuilt only when p_show is true.
    /// </summary>
    public static void Open(bool p_show, UIRunePanelShow p_runePanel)
    {
        MainThread.instance.nguiManager.ShowPanel("FuwenSort", null, false);
        RuneShaiXuan shaiXuan =
            NGUIManager.instance.GetUIPanelT<RuneShaiXuan>(UIPanelName.PanelNameType.FuwenSort);

        if (p_runePanel != null)
        {
            shaiXuan.runePanelShow = p_runePanel;
        }

        if (p_show)
        {
            shaiXuan.StartCreate();
        }
    }

    /// <summary>
    /// Runs on every show, so the owned and highest lists are reloaded before the title is set.
    /// </summary>
    protected override void OnShowImp()
    {
        ResetData();
        RedressData();
        shouldHideMainCam = false;

        // Added on each show and removed in OnClosed, so the confirm handler stays registered once
        // per open.
        EventDelegate.Add(queReBtn.onClick,new EventDelegate.Callback(OnClickComfirOut));
        string key = "RuneShaiXuanPanelTitle";
        outTitle.SetMsg(ClientCodeMessage.GetText(key));
    }

    protected override void OnClosed()
    {
        base.OnClosed();
        EventDelegate.Remove(queReBtn.onClick, new EventDelegate.Callback(OnClickComfirOut));
        
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    private void ResetData()
    {
        
    }


    /// <summary>
    /// Keeps the raw ids in this panel and hands customSort copies mapped through GetAssocItemData,
    /// so the panel's lists stay unmapped.
    /// </summary>
    private void RedressData()
    {
        m_have_rune = GameData.instance.summoner.runeNewData.m_have_rune();
        m_rune_highest_have = GameData.instance.summoner.runeNewData.m_have_highest_rune();
        customSort.m_have_rune = new List<string>(m_have_rune);
        for (int i = 0; i < customSort.m_have_rune.Count; i++)
        {
            customSort.m_have_rune[i] = GameHelper.GetAssocItemData(customSort.m_have_rune[i]).id;
        }
        customSort.m_rune_highest_id_have = new List<string>(m_rune_highest_have);
        for (int i = 0; i < customSort.m_rune_highest_id_have.Count; i++)
        {
            customSort.m_rune_highest_id_have[i] = GameHelper.GetAssocItemData(customSort.m_rune_highest_id_have[i]).id;
        }
    }

    /// <summary>
    /// Rebuilds customSort's mapped copies from the raw lists before Create, so it never sees ids
    /// mapped twice.
    /// </summary>
    public void StartCreate()
    {
        customSort.m_have_rune = new List<string>(m_have_rune);
        for (int i = 0; i < customSort.m_have_rune.Count; i++)
        {
            customSort.m_have_rune[i] = GameHelper.GetAssocItemData(customSort.m_have_rune[i]).id;
        }
        customSort.m_rune_highest_id_have = new List<string>(m_rune_highest_have);
        for (int i = 0; i < customSort.m_rune_highest_id_have.Count; i++)
        {
            customSort.m_rune_highest_id_have[i] = GameHelper.GetAssocItemData(customSort.m_rune_highest_id_have[i]).id;
        }
           
        customSort.Create();
    }
    private void OnClickComfirOut()
    {
        customSort.OnClickComfir();
    }
}
