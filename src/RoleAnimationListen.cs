/*
 * On each update, reads the current animation state name from the role's animation control. When
 * it changes, the previous begin value moves into m_endAnimation and both begin and current take
 * the new name. Roles flagged m_isMe are never tracked.
 */
using UnityEngine;

public class RoleAnimationListen : AIListenerBase
{
    public string m_beginAnimation;
    public string m_endAnimation;
    public string m_curAnimation;

    public RoleAnimationControl m_anictrl;

    public override void OnInit()
    {
        m_anictrl = m_role.baseController.GetAniCtrl();
    }

    public override void OnUpdate()
    {
        var stateLayers = m_anictrl.GetCurAniState();

        if (stateLayers != m_curAnimation && !m_role.m_isMe)
        {
            m_endAnimation = m_beginAnimation;
            m_curAnimation = stateLayers;
            m_beginAnimation = stateLayers;
        }
    }
}
