/*
 * Plot event that, when played, switches the main camera controller to the custom view named by
 * the event's parameter text.
 */
using UnityEngine;


public class PlotEventChangeCam : PlotEventBase
{
    public const string TYPE = "切换镜头";

    private string m_camName = string.Empty;

    public override bool Init()
    {
        m_camName = m_paraText;
        m_state = EventState.Create;
        return true;
    }

    public override void PlayEvent()
    {
        base.PlayEvent();
        MainThread.instance.m_cameraCtrl.SetCustom(m_camName,true);
    }
}
