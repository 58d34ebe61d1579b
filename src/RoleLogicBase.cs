/*
 * Base for per-role logic handlers: empty HP, MP, death and death-update hooks, plus shared
 * death-animation handling. PlayDeadAnimation starts or reuses the "siwang" animation. Unless the
 * role must stay in place, it also attaches a RoleDeadFallDown that plays alongside it. Subclasses
 * call HandelDeadAnimation from their death update. It first waits for the animation state to end
 * and notifies the battle team, then waits for the fall-down before hiding or destroying the
 * object. OnDestroy returns true unless overridden.
 */
using UnityEngine;

public class RoleLogicBase 
{
    public BaseRole m_role;

    public virtual void OnChangeHp(Damage damage)
    {

    }

    public virtual void OnChangeMp(float value)
    {

    }

    public virtual void OnDead(Damage damage)
    {

    }

    public virtual void OnDeadUpdate()
    {

    }

    public virtual bool OnDestroy()
    {
        return true;
    }

    protected void PlayDeadAnimation()
    {
        m_isFinish = false;
        m_isFinishAni = false;
        RoleAnimationControl ctrl = m_role.baseController.GetAniCtrl();
        // If the role is already in "siwang", its current state is reused rather than restarted.
        if (ctrl.GetCurAniState() == "siwang")
        {
            m_deadSt = ctrl.GetCurState();
        }
        else
        {
            m_deadSt = m_role.baseController.AniPlay("siwang", UnityEngine.WrapMode.ClampForever, true);
        }

        // No fall-down is added when the role must stay where it died or when no animation state
        // was obtained.
        if (!IsDeadNeedStay() && m_deadSt != null)
        {
            RoleDeadFallDown.SetDeadPos(m_role.model.transform.position);
            m_fallDown = m_role.model.GetComponent<RoleDeadFallDown>();
            if (m_fallDown == null)
            {
                m_fallDown = m_role.model.AddComponent<RoleDeadFallDown>();
            }
            m_fallDown.Play(m_deadSt, m_role.m_deadFalldown);
        }
    }

    private bool IsDeadNeedStay()
    {
        // The role stays in place if it died quietly, the map is Rodeo, the level is Fuwen, or it
        // is a moba level and the role has a battle team.
        return m_role.m_deadQuiet || (LevelLogicManage.instance.GetMapType() == MapLevelInfo.SceneType.Rodeo || 
            LevelLogicManage.instance.GetLevelType() == MapLevelInfo.LevelType.Fuwen || 
            (LevelLogicManage.instance.IsMobaLevel() && m_role.m_battleTeam != null));
    }


    protected void HandelDeadAnimation()
    {
        if (!m_isFinishAni)
        {
            // Phase one ends when there is no state, the state is disabled, or its time has
            // reached its length. For example, a length of 1.5 ends once the time reaches 1.5.
            if (m_deadSt == null || m_deadSt.time >= m_deadSt.length || !m_deadSt.enabled)
            {
                m_isFinishAni = true;

                if(m_role.m_battleTeam != null)
                {
                    m_role.m_battleTeam.DeadOnePlayer(m_role);

                    if (!LevelLogicManage.instance.IsMobaLevel())
                    {
                        Role mRole = m_role as Role;
                        if (mRole != null)
                        {
                            mRole.DestroyHumenPrj();
                        }
                    }
                }


            }
        }
        else 
        {
            if (!m_isFinish)
            {
                bool isFinish = false;
                if(m_fallDown != null)
                {
                    isFinish = m_fallDown.IsFinish();
                }

                // A Juren boss whose model message plays a death animation counts as finished
                // without waiting for the fall-down.
                if (m_role.prototype.IsJurenBoss() && m_role.m_roleModel.m_modelmsg != null && m_role.m_roleModel.m_modelmsg.m_playDeadAnimation)
                {
                    isFinish = true;
                }

                // A null state also finishes here, because no fall-down was attached in that case.
                if (isFinish || m_deadSt == null)
                {
                    m_isFinish = true;

                    if (!LevelLogicManage.instance.IsMobaLevel())
                    {
                        // Outside moba levels, roles on the player's own team are deactivated
                        // rather than destroyed. In moba levels, only roles without a battle team
                        // are destroyed.
                        if (m_role.m_battleTeam != null && m_role.m_battleTeam.m_isMeTeam)
                        {
                            (m_role.transform).gameObject.SetActive(false);
                        }
                        else
                        {
                            m_role.DestoryObject();
                        }
                    }
                    else if (m_role.m_battleTeam == null)
                    {
                        m_role.DestoryObject();
                    }
                }
            }
        }
    }

    
    AnimationState m_deadSt;
    bool m_isFinish;
    bool m_isFinishAni;
    RoleDeadFallDown m_fallDown;
}
