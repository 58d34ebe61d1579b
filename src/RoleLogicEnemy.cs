/*
 * Death handling for enemy roles. OnDead resets its flags, plays either a kill effect or the base
 * death animation, then applies the room param's death buff and death camera effect, which may
 * clear all enemies. It drops loot for Enemy-team roles unless they died quietly or the room is of
 * the isYinDaoType kind. OnDeadUpdate waits for the camera FOV to finish and restores the camera
 * to the player, then drives the base animation phases.
 */
using UnityEngine;

public class RoleLogicEnemy : RoleLogicBase
{
    public override void OnChangeHp(Damage damage)
    {
        int damageValue = damage.damage;

        // Negative damage returns early. Neither path does anything further.
        if (damageValue < 0)
        {
            return;
        }
    }

    public override void OnDead(Damage damage)
    {
        m_destroy = false;
        m_hadDeadEffect = false;

        // PlayEffect runs before the room-param block, so m_hadDeadEffect is still false here.
        // When HandelFinish is called inside PlayEffect, it only sets m_destroy.
        PlayEffect(damage);

        MonsterParam gbp = m_role.GetRoomParamData();
        if (gbp != null)
        {
            if (gbp.m_deadTriggerBuff)
            {
                gbp.TriggerDeadBuff(m_role);
            }

            if (gbp.m_playDeadEffect && !m_role.m_deadQuiet)
            {
                // With m_isDoAllDead, the effect plays on every death. Otherwise it plays only for
                // the last unit of its refresh. For example, with maxNum 5, total 4 and this role
                // alone in npcList, it plays.
                if (gbp.m_isDoAllDead)
                {
                    m_hadDeadEffect = gbp.PlayDeadEffect(m_role);
                }
                else
                {
                    Room r = MainThread.instance.roomManager.GetCurrentRoom();
                    if (r != null)
                    {
                        SceneLogic.Refresh sceneLogic = r.mSceneLogic.GetRefreshByID(m_role.m_refreshID);
                        if (sceneLogic != null)
                        {
                            if (sceneLogic.npcList.Count <= 1 && sceneLogic.total >= sceneLogic.m_refreshData.maxNum - 1)
                            {
                                m_hadDeadEffect = gbp.PlayDeadEffect(m_role);
                            }
                        }
                    }
                }

                // Enemies are cleared whenever the effect branch is entered, whether or not the
                // effect actually played.
                if (gbp.m_destroyOtherRoles)
                    MainThread.instance.roleManager.ClearRoleEnemy();
            }
        }

        if (MainThread.instance.roomManager.isYinDaoType)
        { 
            return;
        }

        if (m_role.m_team == IObject.Team.Enemy && !m_role.m_deadQuiet)
        {
            Vector3 bornPos = m_role.transform.position;
            RoleDropManage.RoleDeadDrop(m_role, bornPos);
        }
    }

    private void UpdateDeadEffect()
    {
        // The camera goes back to the player only after the FOV change reports finished.
        if (MainThread.instance.m_cameraCtrl.IsFovFinish())
        {
            HandelDeadEffectFinish();
        }
    }

    private void HandelDeadEffectFinish()
    {
        m_hadDeadEffect = false;
        MainThread.instance.m_cameraCtrl.RevertToPlayer();
    }

    public override void OnDeadUpdate()
    {
        if (m_hadDeadEffect)
        {
            UpdateDeadEffect();
        }
        HandelDeadAnimation();
    }

    private void HandelFinish()
    {
        // Runs at most once per death, because OnDead clears m_destroy.
        if (!m_destroy)
        {
            m_destroy = true;
            if (m_hadDeadEffect)
            {
                HandelDeadEffectFinish();
            }
            m_hadDeadEffect = false;
        }
    }

    private void PlayEffect(Damage damage)
    {
        // Models whose message turns off the death animation get neither a kill effect nor a death
        // animation.
        if (m_role.m_roleModel.m_modelmsg != null && !m_role.m_roleModel.m_modelmsg.m_playDeadAnimation)
        { return; }
        RolePrototype rp = m_role.prototype;
        string prj = rp.killEffect;
        // The kill effect needs a skill on the damage, a non-empty effect and a play slot. Its
        // chance is the product of the two rates, so 0.5 and 0.4 give 0.2.
        if (damage != null && damage.skill != null && !string.IsNullOrEmpty(prj) && UnityEngine.Random.Range(0f,1f) <= damage.skill.skillPrototype.killEffectRate * rp.killEffectRate && EffectCntManage.IsCanPlay(prj))
        {
            ObjectPool.LoadPrefab(prj, null, null, m_role.model.transform.position, m_role.model.transform.rotation, true);
            HandelFinish();
        }
        else
        {
            PlayDeadAnimation();
        }
    }

    private bool m_hadDeadEffect;
    private bool m_destroy;
}
