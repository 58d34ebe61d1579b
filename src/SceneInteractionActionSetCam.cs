/*
 * Applies the named custom camera through the main camera controller, with smoothing.
 */
using System;

[Serializable]
public class SceneInteractionActionSetCam : SceneInteractionActionBase
{
    public string m_customCameraName = string.Empty;
    public override void Action()
    {
        MainThread.instance.m_cameraCtrl.SetCustom(m_customCameraName, true);
    }

}
