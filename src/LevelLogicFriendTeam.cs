/// <summary> 好友战队关 </summary>
public class LevelLogicFriendTeam : LevelLogicBattle
{
    /// <summary>
    /// Starts true; Load clears it until the game_level panel exists.
    /// </summary>
    bool isLoadDone = true;

    public LevelLogicFriendTeam()
    {
    }

    public override System.Collections.IEnumerator Load()
    {
        isLoadDone = false;

        MainThread.instance.nguiManager.ShowPanel("game_level", "");

        while (MainThread.instance.nguiManager.GetPanel("game_level") == null)
        {
            yield return 0;
        }

        isLoadDone = true;

    }

    public override bool IsLoadFinish()
    {
        return isLoadDone;
    }

    public override void OnFinishLoad()
    {
        base.OnFinishLoad();

        MainThread.instance.m_cameraCtrl.SetCamera(GameCameraController.Type.Zhaodou);
    }


    protected override bool IsCanRevive()
    {
        // Revival is disabled in this level.
        return false;
    }
    
    /// <summary>
    /// Death does nothing here; the level ends through OnWinLost or the timer check in OnUpdate.
    /// </summary>
    public override void OnPlayerDead()
    {

    }


    public override void OnWinLost(bool win)
    {
        if (win)
        {
            //战斗胜利发送战报
            NetMap.SendReqSceneReward(mRoom.mMapLevelInfo.levelId);
        }
        else
        {
            // A loss runs the level agent's fail sequence on RoomRoot.
            RoomRoot.instance.StartCoroutine(NGUIManager.instance.levelAgent.EndProgressFail());
        }
    }

    public override void OnUpdate()
    {
        float leftTime = GetTimeLeft();
        // Once time left reaches zero or less, a loss is reported through LevelLogicManage.
        if (leftTime <= 0)
        {
            LevelLogicManage.instance.SetWinLost(false);
            return;
        }
    }
}
