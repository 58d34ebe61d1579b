/*
 * Sets a scene object's state through SceneInteractionObject.PlayObjectState, passing the mode as
 * its integer value.
 */
using GUIEditor;
using System;

[Serializable]
public class SceneInteractionActionPlayAnim : SceneInteractionActionBase
{
    /// <summary>
    /// Values run from -2 to 3 (Hide -2, Closing -1, Close 0, Open 1, Opening 2, Show 3) and match
    /// the state cases PlayObjectState handles.
    /// </summary>
    public enum PlayAnimMode
    {
        [Enum2Type.EnumValue("隐藏模型")] 
        Hide = -2,
        [Enum2Type.EnumValue("开始关闭")] 
        Closing,
        [Enum2Type.EnumValue("关闭")]
        Close,
        [Enum2Type.EnumValue("打开")]
        Open,
        [Enum2Type.EnumValue("开始打开")]
        Opening,
        [Enum2Type.EnumValue("显示模型")] 
        Show,
    }

    public string m_animName = string.Empty;
    public PlayAnimMode m_playMode = PlayAnimMode.Hide;

    public override void Action()
    {
        if (m_sceneObject != null)
        {
            SceneInteractionObject.PlayObjectState(m_sceneObject, m_animName, (int)m_playMode);
        }
    }
}
