/// <summary>
/// Login scene logic: when the scene change finishes, it returns to login, starts the login flow
/// and sets the level manager to Loading; it creates no player and skips the path system.
/// </summary>
public class LevelLogicLogin : LevelLogicBase
{
    public const string levelid = "Summoner";

    public LevelLogicLogin() {

    }

    public override void OnFinishChangeScene()
    {
        Global.BackToLogin();
        LoginManager.Instance.StartLogin();
        LevelLogicManage.instance.SetState(LevelLogicManage.State.Loading);
    }

    public override bool UsePathSystem() {
        return false;
    }

    public override void OnRelease()
    {
    }

    public override bool IsNeedCreatePlayer()
    {
        return false;
    }
}
