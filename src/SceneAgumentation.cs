/*
 * A stationary role that attacks on a timer. Each OnUpdate runs only while it is alive, in battle
 * and not paused. It first drops its target if that target died, stopped being an enemy, or left
 * firstAttackDistance. When the common cooldown has passed, it picks a target with
 * FindAttackTarget and casts its first attack on it. A line effect is drawn from the
 * "fx_transfomD" child to the target only when that target is the local player, and in moba levels
 * a yellow circle is loaded around the role. Prefabs arrive through ObjectPool callbacks, so the
 * line and circle stay null until they load.
 */
using UnityEngine;

public class SceneAgumentation : BaseRole
{
    private Room m_room;

    /// <summary>
    /// Interval between attacks, taken from the first entry of the prototype's m_commonCD.
    /// </summary>
    private float m_skillComCDTime;
    private float m_lastAttackTime;

    private BaseRole m_attackTarget;
    private bool m_targetWithHart;

    private GameObject m_attackLineObject;
    private Transform m_attackPointObject;
    private LineRenderer m_lineRender;


    TowerDetectCircle m_yellowDetect;
    TowerDetectCircle m_redDetect;

    GameObject m_yellowCircleObj;
    GameObject m_redCircleObj;

    /// <summary>
    /// Set by FindAttackTarget when a friendly Role is within firstAttackDistance. It is refreshed
    /// only on attack ticks.
    /// </summary>
    bool hasHeroAround;

    public SceneAgumentation(RolePrototype prototype, Room room, IObject.Team team)
    {
        this.m_room = room;
        this.m_targetWithHart = false;
        this.m_lastAttackTime = 0;
        this.m_skillComCDTime = prototype.m_commonCD[0];
		//在翻镖车时 关卡还没有创建防御塔 所以需要设定一个CD时间
        if(m_skillComCDTime <= 0.01f)
        {
            m_skillComCDTime = 1.5f;
        }
        CreateObject(prototype, Vector3.zero, Quaternion.identity, team);
    }

    public BaseRole GetAttackTarget()
    {
        return m_attackTarget;
    }

    public bool HasNpcAttckTarget()
    {
        if(m_attackTarget == null || m_attackTarget.afterCreateAndAlive == false)
            return false;
        return true;
    }

    public float AttackDistance()
    {
        return this.skillAgent.firstAttackDistance;
    }

    public float WarningAttackDistance()
    {
        // 10% wider than the attack range; with a range of 10, a role counts as in range below 11.
        return this.skillAgent.firstAttackDistance*1.1f;
    }

    public bool HasHeroAround()
    {
        return hasHeroAround;
    }

    public bool IsRoleOnAttackDistance(BaseRole role)
    {
        // Uses the warning distance, so a role just outside the attack range already counts as in
        // range.
        float distance = ObjectHelp.GetRoleDistance(role.transform.position, this.transform.position);
        if (distance < WarningAttackDistance())
        {
            return true;
        }

        return false;
    }


    // ---- IObject

    protected override void AfterCreateGO()
    {
		this.baseController.controller.SetBornAndDefaultCtrl("静止", "静止");
        this.baseController.AniPlayDaijiLoop(false);
        this.baseController.gameObject.AddComponent<FootprintComponent4>();
        // The line prefab is requested once; its callback fills m_attackLineObject later.
        if (m_attackLineObject == null)
        {
            CreateAttackLine();
        }

        if (LevelLogicManage.instance.IsMobaLevel())
        {
            CreateAttackCircle();
        }
    }

