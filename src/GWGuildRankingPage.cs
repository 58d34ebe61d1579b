/*
 * Table page listing guild rankings. Showing the page requests the ranking from GuildWarMgr, and
 * UpdateData builds rows from the reply by cloning the hidden stencil row into its parent grid.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GWGuildRankingPage : TablePage
{
    private List<GWGuildRankingItem> RankingItems = new List<GWGuildRankingItem>();
    [SerializeField]
    private GWGuildRankingItem StencilGuildRankingItem;
    UIGrid ItemRoot;
    [SerializeField]
    private UIScrollView scrollView;

    public override void init(TablePanel table, UIItemEx item, int index)
    {
        base.init(table, item, index);
        StencilGuildRankingItem.gameObject.SetActive(false);
        // The grid is taken from the stencil's parent, so the stencil must sit directly under a
        // UIGrid.
        ItemRoot = StencilGuildRankingItem.transform.parent.gameObject.GetComponent<UIGrid>();
    }

    public override void onHide()
    {
        gameObject.SetActive(false);
    }

    public override void onShow()
    {
        gameObject.SetActive(true);
        Singleton<GuildWarMgr>.Instance.SendGuildRanking();
    }

    public void UpdateData(List<GW.GWRankingGuildData> items)
    {
        // Sorts the caller's list in place by ascending rank, so rank 1 comes first.
        items.Sort((x, y) =>
        {
            return x.ranking.CompareTo(y.ranking);
        });
        UIHelper.SetItemDataList<GWGuildRankingItem, GW.GWRankingGuildData>(ItemRoot.gameObject, ItemRoot, StencilGuildRankingItem,RankingItems, items, 
            (GWGuildRankingItem item, GW.GWRankingGuildData data, int index) =>
            {
                item.UpdateData(data);
            }
        );
        // scrollView comes only from serialization, so the reset is skipped when it is unassigned.
        if(scrollView !=null)
            scrollView.ResetPosition();
    }
}
