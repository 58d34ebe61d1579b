/// <summary>
/// Fail-screen hint for equipment upgrades. IsNeedShow scans battle slots 0 to 2 and remembers the
/// first whose equipment slots can upgrade, and Show opens the hero info panel with "0" and that
/// slot index, so IsNeedShow must run before Show.
/// </summary>
public class UpgradeEquipFailMsg:FailMsg
{
    private int mHeroIdx;

    public UpgradeEquipFailMsg()
    {
    }

    public override enFailMessage MsgType()
    {
        return enFailMessage.upgradeEquip;
    }

    public override void Init()
    {
        mHeroIdx = 0;
    }

    public override bool IsNeedShow()
    {
        SummonerDataMe summoner = GameData.instance.summoner;
        for (int i = 0; i < 3; ++i)
        {
            RoleData data = summoner.GetBattleRoleDataByID(i);
            if (data == null) continue;

            if (data.IsSlotsEquipUpgrade())
            {
                mHeroIdx = i;
                return true;
            }
        }
        return false;
    }

    public override void Show()
    {
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_HERO_INFO_NEW), new string[] { "0", mHeroIdx.ToString() }, false);
    }
}
