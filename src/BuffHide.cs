/*
 * Hides a role by moving its model and title 10000 units down, optionally turning off its
 * projector, moving it to a no-collision layer and playing an effect. OnExit restores the saved
 * positions, re-enables the projector if it was hidden, releases the layer handle and plays the
 * same effect again. The argument is "effect|flag"; a flag of "1" hides the projector. OnExit
 * relies on the positions and layer handle that OnInit saved.
 */
using UnityEngine;

/// <summary>
/// 隐身buff类
/// </summary>
public class BuffHide : Buff
{
    public const string NAME = "隐身";
    AnimationState m_st;
    Vector3 m_modelPos;
    Vector3 m_titlePos;
    bool m_isHideProjector;
    string m_effectName = string.Empty;

    ShareThingDelegate m_layerRes;
    public BuffHide()
    {
    }
    protected override void OnInit()
    {
        this.m_st = m_role.baseController.GetAniCtrl().GetCurState();

        this.m_effectName = this.effectArg.Split('|')[0];
        m_isHideProjector = false;
        if (this.effectArg.Split('|').Length > 1 && effectArg.Split('|')[1] == "1")
        {
            m_isHideProjector = true;
        }
        m_role.ProjectorActive(!m_isHideProjector);
        this.m_modelPos = m_role.model.transform.localPosition;
        if (m_role.title != null)
        {
            this.m_titlePos = m_role.title.localPosition;
            // The title is moved relative to where it was and later restored to the saved absolute
            // position.
            m_role.title.localPosition += Vector3.down * 10000;
        }
        m_role.model.transform.localPosition = m_modelPos + Vector3.down * 10000;
        // The returned handle is held until OnExit releases it, which undoes this layer change.
        m_layerRes = ComLayer.SetRoleLayer(m_role, "noCollierRole");
        PlayEffectEvent.PlayEffect(m_role, this.m_effectName, 0f);
    }
    protected override void OnExit()
    {
        if (m_isHideProjector)
        {
            m_role.ProjectorActive(true);
        }
        if (m_role.title != null)
        {
            m_role.title.localPosition = m_titlePos;
        }
        m_role.model.transform.localPosition = m_modelPos;
        m_layerRes.Release();
        PlayEffectEvent.PlayEffect(m_role, this.m_effectName, 0f);
    }
}
