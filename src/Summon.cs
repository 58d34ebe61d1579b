/*
 * Creates a summoned role from a CreateSummonCxt. It spawns at the born position plus an optional
 * offset around the master's facing, joins the master's team, and takes the master's rotation
 * unless the context gives one. OnUpdate first runs a one-off phase: for a born type it only
 * records it on the first frame, and it casts firstSkill once the "出生" state is over. After that
 * it casts a borrowed UI skill at most once before falling back to AttackAI. When the master is
 * the local player and the skill panel is active, AfterCreateGO swaps that skill into a panel
 * slot. SwitchBack restores the slot on death, on destroy, or when the skill is used.
 */
using UnityEngine;
using CE;

public class CreateSummonCxt
{
    public BaseRole master;
    public RolePrototype prototype;
    public ComAttribute attri;
    public float lifeTime;
    public bool playDeadAni;

    public Vector3 bornPos;
    public Quaternion dir = Quaternion.identity;
    public float offsetBornDis;
    public float offsetBornAngle;


    public int percent = -1;
    /// <summary>
    /// Sentinel meaning no skill point; OnUpdate then aims the first skill at bornPos.
    /// </summary>
    public Vector3 skillPos = Vector3.up * 10000;
    /// <summary>
    /// Empty or "0" means no first skill.
    /// </summary>
    public string firstSkill = "";
    /// <summary>
    /// -1 means no born type. Any other value becomes the monster born index, and the first
    /// OnUpdate does nothing but record it.
    /// </summary>
    public int bornType = -1;
    public int firstSkillStage = 1;

    // 借用的ui技能
    public string uiSkillId;
    /// <summary>
    /// Panel slot index. For values of 3 or more no previous skill is saved, so SwitchBack puts
    /// null into that slot.
    /// </summary>
    public int uiId = -1;
}

public class Summon : BaseRole
{
    protected CreateSummonCxt m_cxt;
    /// <summary>
    /// Subscription to use_skill events, kept so SwitchBack can disconnect it.
    /// </summary>
    private Connection<int> m_con;

    private Skill m_uiSkill;
    /// <summary>
    /// Skill that held the panel slot before Switch; SwitchBack puts it back.
    /// </summary>
    private Skill m_oldSkill;

    /// <summary>
    /// Construction time, used for the half-lifetime and 0.1 s delays on the UI skill.
    /// </summary>
    private float m_beginTime;
    private bool m_useUISkill;

    /// <summary>
    /// 召唤物的技能等级，默认使用策划填的技能等级。继承类需要通过设置该变量来修改技能等级。每次修改后需要通知技能管理skillManager重新创建技能对象。
    /// </summary>
    public int skillLevel = 1;

    public Summon(CreateSummonCxt cxt, string curFashion = null)
    {
        skillLevel = 1;
        m_isFirstUpdate = true;
        m_cxt = cxt;
        m_master = m_cxt.master;
        SetSurvivalTime(m_cxt.lifeTime, m_cxt.playDeadAni);
        m_beginTime = MainTime.instance.timePass;

        // A fresh MonsterData carries this summon's born index.
        m_roomData = new Room.MonsterData();
        m_roomData.m_paramData = new MonsterParam();
        m_roomData.m_paramData.SetBornIndex(m_cxt.bornType);

        if (string.IsNullOrEmpty(curFashion))
        {
            // Without an explicit fashion, the master's current fashion is copied only when the
            // summon's prototype is the master's initial prototype.
            SetCurFashion(m_master, cxt.prototype.id);
        }
        else
        {
            m_curFashion = curFashion;
        }

        Vector3 bornPos = m_cxt.bornPos;
        if (m_cxt.offsetBornDis != 0)
        {
            // Example: angle 90 and distance 2 move the spawn 2 units along the master's forward,
            // turned 90 degrees about the vertical axis.
            bornPos += Quaternion.Euler(0, m_cxt.offsetBornAngle, 0) * m_cxt.master.transform.forward * m_cxt.offsetBornDis;
        }
        // Quaternion.identity counts as unset, so the master's rotation is used instead.
        CreateObject(m_cxt.prototype, bornPos, m_cxt.dir == Quaternion.identity ? m_master.transform.rotation : m_cxt.dir, m_cxt.master.m_team);
    }

