/// <summary>
/// Shows the end-of-fight comparison. UpdatePanel reads the fight type from parms as an int, using
/// Arena when parms is null, calls OverDateDeal.AddAboutOverData, then fills the left OverPanelInfo
/// with the player's hero data and the right one with the enemy's. The enemy button opens
/// UIPlayerInfoPanel for the enemy summoner and reads m_state at click time, so it follows the last
/// UpdatePanel call.
/// </summary>
public class UIOverHurtPanel : UIPanelBase
{
    public OverPanelInfo mInfoOwn;
    public OverPanelInfo mInfoEnemy;
    public UIButton mGoEnemy;

    private OverFriendState m_state;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;

        // The flag passed to the info panel depends on whether the fight was Arena or CrossFight. Any
        // other state makes the button do nothing.
        EventDelegate.Add(mGoEnemy.onClick, delegate
        {
            if (m_state == OverFriendState.Arena)
            {
                UIPlayerInfoPanel.Open(SummonerDataParse.GetEnemy(), false);
            }
            else if (m_state == OverFriendState.CrossFight)
            {
                UIPlayerInfoPanel.Open(SummonerDataParse.GetEnemy(), true);
            }
        });

        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void UpdatePanel(object parms)
    {
        if (null !=  parms)
            m_state = (OverFriendState)(int)parms;
        else
            m_state = OverFriendState.Arena;

        OverDateDeal.AddAboutOverData();
        UpdateOwnLeft();
        UpdateEnemyRight();
    }

    private void UpdateOwnLeft()
    {
        mInfoOwn.SetOverData(OverDateDeal.GetCurrentMyHeroFightData(), GameData.instance.summoner);
    }

    private void UpdateEnemyRight()
    {
        mInfoEnemy.SetOverData(OverDateDeal.GetCurrentEnemyFightData(), SummonerDataParse.GetEnemy());
    }
}
