/// <summary>
/// On a win, requests the scene reward for this level id; on a loss, runs the level agent's
/// fail-progress coroutine on RoomRoot.
/// </summary>
public class LevelLogicDuplicateBase : LevelLogicBattle
{
	public LevelLogicDuplicateBase()
		:base()
	{
	}
	

    protected void HandeWinLost(bool win)
    {
        if (win)
        {
            NetMap.SendReqSceneReward(mRoom.mMapLevelInfo.levelId);
        }
        else
        {
            RoomRoot.instance.StartCoroutine(NGUIManager.instance.levelAgent.EndProgressFail());

        }
    }

    public override void OnFinishLoad()
    {
        base.OnFinishLoad();
    }
}