    public override void OnUpdate()
    {
        // A dead role only hides its line and keeps its target field.
        if (this.afterCreateAndAlive == false)
        {
            ResetAttackObjects();
            return;
        }

        if (!LevelLogicManage.instance.IsBattleState())
        {
            return;
        }

        if (MainTime.instance.IsGamePause())
        {
            return;
        }

        //============ 选中目标 删选目标
        if (m_attackTarget != null && m_attackTarget.transform != null)
        {
            float currentDis = ObjectHelp.GetRoleDistance(this.transform.position, m_attackTarget.transform.position);
            // The target is dropped when it is dead, no longer an enemy, or beyond
            // firstAttackDistance itself, not the wider warning range.
            if (m_attackTarget.afterCreateAndAlive == false || IsEnemy(m_attackTarget) == false || currentDis > skillAgent.firstAttackDistance)
            {
                m_attackTarget = null;
            }
        }

        //============
        if (MainTime.instance.timePass > m_lastAttackTime + m_skillComCDTime)
        {
            m_lastAttackTime = MainTime.instance.timePass;
            Skill skill = skillAgent.attackImpl.GetFirstAttack();

            if (skill == null)
            {
                return;
            }

            // Targets are searched only on attack ticks. Between ticks the current target stays
            // unless the check above dropped it.
            FindAttackTarget();

            if (m_attackTarget != null)
            {
                skillAgent.EffectSkill(skill, m_attackTarget);
            }
        }

        //===========
        UpdateAttackLine();
    }

    private void ResetAttackObjects()
    {
        if (m_attackLineObject != null)
        {
            m_attackLineObject.SetActive(false);
        }
    }

    private void CreateAttackLine()
    {
        // The line starts at this child; if the child is missing, UpdateAttackLine never shows the
        // line.
        this.m_attackPointObject = this.transform.FindChild("fx_transfomD");
        ObjectPool.LoadPrefab("fx_fangyuta_xian", LoadAttackLineEnd);
    }

    private void LoadAttackLineEnd(GameObject go, object para)
    {
        if (go == null)
        {
            m_attackLineObject = null;
            m_lineRender = null;
            return;
        }
        m_attackLineObject = go;
        m_lineRender = go.GetComponent<LineRenderer>();
        // Starts hidden; UpdateAttackLine shows it when there is a target to point at.
        m_attackLineObject.SetActive(false);
    }

    private void CreateAttackCircle()
    {
        if (m_yellowCircleObj == null)
        {
            ObjectPool.LoadPrefab("BossSkillTip360_yellow", delegate(GameObject go, object para)
            {
                if (go == null)
                {
                    return;
                }
                // The circle is parented to the controller and scaled to 1.1 times the attack
                // distance, matching WarningAttackDistance. Its capsule collider radius is then
                // enlarged by a further 25%.
                go.transform.parent = baseController.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localEulerAngles = Vector3.zero;
                go.transform.localScale = Vector3.one * AttackDistance() * 1.1F;

                CapsuleCollider col = go.GetComponent<CapsuleCollider>();
                col.radius *= 1.25f;

                // The first child is the visible ring. It is kept hidden here and handed to
                // TowerDetectCircle together with the character.
                m_yellowCircleObj = go.transform.GetChild(0).gameObject;
                m_yellowCircleObj.SetActive(false);

                m_yellowDetect = go.GetComponent<TowerDetectCircle>();
                m_yellowDetect.SetInfo(baseController.character, m_yellowCircleObj, null);
            });

        }
    }

    private void UpdateAttackLine()
    {
        // The line shows only for a living target that is the local player; any other target hides
        // it.
        if (m_attackTarget == null || !m_attackTarget.afterCreateAndAlive || m_attackTarget.m_isMe == false)
        {
            ResetAttackObjects();
            return;
        }

        if (m_attackTarget.title != null && m_attackPointObject != null && m_attackLineObject != null)
        {
            m_attackLineObject.SetActive(true);

			// Aims at half the target's height above its position.
			Vector3 targetPos = m_attackTarget.transform.position + Vector3.up*m_attackTarget.getHeight*0.5f;

            Vector3 dir = targetPos - m_attackPointObject.position;
            dir.Normalize();
			float dis = Vector3.Distance(targetPos, m_attackPointObject.position);

            m_attackLineObject.transform.position = m_attackPointObject.position;
            m_attackLineObject.transform.rotation = Quaternion.LookRotation(dir);
            m_attackLineObject.transform.localScale = Vector3.one;
            // The line object is rotated toward the target, so point 1 only needs the distance
            // along local forward.
            m_lineRender.SetPosition(1, Vector3.forward * dis);
        }
    }

