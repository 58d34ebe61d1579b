/*
 * Panel for a stronghold's teams. UpdatePanel passes the GWStrongData to the header and fills one
 * SHTeamItem per team slot from a hidden stencil. Remove empties the item of a removed team and
 * lays the grid out again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GW;
public class GWStrongHold : UIPanelBase
{
    [SerializeField]
    private SHTeamItem StencilTeamItem;
    [SerializeField]
    private SHTeamHead TeamHead;
    private UIGrid TeamItemRoot;
    [NonSerialized]
    public GWStrongData storngData;

    private List<SHTeamItem> TeammItemList = new List<SHTeamItem>();

    public static GWStrongHold instance { get; protected set; }

    private void OnDestroy()
    {
        instance = null;
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        instance = this;
        TeamItemRoot = StencilTeamItem.transform.parent.GetComponent<UIGrid>();
        // The grid component is disabled here; Remove lays items out through an explicit
        // Reposition call.
        TeamItemRoot.enabled = false;
        StencilTeamItem.gameObject.SetActive(false);
        TeamHead.Init();
    }

    public void OnAddTeam()
    {
        // Passes the add request to the header only when it reports canEditor.
        if (TeamHead.canEditState == SHTeamHead.CanEditState.canEditor)
        {
            TeamHead.OnAddTeam();
        }
    }

    public void Remove(int teamid)
    {
        for (int i=0; i<TeammItemList.Count;i++)
        {
            if (TeammItemList[i].gameObject.activeSelf&& TeammItemList[i].TeamId == teamid)
            {
                TeammItemList[i].state = SHTeamItem.State.Empty;
            }
        }

        if (TeamItemRoot)
        {
            TeamItemRoot.Reposition(TeammItemList, 0, TeammItemList.Count);
        }
        
    }

    public override void UpdatePanel(object parms)
    {
        storngData = parms as GW.GWStrongData;
        if (storngData == null)
        {
            return;
        }
        GW.GWStrongData data = storngData; 
       
        TeamHead.UpdateData(data);
        var length = data.config.teamTotal;
        // Pads the data's own Teams list with nulls up to config.teamTotal so every slot gets an
        // item. For example, 2 teams with a teamTotal of 5 get 3 nulls added; a longer list is
        // left as it is.
        while (data.Teams.Count  <length)
        {
            data.Teams.Add(null);
        }
        UIHelper.SetItemDataList(TeamItemRoot.gameObject, TeamItemRoot, StencilTeamItem, TeammItemList, data.Teams, (item, teamd, index) =>
        {
            item.gameObject.SetActive(true);
            item.UpdateData(data, index);
        });
    }
}
