/*
 * Runs an AI hero as a state machine that pushes toward the enemy tower nearest its birth point,
 * fights whatever m_hartred targets, detours to trap roles in range and walks back to its birth
 * point to recover when health drops. Update refreshes the tower choice each frame and then
 * dispatches on m_state; state changes in Update go through SetState, which stamps the logic time
 * the start delay is measured from. Movement reuses one pooled empty GameObject whose position is
 * rewritten and passed to SetTarget, with UpdateMove reporting arrival. ResetController must run
 * before OnInitState, which must run before Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// 自助推塔
public class HeroMobaController : PathBaseController
{
    public const string ST_NAME = "Moba_Hero";
    /// <summary>
    /// Scales the tower's attack distance when placing the approach point in front of it; at 1.5, a
    /// tower with attack distance 8 gives a point 12 units ahead of it.
    /// </summary>
    public static float TowerAttackMul = 1.5f;

    /// <summary>
    /// MovingTo is a committed move that only watches health until arrival, while HartMoveTo also
    /// breaks off for buffs and enemies on the way; Attack and ClosetAttack share one handler in
    /// Update.
    /// </summary>
    enum HeroState
    {
        StartWait,
        MoveHome,
        MovingTo,
        HartMoveTo,
        Attack,
        ClosetAttack,
        Standby,
        HpRecover,
    }

    private HeroState m_state;
    /// <summary>
    /// Logic time of the last SetState call; only the StartWait case reads it, to wait out the
    /// battle start delay.
    /// </summary>
    private float m_lastStateTime;
    private GameObject m_moveTargetGo;

    PathEnemyLogic m_pathlogic;

    AutoPlayLogic m_autoHedge;

    SceneAgumentation m_curTowerEnimy; //当前选择的敌方塔

    /// <summary>
    /// Real-time stamp that limits the Standby search to once every 0.2 seconds.
    /// </summary>
    float m_lastStandbyTime;

    // 血量小于 时 回城
    float m_hpPercentDefense = 0.5f;
    float m_hpPercentAttack = 0.7f;
    /// <summary>
    /// Below this health fraction the moving, attacking and standby states abandon their plan and
    /// call SetMoveHome; below m_hpPercentDefense the recover skill is tried first.
    /// </summary>
    float m_hpPercentHome = 0.3f;
    /// <summary>
    /// Read as a distance, not a fraction: on the way home, a hero more than 18 units from its
    /// birth point and above half health turns back to fight.
    /// </summary>
    float m_hpPercentDistance = 18f;

    void SetState(HeroState state)
    {
        m_state = state;
        m_lastStateTime = MainTime.instance.logicTimePass;
    }


    /// <summary>
    /// Enemy towers found by ResetTowers; UpdateTowers drops the current one when it dies and picks
    /// the next from what remains.
    /// </summary>
    List<SceneAgumentation> m_towerList = new List<SceneAgumentation>();

  
    /// <summary>
    /// Rebuilds the tower list from every alive role that is both a SceneAgumentation and an enemy,
    /// and makes current the one nearest the hero's birth point rather than its present position,
    /// so the choice does not depend on where the hero stands; the result, possibly null, is handed
    /// to m_hartred.
    /// </summary>
    void ResetTowers()
    {
        m_towerList.Clear();

        m_curTowerEnimy = null;

        var roles = MainThread.instance.roleManager.GetRoles();
        var ctrlrole = baseController.character;  
      
        // 判断初始化两个敌方塔，
        float minDistance = float.MaxValue;
        if (roles.Count > 0)
        {
            for (int i = 0; i < roles.Count; i++)
            {
                if (roles[i] != null && roles[i].afterCreateAndAlive)
                {
                    // 胜利的Trap给敌方设置
                    if ((roles[i]) is SceneAgumentation && ctrlrole.IsEnemy(roles[i]))
                    {
                        float distance = Vector3.Distance(ctrlrole.bornPoint, roles[i].transform.position);
                        if (distance < minDistance)
                        {
                            m_curTowerEnimy = (SceneAgumentation)(roles[i]);
                            minDistance = distance;
                        }

                        m_towerList.Add(((SceneAgumentation)(roles[i])));
                    }
                }
            }
        }
        ctrlrole.m_hartred.SetEnemyTower(m_curTowerEnimy);
    }

    /// <summary>
    /// Runs at the top of every Update: with no current tower it rescans all roles, and when the
    /// current tower has died it is removed and the remaining entry nearest the birth point takes
    /// its place, or null when none is left, which makes the next call rescan.
    /// </summary>
    void UpdateTowers()
    {
        if (m_curTowerEnimy == null)
        {
            ResetTowers();
            return;
        }

        if (m_curTowerEnimy != null && !m_curTowerEnimy.afterCreateAndAlive)
        {
            // 寻找下一个塔
            m_towerList.Remove(m_curTowerEnimy);
            m_curTowerEnimy = null;

            var ctrlrole = baseController.character;
         
            if (m_towerList.Count > 0)
            {
                // 判断初始化两个敌方塔，
                float minDistance = float.MaxValue;
                for (int i = 0; i < m_towerList.Count; i++)
                {
                    // Entries already destroyed are skipped but left in the list; an entry that is
                    // present yet dead may still be chosen and is then dropped by the next call.
                    if(m_towerList[i] == null ||m_towerList[i].transform == null)
                    {
                        continue;
                    }
                    float distance = Vector3.Distance(baseController.character.bornPoint, m_towerList[i].transform.position);
                    if (distance < minDistance)
                    {
                        m_curTowerEnimy = m_towerList[i];
                        minDistance = distance;
                    }
                }
            }

            ctrlrole.m_hartred.SetEnemyTower(m_curTowerEnimy);
        }
    }


    /// <summary>
    /// Clears m_hartred's list so no enemy keeps the hero fighting, enters MoveHome, tries the
    /// recover skill and aims the shared target object at the birth point; the MoveHome case in
    /// Update detects arrival.
    /// </summary>
    private void SetMoveHome()
    {
        baseController.character.m_hartred.ResetHatredList(null);
        SetState(HeroState.MoveHome);
        TryUseRecoverSkill();

        if (m_moveTargetGo == null)
        {
            m_moveTargetGo = ObjectPool.CreateEmptyGO();
        }
        m_moveTargetGo.transform.position = baseController.character.bornPoint;
        SetTarget(m_moveTargetGo, false);

    }

    private void SetMoveTo(Vector3 position)
    {
        SetState(HeroState.MovingTo);

        if (m_moveTargetGo == null)
        {
            m_moveTargetGo = ObjectPool.CreateEmptyGO();
        }
        m_moveTargetGo.transform.position = position;
        SetTarget(m_moveTargetGo, false);
    }

    /// <summary>
    /// Needs m_curTowerEnimy to be non-null, which every caller in this class checks first; strong
    /// selects the committed MovingTo state, otherwise HartMoveTo, which can still react to buffs
    /// and enemies.
    /// </summary>
    private void SetMoveToTowerForward(bool strong)
    {
   
        // The point lies along the tower's own forward axis: a tower at the origin facing +z with
        // attack distance 6 gives (0, 0, 9).
        Vector3 towerPos = m_curTowerEnimy.transform.position + m_curTowerEnimy.transform.TransformDirection(Vector3.forward) * m_curTowerEnimy.AttackDistance() * TowerAttackMul;
       
        if (strong)
        {
            SetState(HeroState.MovingTo);
        }
        else
        {
            SetState(HeroState.HartMoveTo);
        }


        if(baseController.character.getHpMul() < m_hpPercentDefense)
        {
            TryUseRecoverSkill();
        }

        if (m_moveTargetGo == null)
        {
            m_moveTargetGo = ObjectPool.CreateEmptyGO();
        }
        m_moveTargetGo.transform.position = towerPos ;
        SetTarget(m_moveTargetGo, false);
    }


    /// <summary>
    /// Only heroes with both a battle team and moba data use the recover skill; nothing here limits
    /// how often it is requested.
    /// </summary>
    void TryUseRecoverSkill()
    {
        if(baseController.character.m_battleTeam != null && baseController.character.m_mobaData != null)
        {
            baseController.character.m_mobaData.UseHpRecover();
        }
    }
  

    /// <summary>
    /// Returns the nearest alive role from GetValidateTrapRoles that lies within the hero's
    /// auto-attack distance, or null; roles at 4 and 7 with a range of 6 yield the one at 4.
    /// </summary>
    BaseRole FindBuffTarget()
    {
        BaseRole roleTarget = null;

        float minDistance = float.MaxValue;
        var buffTargets = MainThread.instance.roomManager.GetValidateTrapRoles();
        if (buffTargets != null && buffTargets.Count > 0)
        {
            for (int i = 0; i < buffTargets.Count; i++)
            {
                var role = buffTargets[i];
                if (role != null && role.afterCreateAndAlive)
                {
                    float distance = ObjectHelp.GetRoleDistance(baseController.character, role);
                    
                    if (distance < baseController.character.GetAutoAttackDistance())
                    { 
                        if (distance < minDistance)
                        {
                            roleTarget = role;
                            minDistance = distance;
                        }
                    }
                }
            }
        }

        return roleTarget;
    }

    /// <summary>
    /// Keeps the current m_hartred target while it lives, otherwise asks m_hartred to find a new
    /// one; the result may be null.
    /// </summary>
    BaseRole GetAttackTarget()
    {
        BaseRole target = m_baseController.character.m_hartred.GetTarget();

        if (target == null || !target.afterCreateAndAlive)
        {
            target = m_baseController.character.m_hartred.FindTarget();
        }

        return target;
    }


    public override void ResetController(BaseRole role)
    {
        Init(role);
        // Starting in StartWait makes the first OnInitState scan towers and restart the timer for
        // the battle start delay.
        m_state = HeroState.StartWait;
        m_pathlogic = new PathEnemyLogic(role, this);

        m_autoHedge = new AutoPlayLogic();
        m_autoHedge.m_role = role;
    }

    /// <summary>
    /// On the first entry only towers are scanned; on any later entry m_state keeps the value it
    /// had when the controller was left, and health and tower pressure are re-checked, which may
    /// send the hero home or straight at the tower.
    /// </summary>
    override public void OnInitState(string preCtrl, object[] para)
    {
        if (m_moveTargetGo == null)
        {
            m_moveTargetGo = ObjectPool.CreateEmptyGO();
            m_moveTargetGo.transform.position = Vector3.zero;
        }
        // BeginPath clears the old target and selects the path mover, so it must precede any
        // SetTarget below.
        BeginPath();
        m_pathlogic.InitState();

        var ctrlrole = baseController.character;

        if (m_state == HeroState.StartWait)
        {
            ResetTowers();
            SetState(HeroState.StartWait);
        }
        else
        {
            UpdateTowers();

            if(ctrlrole.getHpMul() < m_hpPercentDefense)
            {
                TryUseRecoverSkill();
            }

            if (ctrlrole.getHpMul() < m_hpPercentHome)
            {
                SetMoveHome();
            }
            else if (m_curTowerEnimy != null)
            {
                if(ctrlrole.m_mobaData != null && ctrlrole.m_mobaData.m_level >= 6)
                {
                	// 敌方塔一个人单挑的时候，强行攻塔，否则自由行动
                    if(m_curTowerEnimy.HasHeroAround())
                    {
                        SetMoveToTowerForward(true);
                    }
                }
                else
                {
                    // Below level 6 the hero charges when the tower is attacking it, or when it
                    // stands in tower range and the tower has no NPC to shoot, the hero is under
                    // half health or HasHeroAround reports true.
                    if (m_curTowerEnimy.GetAttackTarget() == ctrlrole)
                    {// 如果被打玩家
                        SetMoveToTowerForward(true);
                    }
                    else if (m_curTowerEnimy.IsRoleOnAttackDistance(ctrlrole))
                    {
                        if(!m_curTowerEnimy.HasNpcAttckTarget() || ctrlrole.getHpMul() < m_hpPercentDefense || m_curTowerEnimy.HasHeroAround())
                        {
                            SetMoveToTowerForward(true);
                        }
                    }
                }
            }            
        }
        baseController.AniPlayDaijiLoop();
    }

    /// <summary>
    /// Stops pathing and returns the target object to the pool; the next OnInitState or move
    /// request creates a new one.
    /// </summary>
    public override void OnExitState(string nextCtrl = null)
    {
        StopPath();
        m_pathlogic.ExiState();
        baseController.AniPlayDaijiLoop();

        if (m_moveTargetGo != null)
        {
            ObjectPool.DestroyEmptyGO(m_moveTargetGo);
            m_moveTargetGo = null;
        }
    }

    override public void Update()
    {
        if (LevelLogicManage.instance != null && !LevelLogicManage.instance.IsBattleState())
        {
            return;
        }

        if (MainTime.instance.IsGamePause())
        {
            return;
        }

        if (!m_baseController.CtrlCanMove())
        {
            return;
        }

        BaseRole target = null;
        BaseRole buffTarget = null;
        var ctrlrole = baseController.character;

        //////////////// 如果是自己打一定要开始自动战斗才行，机制原因导致死亡控制非法切换，比如总是走到尽头
        if (ctrlrole.m_isMe && !(AutoPlayManage.instance.IsAutoPlay()))
        {
            ExitController();
            return;
        }

        UpdateTowers();


        switch (m_state)
        {
            case HeroState.StartWait:

                // Waits BattleStartDelayTime of logic time after the state was set; with a delay
                // of 5 set at time 10, the hero leaves just after 15.
                if (MainTime.instance.logicTimePass > m_lastStateTime + MobaRuleConfig.BattleStartDelayTime)
                {
                    if (m_curTowerEnimy == null)
                    {
                        ResetTowers();
                    }
                    if (m_curTowerEnimy != null)
                    {
                        SetMoveToTowerForward(false);
                    }
                    else
                    {// 没塔
                        target = GetAttackTarget();
                        if (target == null)
                        {
                            SetState(HeroState.Standby);
                      
                            baseController.AniPlayDaijiLoop();
                        }
                        else
                        {
                            SetState(HeroState.Attack);
                        }

                    }
                }
                break;
            case HeroState.MoveHome:
                // Arrival is within 0.1 units of the birth point; UpdateMove also returns false
                // when the target object is missing or inactive, which is handled the same way.
                if (!UpdateMove(0.1f))
                {
                    // Anything short of full health switches to HpRecover with m_hartred's list
                    // cleared, so the hero idles at home until healed.
                    if (ctrlrole.getHpMul() < 1.0f )
                    {
                        baseController.character.m_hartred.ResetHatredList(null);
                        SetState(HeroState.HpRecover);
                        baseController.AniPlayDaijiLoop(true);
                    }
                    else
                    {
                        target = GetAttackTarget();
                        if (target == null)
                        {
                            if (m_curTowerEnimy != null)
                            {
                                SetMoveToTowerForward(false);
                            }
                            else
                            {
                                SetState(HeroState.Standby);
                                baseController.AniPlayDaijiLoop();
                            }
                        }
                        else
                        {
                            SetState(HeroState.Attack);
                        }
                    }
                }
                else
                {// 回城路上
                    float distance = ObjectHelp.GetRoleDistance(ctrlrole.transform.position, ctrlrole.bornPoint);
                    // With the values above, a hero 20 units out at 60% health leaves MoveHome,
                    // while one 20 units out at 40% keeps walking home.
                    if (distance > m_hpPercentDistance && ctrlrole.getHpMul() > m_hpPercentDefense )
                    {
                        target = GetAttackTarget();
                        if (target == null)
                        {
                            if (m_curTowerEnimy != null)
                            {
                                SetMoveToTowerForward(false);
                            }
                            else
                            {
                                SetState(HeroState.Standby);
                                baseController.AniPlayDaijiLoop();
                            }
                        }
                        else
                        {
                            SetState(HeroState.Attack);
                        }
                    }
                }
                break;
            case HeroState.MovingTo:
				
				
                // Within 1 unit the committed move ends in Standby, or at home when health is low;
                // while moving, only health can interrupt it.
                if(!UpdateMove(1.0f))
                {
                    if (ctrlrole.getHpMul() < m_hpPercentHome)
                    {
                        SetMoveHome();
                    }
                    else
                    {
                        baseController.character.m_hartred.ResetHatredList(null);    //清空 避免挡桩了还会攻击过来 起到寻路失效的bug
                        SetState(HeroState.Standby);
                        baseController.AniPlayDaijiLoop();
                    }
                }
                else if(ctrlrole.getHpMul() < m_hpPercentHome)
                {
                    SetMoveHome();
                }
                break;
            case HeroState.HartMoveTo:

                // Same arrival handling as MovingTo, but while moving a buff in range redirects
                // the hero through SetMoveTo into a committed MovingTo, and any m_hartred target
                // switches it to ClosetAttack.
                if (!UpdateMove(1.0f))
                {
                    if (ctrlrole.getHpMul() < m_hpPercentHome)
                    {
                        SetMoveHome();
                    }
                    else
                    {
                        baseController.character.m_hartred.ResetHatredList(null);    //清空 避免挡桩了还会攻击过来 起到寻路失效的bug
                        SetState(HeroState.Standby);
                        baseController.AniPlayDaijiLoop();
                    }
                }
                else if (ctrlrole.getHpMul() < m_hpPercentHome)
                {
                    SetMoveHome();
                }
                else
                {
                    // 行军路上 看到 Buff 随机捡 ！！！
                    buffTarget = FindBuffTarget();
                    if (buffTarget != null)
                    {
                        SetMoveTo(buffTarget.transform.position);
                    }
                    else
                    {
                        target = GetAttackTarget();
                        if (target != null)
                        {
                            SetState(HeroState.ClosetAttack);
                        }
                    }
                }



                break;
            case HeroState.Attack:
            case HeroState.ClosetAttack:

                // Health comes first, then the same tower rules as OnInitState, then buffs ahead
                // of enemies; each early return keeps one decision per frame.
                if (ctrlrole.getHpMul() < m_hpPercentHome)
                {
                    SetMoveHome();
                    return;
                }

                if (m_curTowerEnimy != null)
                {
                    if(ctrlrole.m_mobaData != null && ctrlrole.m_mobaData.m_level >= 6)
                	{
                        // 敌方塔一个人单挑的时候，强行攻塔，否则自由行动
                        if (m_curTowerEnimy.HasHeroAround())
                        {
                            SetMoveToTowerForward(true);
                            return;
                        }
                	}
                    else
                    {
                        if (m_curTowerEnimy.GetAttackTarget() == ctrlrole)
                        {// 如果被打玩家
                            SetMoveToTowerForward(true);
                            return;
                        }
                        else if (m_curTowerEnimy.IsRoleOnAttackDistance(ctrlrole))
                        {
                            if(m_curTowerEnimy.HasHeroAround() || !m_curTowerEnimy.HasNpcAttckTarget() || ctrlrole.getHpMul() < m_hpPercentDefense)
                            {
                                SetMoveToTowerForward(true);
                                return;
                            }
                        }
                    }
                }

                buffTarget = FindBuffTarget();
                if (buffTarget != null)
                {
                    SetMoveTo(buffTarget.transform.position);
                }
                else
                {
                    target = GetAttackTarget();

                    if (target != null)
                    {
                        // A move toward the target is issued only while m_autoHedge.IsAutoHedge
                        // reports false for it; otherwise this frame issues no move.
                        if (!m_autoHedge.IsAutoHedge(target))
                        {
                            m_pathlogic.UpdateMoveToEnemy(target);
                        }
                    }
                    else
                    {
                        // With no enemy left the hero resumes the tower approach, or waits in
                        // Standby when no tower remains.
                        if (m_curTowerEnimy != null)
                        {
                            
                          
                            SetMoveToTowerForward(false);
                        }
                        else
                        {
                            SetState(HeroState.Standby);
                            baseController.AniPlayDaijiLoop();
                        }
                    }
                }
                break;
            case HeroState.Standby:


                if (ctrlrole.getHpMul() < m_hpPercentHome)
                {
                    SetMoveHome();
                    return;
                }

                // 每帧访问 寻找根节点会耗费 12.0f
                if (Time.realtimeSinceStartup - (m_lastStandbyTime) < 0.2f)
                { // 0.2 秒计算一次
                    return;
                }
                m_lastStandbyTime = Time.realtimeSinceStartup;
    
                // 判断 瞬间加速
                buffTarget = FindBuffTarget();
                if (buffTarget != null)
                {
                    SetMoveTo(buffTarget.transform.position);
                }
                else
                {

                    // An enemy moves straight to Attack and ends the frame; the tower approach is
                    // chosen only when no enemy is found, and with neither the hero stays in
                    // Standby for the next check.
                    target = GetAttackTarget();

                    if (target != null)
                    {
                        SetState(HeroState.Attack);
                        return;
                    }

                    if (m_curTowerEnimy != null)
                    {// 判断 攻塔
                        SetMoveToTowerForward(false);
                    }
                }


                break;
            case HeroState.HpRecover:
                
                // The hero must stay within 3 units of its birth point while healing; pushed
                // farther, it restarts MoveHome, which clears m_hartred's list and tries the
                // recover skill again.
                float distance1 = Vector3.Distance(ctrlrole.transform.position, ctrlrole.bornPoint);
                
                // 防止主角被玩家打出主城
                if (distance1 > 3)
                {// 被动 而且有点延迟
                    SetMoveHome();
                    return;
                }
                baseController.AniPlayDaijiLoop();


                // Only full health ends recovery, with an enemy chosen over the tower approach and
                // Standby as the last resort.
                if (ctrlrole.getHpMul() >= 1.0f)
                {
                    // 回满血前如果出现敌人
                    target = GetAttackTarget();
                    if (target != null)
                    {
                        SetState(HeroState.Attack);
                    }
                    else if (m_curTowerEnimy != null)
                    {
                        SetMoveToTowerForward(false);
                    }
                    else
                    {
                        SetState(HeroState.Standby);
                        baseController.AniPlayDaijiLoop();
                    }
                }
                break;
        }
    }

  
    /// <summary>
    /// Finds an auto-attack target within the prototype's angle and the hero's auto-attack distance
    /// and, unless the target carries a DisableEnemyAutoAttack buff, force-switches the role to the
    /// controller named in the call, passing a stop distance just inside first attack distance plus
    /// the target's hit radius; 2 and 0.5 give 2.49. Returns whether it switched.
    /// </summary>
    bool UpdateStandby()
    {
        RolePrototype normalAttackProto = baseController.character.prototype;

        BaseRole target = baseController.character.skillAgent.FindTargetByAuto(normalAttackProto.m_autoattackAngle, baseController.character.GetAutoAttackDistance());
        if (target != null && target.buffAgent.GetBuffType(BuffBaseAgent.Type.DisableEnemyAutoAttack) == 0)
        {
            float distance = baseController.character.skillAgent.firstAttackDistance + target.m_beHitDistance - 0.01f;
            baseController.controller.ForceChangeController("寻路", new object[] { PathTargetController.MoveType.HartedRole, target, distance });
            return true;
        }
        return false;
    }

    public override bool CanChangeMove() { return true; }
}
