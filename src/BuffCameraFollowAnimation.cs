/// <summary>
/// While the buff lasts on the local player's role, it turns on the camera controller's
/// follow-model flag, and OnExit turns it back off.
/// </summary>
public class BuffCameraFollowAnimation : Buff
{
    public const string NAME = "镜头跟随动作";

    protected override void OnInit()
    {
        if (m_role.m_isMe)
        {
            MainThread.instance.m_cameraCtrl.m_followModel = true;
        }
    }

    protected override void OnExit()
    {
        if (m_role.m_isMe)
        {
            MainThread.instance.m_cameraCtrl.m_followModel = false;
        }
    }
}
