/*
 * Tabbed ranking panel that passes initialization and updates straight to TablePanel.
 */
using UnityEngine;


public class GWRankingInfo : TablePanel
{

    protected override void InitImp(MainThread thread, object parms)
    {
        base.InitImp(thread, parms);
    }

    public override void UpdatePanel(object parms)
    {
        base.UpdatePanel(parms);
    }
}
