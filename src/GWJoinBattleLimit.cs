/*
 * Panel for choosing how many members go into battle; the chosen number is passed to
 * GuildWarMgr.SetGuildBattle.
 */
using UnityEngine;

public class GWJoinBattleLimit : UIPanelBase
{
    [SerializeField]
    private UINumberSet BattleLimit;
    public void OnSureButton()
    {
        // The panel closes only when SetGuildBattle returns false.
        if (!Singleton<GuildWarMgr>.Instance.SetGuildBattle(BattleLimit.currentValue))
        {
            ClosePanel();
        }
    }

    protected override void InitImp(MainThread thread, object parms)
    {

    }

    public override void UpdatePanel(object parms)
    {
        BattleLimit.currentValue = (int)parms;
    }

}