    protected void SetCurFashion(BaseRole master, string curroleid)
    {
        if (master != null && master.m_roledata != null && curroleid == master.m_initPrototypeId)
        {
            m_curFashion = m_master.m_roledata.GetCurFashion();
        }
    }

    public bool HaveBornType()
    {
        return m_cxt.bornType != -1;
    }

    // ------IObject
    private bool m_isFirstUpdate;
    private bool isUseBorn;
    private bool isUseFirstSkill;
    public override void OnUpdate()
    {
        bool isBorn = baseController.controller.GetCurStateName() == "出生";
        // Only sets the flag and does nothing else on that frame.
        if (!isUseBorn && m_cxt.bornType != -1)
        {
            isUseBorn = true;
        }
        else if (!isBorn && !isUseFirstSkill && !string.IsNullOrEmpty(m_cxt.firstSkill) && m_cxt.firstSkill != "0")
        {
            isUseFirstSkill = true;
            // Turns the summon toward its born position when no direction was given and the flat
            // offset is not zero; height difference is ignored.
            Vector3 dir = m_cxt.bornPos - baseController.transform.position;
            dir.y = 0;
            if (m_cxt.dir == Quaternion.identity && dir != Vector3.zero)
            {
                baseController.transform.forward = dir;
            }
            SkillBaseAgent skillBaseAgent = baseController.character.skillAgent;
            skillBaseAgent.ForceSkillBySkillPoint(m_cxt.firstSkill,
                                                  (m_cxt.skillPos == Vector3.up * 10000 ? m_cxt.bornPos : m_cxt.skillPos),
                                                  null, m_cxt.firstSkillStage);
        }
        else
        {
            if (isBorn)
            {
                // Nothing runs during the "出生" state.
                return;
            }
            // Auto-play path for the local player's summon. It fires only after half the lifetime,
            // with the panel visible, in Play state and with no skill playing, and it plays
            // through UISkillManage by slot id. Example: lifetime 20 gives the first chance after
            // 10 s.
            if (!m_useUISkill && AutoPlayManage.instance.IsAutoPlay() && !string.IsNullOrEmpty(m_cxt.uiSkillId) && m_cxt.uiSkillId != "0" && m_master != null && m_master.m_isMe && (MainTime.instance.timePass - m_beginTime) > (m_cxt.lifeTime / 2) && UISkillManage.JiNengPanel != null && UISkillManage.JiNengPanel.gameObject.activeInHierarchy && m_state == IObject.State.Play)
            {
                if (this.skillAgent.GetCurSkill() == null || !this.skillAgent.GetCurSkill().IsPlaying)
                {
                    if (UISkillManage.IsUISkill(m_uiSkill))
                    {
                        UISkillManage.PlaySkill(m_uiSkill.m_roleSkillId);
                        m_useUISkill = true;
                        return;
                    }
                }
            }

            // When the summon does not belong to the local player or the panel is hidden, the
            // skill is cast directly after 0.1 s. It may cut into a normal attack.
            if (!m_useUISkill && !string.IsNullOrEmpty(m_cxt.uiSkillId) && m_cxt.uiSkillId != "0" && m_master != null && (!m_master.m_isMe || UISkillManage.JiNengPanel == null || !UISkillManage.JiNengPanel.gameObject.activeInHierarchy))
            {
                if ((MainTime.instance.timePass - m_beginTime) > 0.1f && m_state == IObject.State.Play)
                {
                    // Unlike the auto-play path, a playing skill of NORMAL type does not block
                    // this cast, and the cast aims at the current hatred target.
                    if (this.skillAgent.GetCurSkill() == null || !this.skillAgent.GetCurSkill().IsPlaying || (int)this.skillAgent.GetCurSkill().skillPrototype.jinengType == (int)SkillPrototype.SkillType.NORMAL)
                    {
                        this.skillAgent.ForceSkill(m_cxt.uiSkillId, m_hartred.GetTarget());
                        m_useUISkill = true;
                        return;
                    }
            	}
            }

            // Reached whenever no borrowed skill fires this frame, including every frame after it
            // has been used.
            skillAgent.AttackAI();
        }
    }

