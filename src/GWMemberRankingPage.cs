/*
 * Table page listing member rankings. Showing it requests the data from GuildWarMgr, and
 * UpdateData turns the reply into rows cloned from a hidden stencil item.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GWMemberRankingPage : TablePage
{
    [SerializeField]
    private GWMemberRankingItem StencilMemberRankingItem;

    private UIGrid ItemRoot;
    [SerializeField]
    private UIScrollView scrollView;

    private List<GWMemberRankingItem> MemberRankingItems = new List<GWMemberRankingItem>();


    public override void init(TablePanel table, UIItemEx item, int index)
    {
        base.init(table, item, index);
        StencilMemberRankingItem.gameObject.SetActive(false);
        ItemRoot = StencilMemberRankingItem.transform.parent.gameObject.GetComponent<UIGrid>();
        // Replaces any serialized scrollView with the first UIScrollView found above the grid. If
        // there is none, the field becomes null and the reset in UpdateData is skipped.
        scrollView = ItemRoot.GetComponentInParent<UIScrollView>();
    }

    public override void onHide()
    {
        gameObject.SetActive(false);
    }

    public override void onShow()
    {
        gameObject.SetActive(true);
        Singleton<GuildWarMgr>.Instance.SendGuildMemberRanking();
    }

    public void UpdateData(List<GW.GWMemberRankingData> items)
    {
        // Sorts the passed list in place by ascending rank before the rows are built.
        items.Sort((x, y) =>
        {
            return x.ranking.CompareTo(y.ranking);
        });

        UIHelper.SetItemDataList<GWMemberRankingItem, GW.GWMemberRankingData>(ItemRoot.gameObject, ItemRoot, StencilMemberRankingItem, MemberRankingItems, items,
            (GWMemberRankingItem item, GW.GWMemberRankingData data, int index) =>
            {
                item.UpdateData(data);
            }
        );
        if( scrollView != null)
            scrollView.ResetPosition();
    }
}
