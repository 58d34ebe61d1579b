/*
 * Plot event that, when played, activates a refresh point in the current room's scene logic, using
 * the event's parameter text unchanged as the refresh id.
 */
using UnityEngine;

public class PlotEventActiveRefresh : PlotEventBase
{
    public const string TYPE = "激活刷新点";

    private string m_refreshID = string.Empty;

    public override bool Init()
    {
        m_refreshID = m_paraText;
        m_state = EventState.Create;
        return true;
    }

    public override void PlayEvent()
    {
        base.PlayEvent();
        Room room = MainThread.instance.roomManager.GetCurrentRoom();
        room.mSceneLogic.AcitveRefresh(m_refreshID);
    }
}