    protected override void AfterCreateGO()
    {
        // Snaps to the ground before attributes and skill levels are applied.
        SetGroundPosition(this.transform.position);
        if (m_cxt.attri != null)
        {
            // Context attributes, when given, replace the final attributes.
            this.m_attriAgent.SetFinalAttribute(m_cxt.attri);
        }

        SetSkillLevel();

        // The slot swap happens only for the local player's summon with an active panel; otherwise
        // the direct path in OnUpdate casts the skill.
        if (!string.IsNullOrEmpty(m_cxt.uiSkillId) && m_cxt.uiSkillId != "0" && m_master.m_isMe && UISkillManage.JiNengPanel != null && UISkillManage.JiNengPanel.gameObject.activeInHierarchy)
        {
            Switch();
        }
    }
    /// <summary>
    /// 比较粗暴修改召唤物技能等级的方法。继承类会自动调用该方法。
    /// </summary>
    protected void SetSkillLevel()
    {
        foreach (var item in skillAgent.skillImpl.skills)
        {
            item.SetSkillLevel(skillLevel);
        }
        foreach (var item in skillAgent.attackImpl.m_attacks)
        {
            item.SetSkillLevel(skillLevel);
        }
    }

    private bool Switch()
    {
        m_oldSkill = m_cxt.uiId >= 3 ? null : UISkillManage.MainBattleGetSkill(m_cxt.uiId);
        // The borrowed skill is created at level 1 whatever skillLevel is, then marked as an
        // active skill with the slot id.
        m_uiSkill = MainThread.instance.skillManager.CreateSkill(this, m_cxt.uiSkillId, 1);
        if (m_uiSkill != null)
        {
            m_uiSkill.m_skillType = Skill.SkillType.ActiveSkill;
            m_uiSkill.m_roleSkillId = m_cxt.uiId;
        }
        else
        {
            Debuger.LogError(string.Format("创建技能失败{0}", m_cxt.uiSkillId));
            return false;
        }

        UISkillManage.SetSkill(m_cxt.uiId, m_uiSkill);
        // From here the slot is restored when a use_skill event carries exactly this skill or when
        // the summon dies.
        m_con = SceneEventSet.SubscribeEvent(eSceneEventType.use_skill, OnUseSkill);
        m_message.AddMessageCall(RoleMessageDefine.Type.Dead, delegate(object para)
        {
            SwitchBack();
        });
        return true;
    }

    private void SwitchBack()
    {
        // The slot is restored only if it still holds this summon's skill. Because both fields are
        // cleared, later calls do nothing.
        if (m_uiSkill != null && m_uiSkill == UISkillManage.MainBattleGetSkill(m_cxt.uiId))
        {
            UISkillManage.SetSkill(m_cxt.uiId, m_oldSkill);
            m_uiSkill = null;
        }
        if(m_con != null)
        {
            m_con.disconnect();
            m_con = null;
        }
    }

    public override void DestoryObject()
    {
        // Restores the panel slot before the base teardown.
        SwitchBack();
        base.DestoryObject();
    }

    private bool OnUseSkill(EventArgs eventArgs)
    {
        Skill skill = eventArgs.m_obj as Skill;
        if (skill == m_uiSkill)
        {
            SwitchBack();
        }
        // Returns true for every event, whether or not it matched.
        return true;
    }
}