    private void FindAttackTarget()
    {
        System.Collections.Generic.List<BaseRole> roles = MainThread.instance.roleManager.GetRoles();

        BaseRole enemyReturn = null;
        BaseRole bossReturn = null;
        BaseRole heroReturn = null;

        float enemyMinDistance = float.MaxValue;
        float bossMinDistance = float.MaxValue;
        float heroMinDistance = float.MaxValue;

        float currentDis = 0;

        // Cleared on every search, so it reflects only this scan.
        hasHeroAround = false;

        for (int i = 0; i < roles.Count; ++i)
        {
            BaseRole role = roles[i];

            if (role == this)
            {
                continue;
            }

            if (role.IsProp())
            {
                continue;
            }

            if (role.transform == null || role.afterCreateAndAlive == false)
            {
                continue;
            }

            // Friendly Roles are never targeted; those within range only set hasHeroAround.
            if (this.IsEnemy(role) == false)
            {
                if (role is Role)
                {
                    currentDis = ObjectHelp.GetRoleDistance(this.transform.position, role.transform.position);
                    if(currentDis < skillAgent.firstAttackDistance)
                        hasHeroAround = true;
                }
                continue;
            }

            currentDis = ObjectHelp.GetRoleDistance(this.transform.position, role.transform.position);

            if (currentDis >= skillAgent.firstAttackDistance)
            {
                continue;
            }

            // Enemy Roles are split in two. One whose last hatred target is a living Role goes to
            // bossReturn, tracked by heroMinDistance. Others go to heroReturn, tracked by
            // bossMinDistance. A qualifying Role that is not nearer than the current bossReturn
            // falls through to the heroReturn test.
            if (role is Role)
            {
                BaseRole lastTarget = role.m_hartred.GetLastHartRole();
                if (lastTarget != null && lastTarget.afterCreateAndAlive == true && lastTarget is Role && currentDis < heroMinDistance)
                {
                    bossReturn = role;
                    heroMinDistance = currentDis;
                }
                else if (currentDis < bossMinDistance)
                {
                    heroReturn = role;
                    bossMinDistance = currentDis;
                }
                continue;
            }

            // Any other enemy in range competes for enemyReturn, and the nearest one wins.
            if (currentDis < enemyMinDistance)
            {
                enemyReturn = role;
                enemyMinDistance = currentDis;
            }
        }

        // Without a living target, the order is bossReturn, then enemyReturn, then heroReturn.
        // Example: a monster at 3 and a Role at 5 whose last hatred target is a Role give the
        // Role.
        if(m_attackTarget == null || !m_attackTarget.afterCreateAndAlive)
        {
            if (bossReturn != null)
                m_attackTarget = bossReturn;
            else if (enemyReturn != null)
                m_attackTarget = enemyReturn;
            else if (heroReturn != null)
                m_attackTarget = heroReturn;
            else
                m_attackTarget = null;
        }
        else if (bossReturn != null && m_attackTarget != bossReturn && !(m_attackTarget is Role))
        {
            m_attackTarget = bossReturn;
        }
    }

    public override void Reset()
    {
        base.Reset();
        // Only the line is hidden here; the target field is left as it is.
        ResetAttackObjects();
    }

    public override void DestoryObject()
    {
        base.DestoryObject();

        // The pool-loaded objects are destroyed and their fields cleared.
        if (m_attackLineObject != null)
        {
            AssetsUnLoadLite.Destroy(m_attackLineObject);
            m_attackLineObject = null;
        }
        if (m_yellowCircleObj != null)
        {
            AssetsUnLoadLite.Destroy(m_yellowCircleObj);
            m_yellowCircleObj = null;
        }
        if (m_redCircleObj != null)
        {
            AssetsUnLoadLite.Destroy(m_redCircleObj);
            m_redCircleObj = null;
        }
    }

    public override bool IsCanRotate()
    {
        return false;
    }

    public override bool IsCanHasHpBar()
    {
        return true;
    }
}
