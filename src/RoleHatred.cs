/*
 * Keeps a threat value per enemy for one role and picks the role's current attack target from
 * those values. Threat is added when an enemy comes within field of vision or deals damage. It can
 * be shared once with living roles under the same room flag, and it is dropped when an entry can
 * no longer be an enemy or leaves vision. Each update adds nearby enemies and then picks the
 * target again with one of three rules: general, MOBA hero or MOBA NPC. GetTarget then prefers an
 * explicitly set target, then a default target, then the picked one.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleHatred : RoleUpdateBase
{
    /// <summary>
    /// Shared tuning values that Load reads from configuration keys, each passed its listed
    /// fallback value.
    /// </summary>
    public class Data
    {
        public static float defaultValue = 100f;
        public static float changeMul = 1.3f;
        public static float addFix = 1f;
        public static float helpAddFix = 0.5f;

        public static void Load()
        {
            Config.instance.TryGetFloatValue("hartedDefaultValue", out defaultValue, 100f);
            Config.instance.TryGetFloatValue("hartedChangeMul", out changeMul, 1.3f);
            Config.instance.TryGetFloatValue("hartedAddFix", out addFix, 1f);
            Config.instance.TryGetFloatValue("hartedHelpAddFix", out helpAddFix, 0.5f);
        }
    }

    /// <summary>
    /// Fixed vision used for the local player on autoplay in duplicate scenes. In MOBA hero
    /// selection it is also the distance beyond which enemies only serve as fallback targets.
    /// </summary>
    private const float ViewportDis = 50f;
    /// <summary>
    /// In MOBA hero selection, a hero enemy counts as a provoking target only when its modified
    /// threat is above a quarter of this role's max HP.
    /// </summary>
    private const float MobaMaxDamageHartPercent= 0.25f;

    private BaseRole m_role;
    private BaseRole m_target;
	private BaseRole m_setTarget;//设置的仇恨目标
    private BaseRole m_defaultHartTarget;//缺省仇恨目标
    private BaseRole m_lastHurtRole;
	public bool m_clearHartedOutOfDistance = false;
    private float m_delayDamage;//一个延迟造成伤害的buff效果用于计算仇恨值 用了10 9两个技能的hate功能
    private bool m_canShareHart;//可以共享仇恨
    private bool m_hasShareHart;//已经共享过仇恨了
    private float m_provokeValue = 0;//挑衅值可以累加
    private float m_lastHurtRoleTime = 0f;//最后一次伤害对象的时间
    private SceneAgumentation m_curTowerEnemy;
    /// <summary>
    /// Threat per enemy. Entries leave through the delete list built during target selection, or
    /// through Reset, ResetHatredList or ChangeRoleHarted.
    /// </summary>
    private Dictionary<BaseRole, float> m_hatredList = new Dictionary<BaseRole, float>();
    /// <summary>
    /// Reused buffer, because the dictionary cannot be changed while it is being enumerated.
    /// </summary>
    private List<BaseRole> m_needDelList = new List<BaseRole>();
    /// <summary>
    /// -1 means no vision, so AddTargetByDistance adds nothing until SetFov gives a value of at
    /// least 1.
    /// </summary>
    private float m_fieldOfVision = -1f;
    
    public RoleHatred(BaseRole role)
    {
        m_role = role;
    }

    /// <summary>
    /// A target that is null, dead or not yet created clears the default instead of being stored.
    /// </summary>
    public void SetDefaultHartTarget(BaseRole target)
    {
        m_defaultHartTarget = null;
        if (target != null && target.afterCreateAndAlive)
        {
            m_defaultHartTarget = target;
        }
    }

    /// <summary>
    /// Receives threat shared by a flag-mate. Only the first share is accepted, and accepting it
    /// also stops this role from starting a share of its own later.
    /// </summary>
    public void SetShareHart(BaseRole target, float hartV)
    {
        if (!m_hasShareHart)
        {
            m_hasShareHart = true;
            if (m_hatredList.ContainsKey(target))
            {
                m_hatredList[target] += hartV;
            }
            else
            {
                m_hatredList.Add(target, hartV);
            }
        }
    }

    public void SetCanShareHart(bool canShare)
    {
        m_canShareHart = canShare;
    }

    private bool CanShareHart()
    {
        return m_canShareHart && !m_hasShareHart;
    }
    /// <summary>
    /// Marks sharing as done before spreading it. Each living BaseRole in the refresh lists for
    /// this role's flag gets the value through SetShareHart, which accepts one share per receiver.
    /// </summary>
    void TryShareHart(BaseRole target, float shareHartValue)
    {
        if(!m_canShareHart)
        {
            return;
        }
        m_hasShareHart = true;
        if (!string.IsNullOrEmpty(m_role.Flag))
        {
            
            Room room=MainThread.instance.roomManager.GetCurrentRoom();
            List <SceneLogic.Refresh> refreshList=room.mSceneLogic.GetFlagRefreshList(m_role.Flag);
            
            foreach(SceneLogic.Refresh r in refreshList)
            {
                if (r != null && r.npcList.Count > 0)
                {
                    foreach (IObject o in r.npcList)
                    {
                        if (o is BaseRole&&o.afterCreateAndAlive)
                        {
                            BaseRole npc = (BaseRole)o;
                            npc.m_hartred.SetShareHart(target, shareHartValue);
                        }
                    }
                }
            }
        }
    }

    public void AddProvoke(float provoke)
    {
        m_provokeValue += provoke;
    }

    public void SetProvoke(float provoke)
    {
        m_provokeValue = provoke;
    }

    public float GetProvoke()
    {
        return m_provokeValue;
    }


    public void Reset()
    {
        m_hatredList.Clear();
        m_needDelList.Clear();
        m_lastHurtRole = null;
        m_target = null;
		m_setTarget = null;
        m_defaultHartTarget = null;
        m_fieldOfVision = -1f;
	    m_clearHartedOutOfDistance = false;
        m_canShareHart = false;
        m_hasShareHart = false;
        m_delayDamage = 0f;
    }

    /// <summary>
    /// A negative value means unlimited: it becomes 1e10, so every enemy falls within range.
    /// </summary>
    public void SetFov(float fov)
    {
        if (fov < 0f)
        {
            fov = 1e+10f;
        }
        m_fieldOfVision = fov;
    }
    public override bool IsNeedUpdate() 
    {
		return true; 
    }

    private float getFov
    {
        get
        {
            // The local player on autoplay in a duplicate scene uses ViewportDis whatever SetFov
            // set.
            if (m_role.m_isMe && AutoPlayManage.instance.IsAutoPlay()&&LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.sceneType == MapLevelInfo.SceneType.Duplicate)
            {
                return ViewportDis;
            }
            return m_fieldOfVision;
        }
    }
    public override void OnUpdate()
    {
        // Returns early when IsMeAddNoAutoPlay is true, so nothing is added or picked again.
        if (m_role.IsMeAddNoAutoPlay()) {
            return;
        }

        // Enemies are added before selection so that a newly seen enemy can be chosen in the same
        // update.
        AddTargetByDistance();

		//moba地图使用
        if (LevelLogicManage.instance.IsMobaLevel())
        {
            if (m_role is Role)
            {
                ChangeHeroTarget();
            }
            else
            {
                ChangeNpcTarget();
            }
        }
        else
        {
            ChangeTarget();
        }

        // When the clear flag is set, a picked target beyond vision is dropped after selection.
        if (m_clearHartedOutOfDistance && m_target != null && ObjectHelp.GetRoleAttackDistance(m_role, m_target) > getFov)
        {
            m_target = null;
        }
    }

	public void SetTarget(BaseRole role)
	{
		m_setTarget = role;
	}

    /// <summary>
    /// Order: the set target, which returns null without falling through once it stops being a
    /// valid enemy; then a living, valid default target; then the picked target.
    /// </summary>
    public BaseRole GetTarget()
    {
		if (m_setTarget != null) 
		{
			if (!IsCanBeEnemy (m_setTarget)) 
			{
				return null;
			}

			return m_setTarget;
		}
        if (m_defaultHartTarget != null && m_defaultHartTarget.afterCreateAndAlive && IsCanBeEnemy(m_defaultHartTarget))
        {
            return m_defaultHartTarget;
        }
		if (IsCanBeEnemy (m_target)) 
		{
			return m_target;
		}

		return null;
    }

    /// <summary>
    /// Runs selection at once without adding nearby enemies, and returns the picked target
    /// directly, ignoring set and default targets.
    /// </summary>
    public BaseRole FindTarget()
    {
        if (LevelLogicManage.instance.IsMobaLevel())
        {
            if (m_role is Role)
            {
                ChangeHeroTarget();
            }
            else
            {
                ChangeNpcTarget();
            }
        }
        else
        {
            ChangeTarget();
        }
		return m_target;
    }

    /// <summary>
    /// The last attacker is only returned for the local player outside autoplay. Once 4.5 seconds
    /// of logic time pass after the last hit, it is cleared and null is returned.
    /// </summary>
    public BaseRole GetLastHartRole()
    {
        if (m_target != null)
        {
            return m_target;
        }
        if (m_role.m_isMe && !AutoPlayManage.instance.IsAutoPlay() && IsCanBeEnemy(m_lastHurtRole))
        {
            if (MainTime.instance.logicTimePass > m_lastHurtRoleTime + 4.5f)
            {
                m_lastHurtRole = null;
            }
            return m_lastHurtRole;
        }
        return null;
    }

    /// <summary>
    /// Damage v becomes v times addFix, times the attacker's hartMul if it has a hero prototype.
    /// Example: v 200, addFix 1 and hartMul 1.5 give 300. A new attacker starts at defaultValue 100
    /// plus 300, which is 400; an attacker already listed just gains 300.
    /// </summary>
    public void AddHatredWhenHurt(BaseRole role, float v)
    {
        if (!m_role.IsAddHatredWhenHurt())
        {
            return;
        }
        float a = v;
        a *= Data.addFix;
        var prototype = MainThread.instance.roleManager.GetHeroPrototype(role.prototype.id);
        if (prototype != null)
        {
            a *= prototype.hartMul;
        }
        
        m_lastHurtRole = role;
        m_lastHurtRoleTime = MainTime.instance.logicTimePass;
        if (m_hatredList.ContainsKey(role))
        {
            m_hatredList[role] += a;
        }
        else
        {
            m_hatredList.Add(role, Data.defaultValue + a);
            
            //***NPC共存尝试共享仇恨值
            if (CanShareHart())
            {
                TryShareHart(role, Data.defaultValue+a);
            }
        }
        BaseRole player =MainThread.instance.roleManager.battlePlayer;
        // One event fires when the battle player is hurt by an Npc, and another fires when the
        // battle player hurts this role.
        if (player == m_role && role is Npc)
        {
            CE.EventArgs args = new CE.EventArgs();
            args.m_obj = role;
            CE.SceneEventSet.FireEvent(CE.eSceneEventType.battle_player_hurt, args);
        }
        if(player==role)
        {
           CE.EventArgs args2 = new CE.EventArgs();
            args2.m_obj = m_role;
            CE.SceneEventSet.FireEvent(CE.eSceneEventType.battle_player_hitOut, args2);
        }
    }
    
    /// <summary>
    /// Replaces all threat with a single entry for the given role at defaultValue; null leaves the
    /// list empty and no target.
    /// </summary>
    public void ResetHatredList(BaseRole p_role)
    {
        m_hatredList.Clear();
        m_lastHurtRole = null;
        m_target = p_role;
        if (m_target != null)
        {
            m_hatredList.Add(m_target, Data.defaultValue);
        }
    }

    /// <summary>
    /// In every active role whose threat logic can treat toRole as an enemy, moves threat held
    /// against fromRole onto toRole. Threat already held on toRole is overwritten, not added to.
    /// </summary>
    public static void ChangeRoleHarted(BaseRole fromRole, BaseRole toRole)
    {
        List<BaseRole> roles = MainThread.instance.roleManager.GetRoles();

        for (int i = 0; i < roles.Count; i++)
        {
            BaseRole role = roles[i];
            if (role == null || role.m_roleModel == null || role.transform == null || !role.transform.gameObject.activeSelf)
            {
                continue;
            }
            RoleHatred hartred = role.m_hartred;
            float v;
            if (hartred.IsCanBeEnemy(toRole) && hartred.m_hatredList.TryGetValue(fromRole, out v))
            {
                hartred.m_hatredList.Remove(fromRole);

                if (hartred.m_hatredList.ContainsKey(toRole))
                {
                    hartred.m_hatredList[toRole] = v;
                }
                else
                {
                    hartred.m_hatredList.Add(toRole, v);
                }
            }
        }
    }

    /// <summary>
    /// General rule: picks the enemy with the highest modified threat, which is the stored value
    /// plus risk times 10000, plus the enemy's provoke unless this role has ImmuneProvoke. Equal
    /// threat goes to the closer enemy, and prop roles are never picked.
    /// </summary>
    private void ChangeTarget()
    {
        float maxHartModify = -1f;
        BaseRole tempTarget = null;
        // A valid default target returns early, so the list is not pruned in that update.
        if (m_defaultHartTarget != null && m_defaultHartTarget.afterCreateAndAlive && IsCanBeEnemy(m_defaultHartTarget))
        {
            m_target = m_defaultHartTarget;
            return;
        }
        m_needDelList.Clear();
        float minDistance = 10000000f;
        foreach (KeyValuePair<BaseRole, float> role in m_hatredList)
        {
            if (IsCanBeEnemy(role.Key))
            {
                // Example: threat 150, risk 1 and provoke 20 give 10170, which beats any risk-0
                // enemy whose threat plus provoke stays below 10000.
                float hartModify = role.Value + role.Key.prototype.risk * 10000;
                if (m_role.buffAgent.GetBuffType(BuffBaseAgent.Type.ImmuneProvoke) < 1)
                {
                    hartModify += role.Key.m_hartred.GetProvoke();
                }
                // Only candidates at or above the current best get the distance check, so a
                // lower-threat entry out of vision is not deleted on this pass.
                if (hartModify >= maxHartModify)
                {
                    float distance = ObjectHelp.GetRoleAttackDistance(m_role, role.Key);
                    if (m_clearHartedOutOfDistance && distance > getFov)
                    {
                        m_needDelList.Add(role.Key);
                    }
                    else 
                    {
                        if (hartModify > maxHartModify || distance < minDistance)
                        {
                            if (!role.Key.IsProp())
                            {
                                tempTarget = role.Key;
                                maxHartModify = hartModify;
                                minDistance = distance;
                            }
                        }
                    }
                }
            }
            else
            {
                m_needDelList.Add(role.Key);
            }
        }
        // Compares the current target's stored threat plus provoke against the best. It keeps the
        // target unless that sum is strictly lower, and otherwise switches to the best candidate,
        // which may be null.
        if (IsCanBeEnemy(m_target) && m_hatredList.ContainsKey(m_target))
        {
            float hartModify = m_hatredList[m_target];
            if (m_role.buffAgent.GetBuffType(BuffBaseAgent.Type.ImmuneProvoke) < 1)
            {
                hartModify += m_target.m_hartred.GetProvoke();
            }
            if (hartModify < maxHartModify)
            {
                m_target = tempTarget;
            }
        }
        else
        {
            m_target = tempTarget;
        }

        foreach (BaseRole role in m_needDelList)
        {
            m_hatredList.Remove(role);
        }
    }

    /// <summary>
    /// Counts as a hero when the role has a battle team, is a Role, or has a boss prototype.
    /// </summary>
    public static bool IsHeroRole(BaseRole role)
    {
        if (role.m_battleTeam != null || role is Role || role.prototype.IsBossType()) 
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True within 5 units of the born point.
    /// </summary>
    public static bool IsOnBorn(BaseRole role)
    {
        float d = ObjectHelp.GetRoleDistance(role.transform.position, role.bornPoint);
        if (d < 5)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// MOBA NPC rule, in order: an in-range hero that is fighting another hero; else the lowest-HP
    /// in-range non-hero; else the nearest out-of-range non-hero; else the nearest in-range hero.
    /// Heroes out of attack range are never picked.
    /// </summary>
    private void ChangeNpcTarget()
    {
        BaseRole npcRole = null;
        BaseRole outNpc = null;
        BaseRole hartHeroRole = null;

        BaseRole heroRole = null;
        float minHp = float.MaxValue;
        // maxHp holds the smallest out-of-range distance found so far, not an HP value.
        float maxHp = float.MaxValue;
        float minDis = float.MaxValue;

        m_needDelList.Clear();
        foreach (KeyValuePair<BaseRole, float> role in m_hatredList)
        {
			if (IsCanBeEnemy(role.Key))
            {
                float distance = ObjectHelp.GetRoleAttackDistance(m_role, role.Key);
                if (m_clearHartedOutOfDistance && distance > getFov)//超出视野目标，清仇恨
				{
                    m_needDelList.Add(role.Key);
                } 
				else if (distance > m_role.GetAutoAttackDistance()) // 攻击范围外
				{
                    if (IsHeroRole(role.Key)) 
                    {
                        continue;
                    }
                    if (distance < maxHp)
                    {
                        outNpc = role.Key;
                        maxHp = distance;
                    }
                }
				else // 攻击范围内
				{
                    if (IsHeroRole(role.Key)) 
                    {
                        BaseRole beHartRole = role.Key.m_hartred.GetLastHartRole();
                        if (beHartRole != null && IsHeroRole(beHartRole))
                        {
                            // When several in-range heroes are fighting heroes, the last one
                            // enumerated wins.
                            hartHeroRole = role.Key;//英雄攻击英雄
                        }
                        else if(distance < minDis)
                        {
                            heroRole = role.Key;
                            minDis = distance;
                        }
                    }
                    else if (role.Key.hp < minHp)
                    {
                        npcRole = role.Key;
                        minHp = role.Key.hp;
                    }
                }
            }
            else
            {
                m_needDelList.Add(role.Key);
            }
        }

        if (hartHeroRole != null) 
        {
            m_target = hartHeroRole;
        }
        else if (npcRole != null)
        {
            m_target = npcRole;
        }
        else if (outNpc != null)
        {
            m_target = outNpc;
        }
        else if (heroRole != null)
        {
            m_target = heroRole;
        }
        else 
        {
            m_target = null;
        }

        foreach (BaseRole role in m_needDelList)
        {
            m_hatredList.Remove(role);
        }
    }

    public void SetEnemyTower(SceneAgumentation tower)
    {
        m_curTowerEnemy = tower;
    }

    /// <summary>
    /// MOBA hero rule, in order: a provoking hero within ViewportDis, taking the highest threat;
    /// the lowest-HP other hero in view; the assigned enemy tower in view when it has no hero
    /// around but is attacking NPCs; the lowest-HP other target in view; that same tower beyond
    /// view; then the nearest target beyond view.
    /// </summary>
    private void ChangeHeroTarget()
    {
        BaseRole curTower = null;
        BaseRole outTower = null;
        BaseRole temptower = null;
        BaseRole npcRole = null;
        BaseRole heroRole = null;
        BaseRole remoteRole = null;
        BaseRole provokeRole = null;
        float minHp = float.MaxValue;
        float maxHp = float.MaxValue;
        float hp = float.MaxValue;
        float farest = -1f;
        float towerDistance = float.MaxValue;
        float hartDistance = float.MaxValue;
        m_needDelList.Clear();
        foreach (KeyValuePair<BaseRole, float> role in m_hatredList)
        {
            if (IsCanBeEnemy(role.Key))
            {
                float distance = ObjectHelp.GetRoleAttackDistance(m_role, role.Key);
                if (m_clearHartedOutOfDistance && distance > getFov) 
                {
                    m_needDelList.Add(role.Key);
                }
                else if (distance > ViewportDis)
                {
                    if (role.Key is SceneAgumentation)
                    {
                        SceneAgumentation tt = (SceneAgumentation)role.Key;
                        if (distance < towerDistance && m_curTowerEnemy==tt && tt!=null && tt.afterCreateAndAlive && !tt.HasHeroAround() && tt.HasNpcAttckTarget())
						{
							curTower = role.Key;
							towerDistance = distance;
						}
						else if(distance < hartDistance)
                        {
                            hartDistance = distance;
                            temptower = role.Key;
                        }
                    }
                    else if(distance < hartDistance)
                    {
                        hartDistance = distance;
                        temptower = role.Key;
                    }
                }
                else if (IsHeroRole(role.Key))
                {
                    // Heroes inside the enemy tower's attack range or near their born point are
                    // skipped, but they stay in the list.
                    if (m_curTowerEnemy != null && m_curTowerEnemy.afterCreateAndAlive && m_curTowerEnemy.IsRoleOnAttackDistance(role.Key)) 
                    {
                        continue;
                    }
                    if (IsOnBorn(role.Key))
                    {
                        continue;
                    }
                    float hartModify = role.Value + role.Key.prototype.risk * 10000;
                    if (m_role.buffAgent.GetBuffType(BuffBaseAgent.Type.ImmuneProvoke) < 1)
                    {
                        hartModify += role.Key.m_hartred.GetProvoke();
                    }
                    // Example: a max HP of 2000 sets the bar at 500, so a threat of 600 qualifies,
                    // while a threat of 400 falls to the lowest-HP choice.
                    if (hartModify > m_role.max_hp * MobaMaxDamageHartPercent && hartModify > farest)
                    {
                        provokeRole = role.Key;
                        farest = hartModify;
                    }
                    else if(role.Key.hp < hp)
                    {
                        remoteRole = role.Key;
                        hp = role.Key.hp;
                    }
                }
                else if (role.Key is SceneAgumentation) 
                {
                    SceneAgumentation tt = (SceneAgumentation)role.Key;
                    if (distance < towerDistance && m_curTowerEnemy == tt && tt != null && tt.afterCreateAndAlive && !tt.HasHeroAround() && tt.HasNpcAttckTarget())
                    {
                        outTower = role.Key;
                        towerDistance = distance;
                    }
                    else if (role.Key.hp < minHp)
                    {
                        heroRole = role.Key;
                        minHp = role.Key.hp;
                    }
                }
                else if (role.Key.hp < minHp)
                {
                    heroRole = role.Key;
                    minHp = role.Key.hp;
                }
            }
            else
            {
                m_needDelList.Add(role.Key);
            }
        }
        if (provokeRole != null) 
        {
            m_target = provokeRole;
        }
        else if (remoteRole != null) 
        {
            m_target = remoteRole;
        }
        else if (outTower != null) 
        {
            m_target = outTower;
        }
        else if (heroRole != null) 
        {
            m_target = heroRole;
        }
        else if (curTower != null)
        {
            m_target = curTower;
        }
        else if (temptower != null)
        {
            m_target = temptower;
        }
        else
        {
            m_target = null;
        }
        foreach (BaseRole role in m_needDelList)
        {
            m_hatredList.Remove(role);
        }
    }

    /// <summary>
    /// Adds, at defaultValue, every valid enemy not yet listed whose attack distance is below
    /// vision, and tries the one-time share for each. Vision below 1, including the unset -1, adds
    /// nothing.
    /// </summary>
    private void AddTargetByDistance()
    {
        float viewport = getFov;
        if (viewport < 1f)
        {
            return;
        }
        List<BaseRole> roles = MainThread.instance.roleManager.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            BaseRole role = roles[i];
            if (m_hatredList.ContainsKey(role) || !IsCanBeEnemy(role))
            {
                continue;
            }
            if (viewport <= 0f)
            {
                m_hatredList.Add(role, Data.defaultValue);
                if (CanShareHart())
                {
                    TryShareHart(role, Data.defaultValue);
                }
            }
            else
            {
                float distance = ObjectHelp.GetRoleAttackDistance(m_role, role);
                if (distance < viewport)
                {
                    m_hatredList.Add(role, Data.defaultValue);
                    
                    //***NPC共存尝试共享仇恨值
                    if (CanShareHart())
                    {
                        TryShareHart(role, Data.defaultValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A valid enemy is not null and not this role, is active, alive and able to receive events,
    /// has a prototype as this role does, and passes IsEnemy. Monster or elite roles on the Enemy
    /// team also skip extra-role props.
    /// </summary>
    private bool IsCanBeEnemy(BaseRole br)
    {
        if (br == null || br == m_role || br.transform == null || !(br.transform.gameObject.activeSelf) || !br.afterCreateAndAlive || !br.baseController.CtrlCanBeEvent())
        {
            return false;
        }
        if (m_role.prototype == null || br.prototype == null)
        {
            return false;
        }
        if (m_role.prototype.category == RoleManager.RoleCategory.MONSTER
            || m_role.prototype.category == RoleManager.RoleCategory.ELITE)
        {
            if (m_role.m_team == IObject.Team.Enemy && br.prototype.category == RoleManager.RoleCategory.EXTRA_ROLE && br.IsProp())
            {
                return false;
            }
        }
        return m_role.IsEnemy(br);
    }

    /// <summary>
    /// Delayed damage is stored for callers: Set replaces the value and Add accumulates it.
    /// </summary>
    public void SetDelayDamage(float val)
    {
        m_delayDamage = val;
    }

    public void AddDelayDamage(float add)
    {
        m_delayDamage += add;
    }

    public float GetDelayDamage()
    {
        return m_delayDamage;
    }
}
