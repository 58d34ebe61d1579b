/*
 * A pooled character role bound to a RoleData, used both for the locally controlled role and for
 * others. Create calls NpcNeedDestroy.Check(5), takes a pooled Role, resets it and initializes it
 * from the role data. AfterCreateGO adds the title, an optional HP bar, the humen_prj effect for
 * the local summoner and an optional default controller. SwitchMe flips whether this role is the
 * controlled one and updates controller, logic, buff and effect state to match. The humen_prj
 * effect loads asynchronously and is held in m_humen_prj until DestroyHumenPrj.
 */
using UnityEngine;

public class Role : BaseRole
{
    public Role()
    {
    }

    public override void Free()
    {
        base.Free();
        BaseRolePool.Free<Role>(this);
        // Clears the RoleData's back-reference, so it no longer points at an instance now back in
        // the pool.
        if (m_roledata != null)
        {
            m_roledata.role = null;
        }
    }

    public override void Reset()
    {
        base.Reset();

        // Restores the defaults: title on, no HP bar and no default controller. It also drops the
        // effect reference.
        m_createTitleName = true;
        m_createBloodBar = false;
        m_defaultController = null;

        m_humen_prj = null;
    }

    public override void PoolNeedDestroy()
    {
        // The instance goes to NpcNeedDestroy only when mainCityUseRolePool is 1. Any other value
        // does nothing here.
        if (ConfigBattleLocal.instance.mainCityUseRolePool == 1)
        {
            NpcNeedDestroy<Role>.Delete(this);
        }
    }

    public static Role Create(long dbid, RoleData roledata, Vector3 bornPos, Quaternion rot, IObject.Team team, bool isMe, bool addToRoleManage = true)
    {
        NpcNeedDestroy<Role>.Check(5);
        Role role = BaseRolePool.Create<Role>();
        role.Reset();
        role.InitNew();
        role.Init(dbid, roledata, bornPos, rot, team, isMe, addToRoleManage);

        return role;
    }    

    private void Init(long dbid, RoleData roledata, Vector3 bornPos, Quaternion rot, IObject.Team team, bool isMe, bool addToRoleManage)
    {
        // The controlled role's data gets a fresh attribute agent, refreshed before the object is
        // created from it.
        if (isMe && roledata != null)
        {
            roledata.m_attriAgent = new RoleAttributeAgent(roledata);
            roledata.m_attriAgent.ImplRefreshRoleAttribute();
        }

        this.dbid = dbid;
        this.name = roledata.summonerData.name;

        m_roledata = roledata;

        // addToRoleManage decides whether this role can trigger events.
        SetCanBeTriggerEvent(addToRoleManage);
        CreateObject(roledata.m_rolePrototype, bornPos, rot, team, isMe);
    }

    protected override void AfterCreateGO()
    {
        if (m_createTitleName)
        {
            CreateTitleName(name);
        }

        if (m_createBloodBar)
        {
            CreateAndSetHpBar(false);
        }

        // The effect is created only for the controlled role whose summoner is the game's own
        // summoner.
        if(m_isMe && m_roledata.summonerData == GameData.instance.summoner)
        {
            CreateHumenPrj();
        }

        // Only roles that are not controlled are snapped to the ground. The controlled role keeps
        // the given position.
        if (!m_isMe)
        {
            SetGroundPosition(transform.position);
        }

        if (!string.IsNullOrEmpty(m_defaultController))
        {
            baseController.controller.SetBornAndDefaultCtrl(m_defaultController, "出生");
        }
    }
    /// <summary>
    /// Callback for the asynchronous load started by CreateHumenPrj. If an effect is already
    /// attached, for example because two loads overlapped, the extra object goes back to the pool.
    /// </summary>
    private void LoadHumenPrjEnd(GameObject obj, object p)
    {
        if (m_humen_prj != null)
        {
            ObjectPool.Destroy(obj);
            return;
        }

        GameObject go = obj;
        ParticleScaler ps = go.GetComponent<ParticleScaler>();
        // Scales by m_beHitDistance only when the prefab has a ParticleScaler. Either way, the
        // effect is parented to the role at its local origin.
        if (ps != null)
        {
            go.transform.localScale = Vector3.one * m_beHitDistance;
        }
        go.transform.parent = this.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;

        m_humen_prj = go;
    }

    public override void OnUpdate()
    {
        skillAgent.AttackAI();

        m_extraLogicAi.Update();
    }

    public bool StopMove()
    {
        if (skillAgent.GetCurSkill() == null)
        {
            baseController.controller.Reset();

            return true;
        }
        return false;
    }

    public void SwitchMe(bool isme, string stname)
    {
        m_isMe = isme;

        // Records the current state name first. If ChangeDefaultCtrl leaves that same state
        // running, the new state is forced.
        string curName = baseController.controller.GetCurStateName();
        baseController.controller.ChangeDefaultCtrl(stname);
        if (baseController.controller.GetCurStateName() == curName)     //修复主循环状态没切掉
        {
            baseController.controller.ForceChangeController(stname, null);
        }

        InitLogic();
        skillAgent.InitLogic();

        // Buff "100_1" is added only when neither it nor "3013" is already present.
        if(!buffAgent.HasContainBuffId("100_1") && 
            !buffAgent.HasContainBuffId("3013"))
        {
            BuffPrototype bp = MainThread.instance.buffManager.GetBuffPrototype("100_1"); 
            buffAgent.AddBuffBattle(MainThread.instance.buffManager.Create(bp, null));
        }

        if (m_isMe)
        {
            CreateHumenPrj();
        }
        else
        {
            DestroyHumenPrj();

            string cstname = baseController.controller.GetCurStateName();
            // A role that is no longer controlled has its controller reset only when it is in one
            // of these three named states.
            if ("主角待机" == cstname || "移动" == cstname || "仇恨寻路" == cstname)
            {
                baseController.controller.Reset();
            }
        }
    }

    public void CreateHumenPrj()
    {
        // Starts a load only when no effect is attached. The object arrives later in
        // LoadHumenPrjEnd.
        if (m_humen_prj == null)
        {
            ObjectPool.LoadPrefab("fx_humen_prj_root", LoadHumenPrjEnd, null, true);
        }
    }
    public void DestroyHumenPrj()
    {
        if(m_humen_prj != null)
        {
           ObjectPool.Destroy(m_humen_prj);
        }

        m_humen_prj = null;
    }

    public bool m_createBloodBar;
    public string m_defaultController;

    private GameObject m_humen_prj;
    public bool m_createTitleName = true;
}
