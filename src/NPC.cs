/*
 * A pooled non-player unit created from a prototype, with per-instance switches for moving,
 * rotating and attacking. Create calls NpcNeedDestroy.Check(10), takes an Npc from the pool,
 * resets it and creates its object at the origin. In moba levels it also applies a level-based
 * attribute fix. AfterCreateGO forces the birth controller. OnUpdate waits until the unit has left
 * BornController, then applies room patrol and moba AI once each. After that it steers an idle
 * unit toward a living master and otherwise runs attack AI while attacking is allowed.
 */
using UnityEngine;

public class Npc : BaseRole
{
    public Npc()
    {
    }

    /// <summary>
    /// Pooled instances keep the values from their last use, so every flag goes back to its default
    /// here.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        this.m_isCanMove = true;
        this.m_isCanRotate = true;
        this.m_isCanAttack = true;
        this.m_hasSetPatrol = false;
        this.m_hasSetNpcMoba = false;
    }

    public override void Free()
    {
        base.Free();
        BaseRolePool.Free<Npc>(this);
    }

    public override void PoolNeedDestroy()
    {
        // Hands the instance to NpcNeedDestroy instead of destroying it directly.
        NpcNeedDestroy<Npc>.Delete(this);
    }

    public static Npc Create(RolePrototype prototype, Room room, IObject.Team team = IObject.Team.Enemy)
    {
        NpcNeedDestroy<Npc>.Check(10);
        Npc role = BaseRolePool.Create<Npc>();
        role.Reset();
        role.InitNew();
        role.CreateObject(prototype, Vector3.zero, Quaternion.identity, team, false);
        role.m_footprintState = 1;

        if (LevelLogicManage.instance.IsMobaLevel())
        {
            // lvl is 1 unless the moba logic exists, in which case it takes the camp level.
            int lvl = 1;
            if (LevelLogicMoba.instance != null)
            {
                LevelLogicMoba instance = LevelLogicMoba.instance;
                // The camp level is chosen by passing true for the Enemy team and false for any
                // other team.
                lvl = instance.GetCampLevel((team == IObject.Team.Enemy));
            }

            AttributeTextToValue.ExAttributesFixData fixdata = MobaRuleConfig.GetOtherLevelAttributesFix(lvl);
            // A missing fix for that level leaves the attributes unchanged.
            if (fixdata != null)
            {
                role.m_attriAgent.SetMobaLevelAttributeFix(fixdata);
            }
        }
        return role;
    }

    public void SetCanMove(bool isCanMove)
    {
        m_isCanMove = isCanMove;

        // Switching movement changes the default controller. When movement is turned off, a unit
        // already past birth is forced into "静止" at once and loops its idle animation. A unit
        // still in BornController is left to finish its birth.
        if (m_isCanMove)
        {
            baseController.controller.SetBornAndDefaultCtrl("仇恨寻路", "出生");
        }
        else
        {
            baseController.controller.SetBornAndDefaultCtrl("静止", "出生");
            Controller ctrl = baseController.controller.GetCurController();
            if (ctrl != null && !(ctrl is BornController))
            {
                baseController.controller.ForceChangeController("静止", null);
                baseController.AniPlayDaijiLoop(false);
            }
        }
    }

    public bool IsCanMove()
    {
        return m_isCanMove;
    }

    public void SetCanAttack(bool isCanAttack)
    {
        // Stores the flag and swaps the default controller. OnUpdate reads m_isCanAttack to decide
        // whether attack AI runs.
        m_isCanAttack = isCanAttack;
        if (m_isCanAttack)
        {
            baseController.controller.SetBornAndDefaultCtrl("静止", "出生");
            baseController.AniPlayDaijiLoop(false);
        }
        else
        {
            baseController.controller.SetBornAndDefaultCtrl("仇恨寻路", "出生");
        }
    }

    public bool IsCanAttack()
    {
        return m_isCanAttack;
    }

    public override bool IsCanRotate()
    {
        return m_isCanRotate;
    }

    public void SetCanRotate(bool isCanRotate)
    {
        m_isCanRotate = isCanRotate;
    }

    protected override void AfterCreateGO()
    {
        // Forcing the birth controller makes every new or reused NPC start from birth, which
        // OnUpdate waits out before applying patrol or moba AI.
        baseController.controller.ForceChangeController("出生", null);
    }

    public override void OnUpdate()
    {
        if (baseController == null)
        {
            return;
        }

        MonsterParam gbp = GetRoomParamData();
        if (gbp != null)
        {
            // Patrol is applied once. A room param without path data marks it done at once. With
            // path data, the code waits until the current controller exists and is not
            // BornController, then sets the patrol and returns, skipping the rest of this frame.
            if (!m_hasSetPatrol)
            {
                MonsterParam.PathInfo ptinfo = gbp.pathData;
                if (ptinfo == null)
                {
                    m_hasSetPatrol = true;
                }
                else
                {
                    Controller ctrl = baseController.controller.GetCurController();
                    if (ctrl != null && !(ctrl is BornController))
                    {
                        ptinfo.SetPatrol(this);
                        m_hasSetPatrol = true;
                        return;
                    }
                }

            }
            // Npc moba AI takes priority over hero moba AI. If the room param has neither, the
            // step is marked done. Either AI waits out birth the same way patrol does.
            if (!m_hasSetNpcMoba)
            {
                if (gbp.m_hasNpcMoba)
                {
                    Controller ctrl = baseController.controller.GetCurController();
                    if (ctrl != null && !(ctrl is BornController))
                    {
                        gbp.SetNpcMobaAI(this);
                        this.m_hasSetNpcMoba = true;
                        return;
                    }
                }
                else if (gbp.m_hasHeroMoba)
                {
                    Controller ctrl = baseController.controller.GetCurController();
                    if (ctrl != null && !(ctrl is BornController))
                    {
                        gbp.SetHeroMobaAI(this);
                        this.m_hasSetNpcMoba = true;
                        return;
                    }
                }
                else
                {
                    this.m_hasSetNpcMoba = true;
                }
            }
        }

        var hatredTarget = m_hartred.GetTarget();
        // Following is tried only when the unit has no hatred target, the master exists and is
        // alive, the interval check passes, and movement is allowed.
        if (hatredTarget == null && m_master != null && !m_master.isdeath && m_checkInterval.Check() && IsCanMove())
        {
            Controller ctrl = baseController.controller.GetCurController();
            // Skips re-forcing when the current controller is already a FriendController.
            if (ctrl != null && !(ctrl is FriendController))
            {
                // Passes the master, the follow distance and the keep distance, in that order.
                baseController.controller.ForceChangeController("跟随主人" , new object[] { m_master , m_followMasterDistance , m_keepMasterDistance });
                return;
            }
        }

        if (IsCanAttack())
        {
            skillAgent.AttackAI();
        }
    }

    public override bool IsCanHasHpBar()
    {
        return true;
    }

    private bool m_hasSetPatrol;
    private bool m_hasSetNpcMoba;
    private bool m_isCanMove = true;
    private bool m_isCanRotate = true;
    private bool m_isCanAttack = true;
    /// <summary>
    /// Limits the follow check to once per 0.2 interval and is kept across frames.
    /// </summary>
    CheckInterval m_checkInterval = new CheckInterval( 0.2f );
}
