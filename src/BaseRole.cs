/*
 * Holds the state and behaviour of one battle role: its health, mana and level, its HUD objects,
 * the model it drives, and how damage, healing, death and timed expiry are applied. A role is
 * built asynchronously. CreateObject sets up the data and requests the prefab. OnPrefabLoadEnd
 * starts StartLoadModelEffect, which can load an effect prefab first and then calls
 * InstantiatePrefab. That method clones and wires the model and starts FinishCreate, which waits
 * for any room delay and then calls ResetLogic to register the role and enter the Play state.
 * Reset returns the object to a blank state for reuse, and InitNew gives Role instances fresh
 * helper agents. DecreaseHp is the single path that changes health for both damage and healing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using PackTool;

public class BaseRole : IObject
{
    public string name;

    //血量、蓝量、最大血量、最大蓝量
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat hp_impl;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_mp_impl;
    public int hp
    {
        get
        {
            return (int)hp_impl;
        }
        set
        {
            hp_impl = value;
        }
    }
    public int m_mp
    {
        get
        {
            return (int)m_mp_impl;
        }
        set
        {
            m_mp_impl = value;
        }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat max_hp_impl;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat max_mp_impl;
    public int max_hp
    {
        get
        {
            return (int)max_hp_impl;
        }
        set
        {
            max_hp_impl = value;
        }
    }
    public int max_mp
    {
        get
        {
            return (int)max_mp_impl;
        }
        set
        {
            max_mp_impl = value;
        }
    }

    /// <summary>
    /// Compares references: the role counts as the local team only when its role data's summoner is
    /// the very object held by GameData.instance.summoner.
    /// </summary>
    public bool isMeTeam
    {
        get
        {
            return this.summonerData == GameData.instance.summoner;
        }
    }
    public override int getMaxHp()
    {
        return max_hp;
    }
    public override int getHp()
    {
        return hp;
    }
    /// <summary>
    /// Returns the fraction of health left, or 0 when max_hp is 0, which avoids dividing by zero.
    /// For example, hp 30 and max_hp 120 give 0.25.
    /// </summary>
    public float getHpMul()
    {
        float hpmul = 0;
        float maxhp = max_hp;
        if (maxhp != 0)
        {
            hpmul = getHp() / maxhp;
        }
        return hpmul;
    }
    public SummonerData summonerData
    {
        get
        {
            if (m_roledata != null)
            {
                return m_roledata.summonerData;
            }
            return null;
        }
    }
    public bool IsMeAddNoAutoPlay()
    {
        return this.m_isMe && !AutoPlayManage.instance.IsAutoPlay();
    }

    public bool m_enable = true;
    public RoleBattleTeam m_battleTeam = null;
    public RoleLogicBase m_logic = null;
    public MobaRoleData m_mobaData = null;
    public BaseRole m_master = null;
    public Skill m_masterSkill = null;
    public float m_followMasterDistance = 4;
    public float m_keepMasterDistance = 5;
    public int m_callMasterId = int.MaxValue; //不存档
    public string m_initPrototypeId;
    public RoleData m_roledata;

    public BuffRoleAgent buffAgent;
    public RoleAttributeAgent m_attriAgent;
    public RoleMessage m_message;
    public RoleDistance m_distances;
    public RoleHatred m_hartred;
    public RoleVoiceListen voiceListen = new RoleVoiceListen();
    public List<RoleUpdateBase> m_updates;

    protected bool m_isNeedGround = true;

    public RoleBattlerRecord m_battleRecord;
    public RoleExtraLogicAI m_extraLogicAi;
    private int m_monsterLevel = 1;

    public float m_lastBattleTime = 0;

    //生存时间限制
    protected float m_survivalMarkTime = 0;
    /// <summary>
    /// float.MaxValue means the role has no time limit. UpdateRoleSurvival checks for this value to
    /// skip the expiry test.
    /// </summary>
    protected float m_survivalTime = float.MaxValue;
    protected bool m_playDeadAni = false;//生存时间结束后是否播放死亡动画
    public bool m_deadFalldown = true;
    public enum TeamFlg
    {
        MeTeam = 0,
        Other = 1,
    }
    private bool m_isCanTriigerEvent = true;

    /// <summary>
    /// A set of string markers queried through HasFlag and added through AddFlag. Adding a
    /// duplicate has no effect, and Reset clears the set.
    /// </summary>
    private HashSet<string> m_flags = new HashSet<string>();
    /// <summary>
    /// The logic time of the last regeneration tick. RecoverHpMp compares against it so that ticks
    /// run at most once per second.
    /// </summary>
    private float m_lastRecoverTime = 0;

    public TeamFlg m_teamFlg;
    public RoleExtraEffect m_roleExtraEffect;
    public string m_curFashion = string.Empty;
    private Transform m_projector;
    private HpPercentDrop m_percentDrop;

    public bool m_deadQuiet = false;

    public GameObject m_hudName;
    public GameObject m_hudBlood;
    public GameObject m_hudBubble;

    private EffectTriggerManage m_effectScript;
    private FootprintComponent3 m_footprint;
    /// <summary>
    /// Read by InstantiatePrefab: 1 adds footprints that are updated each frame, 2 adds footprints
    /// without the update, and any other value adds none.
    /// </summary>
    protected int m_footprintState;
    public QteTrigger m_qtetrigger;

    public BaseRoleModel m_roleModel
    {
        get;
        protected set;
    }

    public SimpleMod m_simpleMod;

    public override Transform transform
    {
        get
        {
            return m_roleModel == null ? null : m_roleModel.transform;
        }
    }
    public RoleController baseController
    {
        get
        {
            if (m_roleModel == null)
            {
                return null;
            }
            return m_roleModel.baseController;
        }
    }
    public override RolePrototype prototype
    {
        get
        {
            if (m_roleModel == null)
            {
                return null;
            }
            return m_roleModel.prototype;
        }
    }
    public Transform testAngle
    {
        get
        {
            return m_roleModel.testAngle;
        }
    }
    public GameObject model
    {
        get
        {
            return m_roleModel == null ? null : m_roleModel.model;
        }
        set
        {
            m_roleModel.model = value;
        }
    }
    public Transform title
    {
        get
        {
            return m_roleModel == null ? null : m_roleModel.title;
        }
    }
    public Transform damageNumTitle
    {
        get
        {
            return m_roleModel == null ? null : m_roleModel.damageNumTrans;
        }
    }
    public float m_beHitDistance
    {
        get
        {
            return m_roleModel.m_beHitDistance;
        }
    }
    public float getHeight
    {
        get
        {
            return m_roleModel.followBone.m_height;
        }
    }
    public void ProjectorActive(bool active)
    {
        if (m_projector != null)
        {
            m_projector.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Switches the role to a different model and returns the previous one. With a positive
    /// smoothTime, the new model fades in while the old one fades out, and the RoleController on
    /// each model is switched over. With no smoothTime, the old object is simply deactivated. In
    /// both cases the new model takes the current position and rotation.
    /// </summary>
    public BaseRoleModel ChangeAddActiveModel(BaseRoleModel modelImpl, float smoothTime = 0)
    {
        // Runs while m_roleModel still points at the old model, so the exit notice goes to the
        // outgoing controller. Every transform read below also refers to the old model until the
        // swap.
        baseController.OnModelExit();
        if (smoothTime > 0)
        {
            modelImpl.transform.gameObject.SetActive(true);
            RoleRenderAlpha.Begin(modelImpl.transform.gameObject, 0.01f, 1f, smoothTime, false);
            modelImpl.transform.position = transform.position;
            modelImpl.transform.rotation = transform.rotation;
            RoleRenderAlpha.Begin(transform.gameObject, 1f, 0.01f, smoothTime, true);
            transform.GetComponent<RoleController>().enabled = false;
            RoleController mRoleControllerBase = modelImpl.transform.GetComponent<RoleController>();
            if (mRoleControllerBase != null)
            {
                mRoleControllerBase.enabled = true;
            }
        }
        else
        {
            modelImpl.transform.gameObject.SetActive(true);
            modelImpl.transform.position = transform.position;
            modelImpl.transform.rotation = transform.rotation;
            transform.gameObject.SetActive(false);
        }

        // The swap happens last, so the old model can be returned to the caller for cleanup.
        BaseRoleModel tempdead = m_roleModel;
        m_roleModel = modelImpl;
        return tempdead;
    }

    /// <summary>
    /// Each HUD object is returned to the ObjectPool and its field is set to null. This lets later
    /// checks and a repeated call skip objects that are already gone.
    /// </summary>
    public void DestroyHUD()
    {
        if (m_hudName != null)
        {
            ObjectPool.Destroy(m_hudName);
            m_hudName = null;
        }
        if (m_hudBlood != null)
        {
            ObjectPool.Destroy(m_hudBlood);
            m_hudBlood = null;
        }
        if (m_hudBubble != null)
        {
            ObjectPool.Destroy(m_hudBubble);
            m_hudBubble = null;
        }
    }

    public void RefreshNamePosition()
    {
        CreateTitleName(this.name);
    }
    /// <summary>
    /// Stores the name first, then asks HudManager to build the name HUD. The team flag cast to int
    /// selects the team styling.
    /// </summary>
    public void CreateTitleName(string name)
    {
        this.name = name;
        HudManager.CreateGoNameTxt(this, name, (int)m_teamFlg);
    }
    public void ResetTitleName()
    {
        if (m_hudName != null)
        {
            HUDNameBar hudName = m_hudName.GetComponent<HUDNameBar>();
            if (hudName != null)
            {
                hudName.ResetTitleName();
            }
        }
    }

    public void SetBloodIsDisappear(bool isDisappear)
    {
        if (m_hudBlood != null)
        {
            HUDNameBar hudName = m_hudBlood.GetComponent<HUDNameBar>();
            if (hudName != null)
            {
                hudName.SetIsDisappear(isDisappear);
            }
        }
    }

    public void SetMobaLevel(int level)
    {
        if (m_hudBlood != null)
        {
            HUDNameBar hudName = m_hudBlood.GetComponent<HUDNameBar>();
            if (hudName != null)
            {
                hudName.SetMobaLevel(level);
            }
        }
    }
    
    /// <summary>
    /// Destroys the other role's name HUD, if it has one, before building this role's own. This is
    /// used when a name display moves from one role to another.
    /// </summary>
    public void ChangeTitleName(BaseRole changeRole)
    {
        if (changeRole != null && changeRole.m_hudName != null)
        {
            ObjectPool.Destroy(changeRole.m_hudName);
            changeRole.m_hudName = null;
        }
        HudManager.CreateGoNameTxt(this, name, (int)m_teamFlg);
    }

    public void CreateAndSetHpBar(bool disappear)
    {
        if (title != null)
        {
            HudManager.CreateBlood(this, 0, disappear);
        }
    }
    /// <summary>
    /// Builds a health bar only when a title anchor exists and IsCanHasHpBar allows it, and the
    /// base version of IsCanHasHpBar returns false. When room parameters enable m_setHudHp, the
    /// style comes from m_hudHpStyle, and the bar hides unless m_showHudHpForever is set. Otherwise
    /// the bar uses style 0 and is allowed to disappear.
    /// </summary>
    private void CreateHpBar()
    {
        if (title != null && IsCanHasHpBar())
        {
            if (m_roomData != null && m_roomData.m_paramData != null)
            {
                if (m_roomData.m_paramData.m_setHudHp)
                {
                    HudManager.CreateBlood(this, m_roomData.m_paramData.m_hudHpStyle, !m_roomData.m_paramData.m_showHudHpForever);
                }
                else
                {
                    HudManager.CreateBlood(this, 0, true);
                }

            }
            else
            {
                HudManager.CreateBlood(this, 0, true);
            }
        }
    }
    public override void SetGroundPosition(Vector3 wroldPos)
    {
        if(!m_isNeedGround)
        {
            return;
        }
        // Lifts the position so that the bottom of the collider rests on the ground. For example,
        // a collider height of 2, a center y of 0.5 and a scale y of 2 give an offset of (1 − 0.5)
        // × 2 = 1. On terrain at y 10, the role is placed at 11.1, which includes the extra 0.1
        // margin.
        float y = (baseController.movectrl.GetColliderHeight() / 2.0f - baseController.movectrl.GetColliderCenter().y);
        y *= transform.localScale.y;
        wroldPos.y = ObjectHelp.GetTerrainY(wroldPos, true) + y;
        wroldPos.y += 0.1f;
        transform.position = wroldPos;
    }
    /// <summary>
    /// Takes the level from the current map. A mapLevel of -1 means "use the local summoner's
    /// level". When there is no map info, the previous m_monsterLevel is kept, which is 1 after
    /// Reset.
    /// </summary>
    protected void SetMonsterLevel()
    {
        MapLevelInfo mapLevelInfo = LevelLogicManage.instance.GetMapLevelInfo();
        if (mapLevelInfo != null)
        {
            m_monsterLevel = mapLevelInfo.mapLevel;
            if (m_monsterLevel == -1)
            {
                m_monsterLevel = (int)GameData.instance.summoner.level;
            }
        }
    }
    /// <summary>
    /// Roles that have role data report their summoner's level, truncated to int. All other roles
    /// use the level stored by SetMonsterLevel or InitCreateObject.
    /// </summary>
    public int GetRoleLevel()
    {
        if (m_roledata == null)
        {
            return m_monsterLevel;
        }
        return (int)m_roledata.summonerData.level;
    }
    /// <summary>
    /// Called repeatedly. Once the logic time passes the mark time plus the limit, health is set to
    /// 0. The role then either plays its death through GotoDead or is removed at once through
    /// DestoryObject. Returning true tells the caller that the role has expired.
    /// </summary>
    public bool UpdateRoleSurvival()//更新生存时间,true返回值代表自身已销毁
    {
        if (m_survivalTime == float.MaxValue)
        {
            return false;
        }
        if (MainTime.instance.logicTimePass > m_survivalMarkTime + m_survivalTime)
        {
            hp = 0;
            if (m_playDeadAni == true)
            {
                m_survivalTime = float.MaxValue; //播放死亡动画中不再判断时限，否则会出现死亡动画没播放完卸载的情况
                Damage damage = new Damage(m_hartred.GetTarget(), 0, false, false); //死亡动画参数是上一次伤害到自己的单位，这个单位不会再话伤害数字，只是为了扣仇恨
                GotoDead(damage);
            }
            else
            {
                DestoryObject();
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Starts the countdown from the current logic time. Passing float.MaxValue disables the limit
    /// again.
    /// </summary>
    public void SetSurvivalTime(float survivalTime, bool playDeadAni = false)
    {
        m_survivalMarkTime = MainTime.instance.logicTimePass;
        m_survivalTime = survivalTime;
        m_playDeadAni = playDeadAni;
    }

    public virtual void OnUpdate()
    {
       
    }
    /// <summary>
    /// Links the logic to this role in both directions before storing it, so the logic can reach
    /// its role from its first use.
    /// </summary>
    protected void SetRoleLogic(RoleLogicBase logic)
    {
        logic.m_role = this;
        m_logic = logic;
    }

    /// <summary>
    /// Removes the role from the role manager before telling SimpleMod, because roles built outside
    /// the Role path have no SimpleMod after Reset.
    /// </summary>
    public override void DestoryObject()
    {
        MainThread.instance.roleManager.RemoveRole(this);
        if (this.m_simpleMod != null)
        {
            this.m_simpleMod.OnDestroyRole();
        }
    }
    public virtual void PoolNeedDestroy()
    {

    }
    protected virtual void BeginCreateGO()
    {

    }
    protected virtual void AfterCreateGO()
    {

    }

    public virtual bool IsCanRotate()
    {
        return true;
    }
    public virtual bool IsAddHatredWhenHurt()
    {
        return true;
    }
    /// <summary>
    /// Does nothing if the value is unchanged, so the role is never added to or removed from the
    /// role manager twice.
    /// </summary>
    public void SetCanBeTriggerEvent(bool addToRoleManage)
    {
        if (m_isCanTriigerEvent == addToRoleManage)
            return;

        m_isCanTriigerEvent = addToRoleManage;

        // During State.Create the role is not yet registered. The new value is only stored, and
        // ResetLogic reads it later when it decides whether to call AddRole.
        if (m_state != State.Create)
        {
            if (addToRoleManage) MainThread.instance.roleManager.AddRole(this);
            else MainThread.instance.roleManager.RemoveNoDestroy(this);
        }

    }
    public bool CanTriggerEvent()
    {
        return m_isCanTriigerEvent;
    }

    public virtual bool IsNeedCheckDistance()
    {
        return true;
    }

    public virtual bool IsNeedGuideArrow()
    {
        return true;
    }

    public virtual bool IsCanHasHpBar()
    {
        return false;
    }

    public virtual bool IsProp()
    {
        return false;
    }

    public bool HasFlag(string str)
    {
        return m_flags.Contains(str);
    }

    public void AddFlag(string str)
    {
        m_flags.Add(str);
    }

    /// <summary>
    /// Clears all per-life data so that a pooled object can be reused. Helpers with internal state
    /// are reset before the decision below on whether to keep or replace them.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        name = null;
        m_enable = true;
        m_battleTeam = null;
        m_logic = null;
        m_master = null;
        m_masterSkill = null;
        m_followMasterDistance = 4;
        m_keepMasterDistance = 5;
        m_callMasterId = int.MaxValue;
        m_initPrototypeId = null;
        m_roledata = null;
        m_attriAgent = null;
        if (m_message != null)
        {
            m_message.Reset();
        }
        m_distances = null;
        if (m_hartred != null)
        {
            m_hartred.Reset();
        }
        if (m_updates != null)
        {
            m_updates.Clear();
        }

        m_isNeedGround = true;
        if (m_battleRecord != null)
        {
            m_battleRecord.Reset();
        }
        if (m_extraLogicAi != null)
        {
            m_extraLogicAi.Reset();
        }
        m_monsterLevel = 1;

        m_lastBattleTime = 0;

        m_isCanTriigerEvent = true;
        m_survivalMarkTime = 0.0f;
        m_survivalTime = float.MaxValue;
        m_playDeadAni = false;
        m_deadFalldown = true;
        m_teamFlg = TeamFlg.Other;
        m_roleExtraEffect = null;
        m_curFashion = string.Empty; 
        m_projector = null;
        m_percentDrop = null;
        m_deadQuiet = false;
        m_hudName = null;
        m_hudBlood = null;
        m_hudBubble = null;
        m_effectScript = null;

        if (m_roleModel != null)
        {
            m_roleModel.Clear();
        }
        m_roleModel = null;
        m_footprint = null;
        m_footprintState = 0;
        m_qtetrigger = null;

        if (buffAgent != null)
        {
            buffAgent.Reset();
        }
        m_flags.Clear();

        // Role instances get fresh helper objects from InitNew, replacing the ones just reset. Any
        // other subclass has them set to null, so later code that uses them without a null check
        // needs a Role.
        if (this is Role)
        {
            InitNew();
        }
        else
        {
            m_message = null;
            m_hartred = null;
            m_updates = null;
            m_battleRecord = null;
            m_extraLogicAi = null;
            buffAgent = null;
            m_simpleMod = null;
        }
    }
    /// <summary>
    /// Creates the per-role helpers that ResetLogic, DecreaseHp and InitCreateObject use directly:
    /// m_updates, m_hartred, buffAgent, m_simpleMod and m_battleRecord.
    /// </summary>
    public void InitNew()
    {
        m_message = new RoleMessage();
        m_hartred = new RoleHatred(this);
        m_updates = new List<RoleUpdateBase>();
        m_battleRecord = new RoleBattlerRecord();
        m_extraLogicAi = new RoleExtraLogicAI(this);
        buffAgent = new BuffRoleAgent(this);
        m_simpleMod = new SimpleMod(this);
    }
    public SkillBaseAgent skillAgent
    {
        get
        {
            return m_roleModel == null ? null : m_roleModel.skillAgent;
        }
    }
    public RoleAIAgent aiAgent
    {
        get
        {
            return m_roleModel.m_roleAI;
        }
    }

    /// <summary>
    /// Returns false when no battle player exists. Otherwise it returns true for the player itself
    /// and for any role that is not its enemy, and a neutral role also counts as a friend here.
    /// </summary>
    public bool IsPlayerOrFriend()
    {
        BaseRole player = MainThread.instance.roleManager.battlePlayer;
        if (player == null)
        {
            return false;
        }
        if (this == player)
        {
            return true;
        }
        return !IsEnemy(player);
    }
    public bool IsMove { get { return m_state == State.Play; } } //只有在场上的角色才做移动更新
    public const int FOOTPRIN_NORMAL = 1; //脚印随角色移动更新（2为不更新）
    public GameObject gameObject { get { return transform == null ? null : transform.gameObject; } }
    public ShareThingDelegate SetRoleLayer(string layer) { return ComLayer.SetRoleLayer(this, layer); }
    public BaseRole GetClosestObject(SkillEffectTarget targetInfo) { return ObjectHelp.GetClosestObject(this, targetInfo); }
    public BaseRole GetClosestAngleEnemy(Vector3 pos, Vector3 dir, float disMin, float disMax, int angleLimit = 180) { return ObjectHelp.GetClosestAngleEnemy(this, pos, dir, disMin, disMax, angleLimit); }
    /// <summary>
    /// Two roles are enemies only when they are on different teams and neither team is Neutral. For
    /// example, Enemy against Neutral gives false.
    /// </summary>
    public bool IsEnemy(BaseRole role)
    {
        return this.m_team != role.m_team && this.m_team != IObject.Team.Neutral && role.m_team != IObject.Team.Neutral;
    }

    /// <summary>
    /// Puts a role that already exists back into battle. It sets Play state, resets the layer and
    /// default controller, creates new logic, refreshes skills, buffs and attributes, registers
    /// with the role manager, and finally forces the idle controller.
    /// </summary>
    public void ResetBattle()
    {
        m_state = State.Play;
        ComLayer.InitRoleLayer(this, transform.gameObject);
        transform.gameObject.layer = this.baseController.initLayer;
        this.baseController.controller.ChangeDefaultCtrl(MapLevelInfo.GetStateNameByFriendBattleType(this.m_isMe));

        InitLogic();
        this.skillAgent.InitLogic();
        this.skillAgent.ResetSkill();

        BaseRoleAddBuff.InitBuff(this);
        this.m_attriAgent.ImplRefreshRoleAttribute();
        MainThread.instance.roleManager.AddRole(this);
        this.baseController.controller.ForceMeDaiji();
    }

    /// <summary>
    /// A positive v spends mana, and a negative v restores it.
    /// </summary>
    public void DecreaseMp(int v)
    {
        // While the ShieldMP buff is active, spending is ignored, but restoring still applies.
        if (v > 0 && this.buffAgent.GetBuffType(BuffBaseAgent.Type.ShieldMP) == 1)
        {
            return;
        }
        int maxvalue = this.max_mp;
        this.m_mp -= v;
        // The mana total is floored at 0, and the maximum is applied only when mana was being
        // restored. For example, mp 90, max 100 and v = -20 give 110, which is capped to 100.
        if (this.m_mp < 0)
        {
            this.m_mp = 0;
        }
        else if (v < 0 && this.m_mp > maxvalue)
        {
            this.m_mp = maxvalue;
        }
        if (this.m_logic == null)
        {
            Debuger.LogError("DecreaseMp扣除怒气失败，BaseRole.m_logic(RoleLogicBacerole)为空！ model name;" + this.m_roleModel.transform.name);
            return;
        }
        this.m_logic.OnChangeMp(v);
    }
    /// <summary>
    /// Healing reuses the damage path with a negated amount, so it goes through the same
    /// battle-state, pause and clamping rules.
    /// </summary>
    public void AddHp(int value)
    {
        DecreaseHp(new Damage(null, -value, false, false));
    }
    /// <summary>
    /// Applies a Damage whose positive value hurts and whose negative value heals. Nothing happens
    /// unless the role is in Play, the level is in battle state and the game is not paused. With
    /// isDelay true, health still changes, but no damage statistics are recorded.
    /// </summary>
    public void DecreaseHp(Damage damage, bool isDelay = false)
    {
        if (this.m_state != State.Play) return;
        if (!LevelLogicManage.instance.IsBattleState()) return;
        if (MainTime.instance.IsGamePause())
        {
            return;
        }

        {
            int damageValue = damage.damage;
            // max_hp is read once here, and that value caps healing further down.
            int maxhp = max_hp;
            if (damageValue > 0)
            {
                {
                    // Positive damage is first absorbed by vampire protection HP and then by
                    // shields. If nothing is left, the hit ends here and no records or triggers
                    // run.
                    int newvalue = buffAgent.m_vampireProtectHP.SubProtectHP(damageValue);
                    damageValue = buffAgent.m_baseShieldMgr.SubShildValue(newvalue);
                    if (damageValue == 0)
                    {
                        return;
                    }
                }
            }
            // In isYinDaoType rooms, the local player's health is never changed.
            if (MainThread.instance.roomManager.isYinDaoType && m_isMe)
            {
                return;
            }
            // Damage is capped at the current health, so records and kill checks use the health
            // actually removed. For example, hp 30 and damage 50 become 30.
            if (damageValue > hp)
            {
                damageValue = hp;
            }
            if (damageValue > 0)
            {
                // Credit goes to the source's master when there is one, together with the master
                // skill. Otherwise it goes to the source itself with the hitting skill.
                // Self-damage and damage with no source are not credited.
                if (damage.source != null && damage.source != this)
                {
                    BaseRole sbaseRole;
                    Skill masterSkill;
                    if (damage.source.m_master != null)
                    {
                        sbaseRole = damage.source.m_master;
                        masterSkill = damage.source.m_masterSkill;
                    }
                    else
                    {
                        sbaseRole = damage.source;
                        masterSkill = damage.skill;
                    }
                    // Updates the attacker's damage and hit totals and, for local-team attackers,
                    // the damage on the root skill of a skill chain. It also updates this role's
                    // damage-taken totals and the level's maximum single hit.
                    if (isDelay == false)
                    {
                        sbaseRole.m_battleRecord.AddValue(RoleBattlerRecord.Record.AttackValue, damageValue);
                        sbaseRole.m_battleRecord.AddValue(RoleBattlerRecord.Record.AttackCnt, 1);
                        if (masterSkill != null && sbaseRole.isMeTeam)
                        {
                            Skill firstSkill = masterSkill.firstSkill == null ? masterSkill : masterSkill.firstSkill;
                            if (firstSkill.record != null)
                            {
                                firstSkill.record.damage += damageValue;
                            }
                        }

                        m_battleRecord.AddValue(RoleBattlerRecord.Record.DamageValue, damageValue);
                        m_battleRecord.AddValue(RoleBattlerRecord.Record.DamageCnt, 1);

                        LevelLogicRecord.instance.SetMaxDamage(damageValue);
                    }
                }
            }
            else if (damageValue < 0)
            {
                // Records only the health actually restored. With hp 80 and max 100, recoverValue
                // starts at -20. A heal of -50 records 20, because the heal is capped by the
                // missing health, and a heal of -10 records 10.
                int recoverValue = this.hp - this.max_hp;
                if (recoverValue < damageValue)
                {
                    recoverValue = -damageValue;
                }
                else
                {
                    recoverValue = -recoverValue;
                }
                this.m_battleRecord.AddValue(RoleBattlerRecord.Record.HpRecoverValue, recoverValue);
            }

            //由于下面的代码可能会kill角色而使角色换掉控制器，所以有上面t代码执行往下依旧会继续执行中断换控制器的代码段，不安全
            //将qte处理放在代码最下面,qte逻辑调试用

            //触发qte
            if (!m_isMe && m_team == Team.Enemy && m_qtetrigger != null && damageValue >= hp) //避免误触发
            {
                // For a non-local enemy that has a QTE trigger and takes lethal damage, the health
                // the hit would leave is floored at 0 and passed to IsCanTrigger.
                float newhp = hp - damageValue;
                if (newhp < 0)
                {
                    newhp = 0;
                }
                if (m_qtetrigger.IsCanTrigger(newhp))
                {
                    if (m_qtetrigger.TriggerQteCall())
                    {
                        hp = 1;  //血量置于1为了使qte过程中不出问题 触发qte后还可以有保险做无敌的buff
                        return;
                    }
                }
            }
            // While a QTE is playing, health changes are ignored.
            if (m_qtetrigger != null && m_qtetrigger.IsOnQtePlaying())
            {
                return;
            }

            // Healing is a negative damageValue, so this subtraction adds to health.
            this.hp -= damageValue;
            
            // 是否有保藏buff
            if (this.hp <= 0)
            {
                // TryTrigger is given the chance to apply the BoZang buff first. The HasBoZang
                // check that follows then decides whether the role stays at 1 health instead of 0.
                if (buffAgent.m_buffBoZang != null)
                {
                    buffAgent.m_buffBoZang.TryTrigger();
                }
                if (this.buffAgent.GetBuffType(BuffBaseAgent.Type.HasBoZang) == 1)
                {
                    this.hp = 1;
                }
                else
                {
                    this.hp = 0;
                }
            }
            else if (this.hp > maxhp)
            {
                // Caps healing at the maximum read at the start of the method.
                this.hp = maxhp;
            }

            // Runs after the new health is set, so any percentage-based drop sees the updated
            // value.
            if (m_percentDrop != null)
            {
                m_percentDrop.TryDropItem(this);
            }

            // Health-threshold buffs are checked after every change, including heals and hits that
            // did not kill.
            buffAgent.m_hpTriggerMgr.TryTriggerBuffs();

            if (this.m_logic == null)
            {
                Debuger.LogError("DecreaseHp扣血失败，BaseRole.m_logic(RoleLogicBacerole)为空！ model name;" + this.m_roleModel.transform.name);
            }
            else
            {
                    this.m_logic.OnChangeHp(damage);
            }
            
            // During GuoChange, health can reach 0, but death is not started.
            if (MainTime.instance.IsGuoChangePlaying())
            {
                return;
            }
            
            // Death is handled last, after every record and notice. In Moba levels, the kill is
            // also credited to the damage source.
            if (this.hp <= 0)
            {
                this.GotoDead(damage);
                if (LevelLogicManage.instance.IsMobaLevel() && LevelLogicMoba.instance != null)
                {
                    LevelLogicMoba.instance.AddKilling(damage.source, this);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Does nothing when the controller or its game object is missing. Otherwise it sends the Dead
    /// message, marks the role Dead and removes temporary buffs. The damage is handed to the
    /// controller named "死亡" so the death handling there can use it.
    /// </summary>
    public void GotoDead(Damage damage, bool quiet = false)
    {
        if (this.baseController == null || this.baseController.gameObject == null)
        {
            return;
        }
        this.m_message.SendMessage(RoleMessageDefine.Type.Dead, null);
        this.m_state = State.Dead;
        buffAgent.RemoveAllTempBuff();

        this.baseController.character.m_deadQuiet = quiet;
        ((DeadController)this.baseController.controller.GetController("死亡")).m_damage = damage;

        // A quiet death always switches straight to the death controller. Otherwise the role's
        // dead skill is tried first, and the switch happens only if that skill does not play.
        if (quiet || !skillAgent.extraSkillImpl.PlayDeadSkill())
        {
            this.baseController.controller.ForceChangeController("死亡");
        }
    }
    /// <summary>
    /// Adds each buff listed in the prototype for being hit, skipping any that fail to be created.
    /// Hit-effect buffs are also added when playEffect is true and the level wants hit effects.
    /// </summary>
    public void BeHitBuff(bool playEffect)
    {
        for (int i = 0; i < prototype.m_behitBuffPrototypes.Count; i++)
        {
            Buff t = MainThread.instance.buffManager.Create(prototype.m_behitBuffPrototypes[i]);
            if (t != null)
            {
                buffAgent.AddBuffTemp(t);
            }
        }

        bool canAddHitEffectBuff = playEffect && LevelLogicManage.instance.IsNeedPlayHitEffect();

        if (canAddHitEffectBuff)
        {
            for (int i = 0; i < prototype.m_behitEffectBuffPrototypes.Count; i++)
            {
                Buff t = MainThread.instance.buffManager.Create(prototype.m_behitEffectBuffPrototypes[i]);
                if (t != null)
                {
                    // Gives each hit-effect buff a 0.3 cooldown so that repeated hits do not
                    // restack the effect every time.
                    t.prototype.cdTime = 0.3f;
                    t.prototype.hasCDTime = true;
                    buffAgent.AddBuffTemp(t);
                }
            }
        }
    }

    /// <summary>
    /// Regeneration that runs only for live roles that have finished creation, at most once per
    /// second of logic time.
    /// </summary>
    public void RecoverHpMp()
    {
        if (!afterCreateAndAlive)
        {
            return;
        }
        if (MainTime.instance.logicTimePass > m_lastRecoverTime + 1.0f)
        {
            m_lastRecoverTime = MainTime.instance.logicTimePass;
            // Health regenerates only for a living, non-full role. The heal goes through
            // DecreaseHp, so it follows the same guards and is recorded as recovery.
            if (this.hp > 0 && max_hp > 0 && this.hp < max_hp)
            {
                float recover_hp_p = this.m_attriAgent.GetRoleAttribute(RoleAttributeType.HpRecover, true);
                if (recover_hp_p > 0.0f)
                {
                    // Each tick adds rate / 5 × maximum, truncated, with a minimum of 1. For
                    // example, a rate of 0.01 and a maximum of 1000 give 2.
                    int value = (int)(recover_hp_p / 5.0f * this.m_attriAgent.GetRoleAttribute(RoleAttributeType.MaxHp, true));
                    if (value <= 0) 
                    {
                        value = 1;
                    }
                    Damage damage = new Damage(null, -value, false, false);
                    DecreaseHp(damage);
                }
            }
            if (this.max_mp > 0 && this.m_mp < max_mp)
            {
                float recover_mp_p = this.m_attriAgent.GetRoleAttribute(RoleAttributeType.MpRecover, true);
                if (recover_mp_p > 0.0f)
                {
                    int value = (int)(recover_mp_p / 5.0f * this.m_attriAgent.GetRoleAttribute(RoleAttributeType.MaxMp, true));
                    if (value <= 0)//防止属性降为0会刷出0的跳字
                    {
                        value = 1;
                    }
                    DecreaseMp(-value);
                }
            }
        }
    }

    /// <summary>
    /// While skillAgent.GetLastTimePass() is below AfterBattleFindEnemyTime, the configured
    /// after-battle search distance is used. After that, the prototype's auto-attack distance is
    /// used.
    /// </summary>
    public float GetAutoAttackDistance()
    {
        if (skillAgent.GetLastTimePass() < ConfigBattleLocal.instance.AfterBattleFindEnemyTime)
            return ConfigBattleLocal.instance.AfterBattleFindEnemyDistance;
        return this.prototype.m_autoattackDistance;
    }

    /// <summary>
    /// Sets the level and attribute agent before the model exists. A role with role data shares
    /// that data's attribute agent, and any other role gets its own agent. The role is registered
    /// as an object that has no instance yet. This needs m_hartred and m_simpleMod, so InitNew must
    /// already have run.
    /// </summary>
    private void InitCreateObject(RolePrototype rolePrototype)
    {
        if (this.m_roledata != null)
        {
            m_monsterLevel = (int)this.m_roledata.summonerData.level;
        }
        else
        {
            SetMonsterLevel();
        }
        if (this.m_roledata == null)
        {
            this.m_attriAgent = new RoleAttributeAgent(null);
        }
        else
        {
            this.m_attriAgent = this.m_roledata.m_attriAgent;
        }
        this.m_attriAgent.Init();
        this.m_attriAgent.SetRole(this);
        
        MainThread.instance.roleManager.AddNoInstanceObject(this, true);
        m_hartred.SetFov(rolePrototype.fieldOfVision);
        m_simpleMod.Init();
    }
    /// <summary>
    /// First step of creation: assigns the id, team and local flag, builds the model wrapper and
    /// starts the asynchronous prefab load. A null prototype stops creation after logging, with the
    /// id and team already set.
    /// </summary>
    protected void CreateObject(RolePrototype roleprototype, Vector3 pos, Quaternion rot, Team team = Team.Enemy, bool isMe = false)
    {
        this.objid = RoleManager.getCreateId;
        this.m_team = team;
        m_isMe = isMe;

        if (roleprototype == null)
        {
            Debuger.LogError("roleprototype == null");
            return;
        }
        m_initPrototypeId = roleprototype.id;
        this.m_roleModel = new BaseRoleModel(roleprototype);
        this.InitCreateObject(roleprototype);
        object param = new object[] { pos, rot, roleprototype };
        
        //玩家模型根据缓存的时装加载，其他单位直接加载非时装id的
        string modelid = null;
        // Chooses the model id in this order: the fashion already cached, then the role data's
        // current fashion, then the prototype's modId. The result is cached in m_curFashion so
        // that a rebuild loads the same model.
        if (!string.IsNullOrEmpty(m_curFashion))
        {
            modelid = m_curFashion;
        }
        else if (this.m_roledata != null)
        {
            m_curFashion = modelid = this.m_roledata.GetCurFashion();
        }
        if (string.IsNullOrEmpty(modelid))
        {
            m_curFashion = modelid = roleprototype.modId;
        }
        // The position, rotation and prototype travel through the loader as an object array.
        // InstantiatePrefab unpacks them later.
        PrefabLoad.Load(modelid, OnPrefabLoadEnd, param, false, false);
    }
    /// <summary>
    /// Local roles get RoleLogicMe and all others get RoleLogicEnemy. Each call replaces any
    /// earlier logic.
    /// </summary>
    protected void InitLogic()
    {
        if (m_isMe)
        {
            m_logic = new RoleLogicMe();
        }
        else
        {
            m_logic = new RoleLogicEnemy();
        }
        m_logic.m_role = this;
    }
    private void HandelRoleSize()//模型数据id,关卡缩放
    {
        // The final scale is the prototype size times the room zoom. For example, 1.2 × 0.5 gives
        // 0.6.
        float sizerate = prototype.size * MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo.m_roleZoom;
        transform.localScale = Vector3.one * sizerate;

        // After scaling, the collider is recalculated only for roles on the battle player's team.
        if (baseController != null && baseController.movectrl != null && this.m_battleTeam == MainThread.instance.roleManager.battlePlayer.m_battleTeam)
        {
            baseController.movectrl.ResetColliderSize();
        }
    }

    /// <summary>
    /// Clones the effect prefab and copies onto the model's Animation any clips it lacks. It keeps
    /// the effect's EffectTriggerManage for later wiring. Any missing piece ends the method early,
    /// leaving m_effectScript unset.
    /// </summary>
    private void InitEffectObj(GameObject obj, GameObject asset)
    {
        if (asset == null)
        {
            return;
        }
        GameObject effectObj = (UnityEngine.Object.Instantiate(asset)) as GameObject;
        if (effectObj == null)
        {
            return;
        }
        Animation effectObjAnim = effectObj.GetComponent<Animation>();
        if (effectObjAnim == null)
        {
            return;
        }
        effectObjAnim.enabled = false;
        Transform modelTran = obj.transform.FindChild("model");
        if (modelTran == null)
        {
            return;
        }
        Animation modelAnimation = modelTran.GetComponent<Animation>();
        if (modelAnimation != null)
        {
            // Clips are added only when no clip of that name exists, so the model's own clips are
            // never replaced.
            foreach (AnimationState state in effectObjAnim)
            {
                if (state != null && modelAnimation[state.name] == null)
                {
                    modelAnimation.AddClip(state.clip, state.name);
                }
            }
        }
        m_effectScript = effectObj.GetComponent<EffectTriggerManage>();
    }

    /// <summary>
    /// Clones the loaded prefab and wires it into the role. It binds role data, finds the
    /// projector, sets up the model, effect script, footprints and wings, and then hides the
    /// object. FinishCreate shows it again after any delay. Nothing runs if the role has already
    /// died.
    /// </summary>
    private void InstantiatePrefab(GameObject obj, object p, GameObject asset)
    {
        if (isdeath) //死亡状态时不创建
        {
            Debuger.LogError("InstantiatePrefab isdeath == null");
            return;
        }
        if (obj == null || this.m_roleModel == null)
        {
            Debuger.LogError("InstantiatePrefab obj Error!");
            return;
        }
        obj = (UnityEngine.Object.Instantiate(obj)) as GameObject;
        InitEffectObj(obj, asset);
        if (obj.activeSelf == false)
        {
            Debuger.LogError("模型没有激活 roleid=" + this.m_initPrototypeId + " mod=" + this.prototype.modId);
            obj.SetActive(true);
        }
        // Holds the position, rotation and prototype packed by CreateObject, in that order.
        object[] param = (object[])p;
        if (this.m_roledata != null)
        {
            this.m_roledata.role = this;
        }

        {
            m_projector = obj.transform.FindChild("projector");
            m_roleExtraEffect = obj.GetComponent<RoleExtraEffect>();

            // Registers the role again with false, now that an instance exists. This is the
            // counterpart of the earlier true call in InitCreateObject.
            MainThread.instance.roleManager.AddNoInstanceObject(this, false);
            m_roleModel.SetModel(obj, this);
            //本来要在数据什么之前初始化什么信息的，遇到一个bug，无法Instantiate就导致data都无法获得
            //是否需要移动到资源刷新异步化之前
            m_roleModel.InitModel(this, (Vector3)param[0], (Quaternion)param[1]);

            if (this.baseController == null || this.baseController.GetAniCtrl() == null)
            {
                Debuger.LogError("InstantiatePrefab baseController Error!");
                return;
            }

            if (m_effectScript != null)
            {
                if (this.m_roleModel.model == null)
                {
                    Debuger.LogError("InstantiatePrefab model Error!");
                    return;
                }
                m_effectScript.SetModel(this.m_roleModel.model.transform);
                this.baseController.GetAniCtrl().SetEffectManage(m_effectScript);
            }
            if (m_footprintState == 1)
            {
                AddFootPrint(true);
            }
            else if (m_footprintState == 2)
            {
                AddFootPrint(false);
            }

            if (m_roledata != null)
            {
                WingsManage.AddWings(this.model, m_roledata, this.baseController.GetAniCtrl());
            }
            // Kept hidden until FinishCreate, so that a spawn delay does not show a half-ready
            // role.
            obj.SetActive(false);
        }

        // When m_enable is false, the role is built but FinishCreate never runs, so it stays
        // hidden and does not enter Play.
        if (this.m_enable)
        {
            RoomRoot.instance.StartCoroutine(FinishCreate( obj));
        }
    }
    /// <summary>
    /// Gives an existing object a new team and runs the final creation stage again.
    /// </summary>
    public void ResetGO(GameObject go, Team team)
    {
        m_team = team;
        RoomRoot.instance.StartCoroutine(FinishCreate(go));
    }
    /// <summary>
    /// Coroutine that applies room data for the delay, refresh id and flag, waits for the delay if
    /// there is one, shows the object and then calls ResetLogic.
    /// </summary>
    private IEnumerator FinishCreate( GameObject obj)
    {
        BeginCreateGO();
        if (m_roomData != null)
        {
            this.mDelayTime = m_roomData.createDelayTime;
            this.m_refreshID = m_roomData.refreshID;
            this.Flag = m_roomData.refreshFlag;
        }

        if (this.mDelayTime > 0.0f)
        {
            yield return new WaitForSeconds(this.mDelayTime);
        }
        if (obj.activeSelf == false)
        {
            obj.SetActive(true);
        }

        this.ResetLogic();
        yield break;
    }
    
    /// <summary>
    /// A failed load is only logged, which leaves the role without a model and outside Play.
    /// </summary>
    private void OnPrefabLoadEnd(GameObject obj, object p)
    {
        if (obj == null)
        {
            Debuger.LogError("OnPrefabLoadEnd Error! roleid=" + m_initPrototypeId);
        }
        else
        {
            RoomRoot.instance.StartCoroutine(StartLoadModelEffect(obj, p));
        }
    }

    private IEnumerator StartLoadModelEffect(GameObject obj, object p)
    {
        GameObject effectObj = null;

        // Only battle levels load the optional effect prefab named in the model's
        // EffectTriggerManageSetting. Elsewhere, InstantiatePrefab receives null and skips effect
        // setup.
        if (LevelLogicManage.instance.IsBattleLevel())
        {
            Transform modelTran = obj.transform.FindChild("model");
            if (modelTran != null)
            {
                TimeCheck timeCheck = new TimeCheck(true);

                EffectTriggerManageSetting setting = modelTran.GetComponent<EffectTriggerManageSetting>();
                if (setting != null && string.IsNullOrEmpty(setting.m_effectPrefabsName) == false)
                {
                    // Polls once per frame until the asynchronous load completes. It then takes
                    // the asset and releases its reference with SubRef.
                    PrefabLoad.PrefabData prefabData = PrefabLoad.LoadAsync(setting.m_effectPrefabsName);
                    while (prefabData.isDone == false)
                    {
                        yield return 0;
                    }
                    effectObj = prefabData.asset;
                    prefabData.SubRef();
                }
            }
        }
        InstantiatePrefab(obj, p, effectObj);
    }

    public bool IsFloat()
    {
        return GetFloat() > 0.0f;
    }

    /// <summary>
    /// The model's local height above its starting local position. IsFloat returns true for any
    /// positive value.
    /// </summary>
    public float GetFloat()
    {
        return model.transform.localPosition.y - m_roleModel.m_modelInitPos.y;
    }

    /// <summary>
    /// Final creation stage. It registers the role when it can trigger events and is alive, creates
    /// the logic and sets the size, prepares attributes and buffs, enters Play, and runs the load
    /// callback. It then builds the HUD, born actions and messages, adds the distance and hatred
    /// updaters, and applies room parameters for QTE, shared hatred and AI.
    /// </summary>
    public void ResetLogic()
    {
        //角色逻辑

        if (m_isCanTriigerEvent && !this.isdeath)
        {
            MainThread.instance.roleManager.AddRole(this);
        }

        this.InitLogic();

        //模型大小
        this.HandelRoleSize();

        //属性Agent初始化
        this.m_attriAgent.InitBeginBattle();

        //状态 播放待机
        BaseRoleAddBuff.InitBuff(this);

        this.InitRoomData(transform.gameObject);

        // A hit distance of 0 is replaced by the collider radius times the world x scale.
        if (m_roleModel.m_beHitDistance == 0)
        {
            m_roleModel.m_beHitDistance = baseController.movectrl.GetColliderRadiu() * transform.lossyScale.x;
        }
        m_state = State.Play;

        //掉落
        ActivityDropConfig.ActivityRoleDropItem activityRoleDropItem = LevelLogicManage.instance.m_activityDropData.GetRoleDropItem(this.prototype.id);
        if (activityRoleDropItem != null)
        {
            m_percentDrop = new HpPercentDrop(activityRoleDropItem);
        }

        // The LoadEnd callback runs at most once and is then cleared. An exception inside it is
        // logged so that the rest of creation still finishes.
        try
        {
            if (this.LoadEnd != null)
            {
                this.LoadEnd(this, this.LoadEndp);
            }
            this.LoadEnd = null;
            this.LoadEndp = null;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        this.baseController.AniPlayDaijiLoop(false);
        this.AfterCreateGO();

        // 更新人物出生自动切换行为
        this.baseController.controller.ChangeToDefaultIfNotInit();

        // Attributes are finalised and refreshed before CreateHpBar, so the bar starts from the
        // refreshed values.
        m_attriAgent.AfterInit();
        m_attriAgent.ImplRefreshRoleAttribute();
        CreateHpBar();
        if (prototype.BornAiAicions != null && prototype.BornAiAicions.Length > 0)
        {
            RoleAIEvent.PlayActionList(this, prototype.BornAiAicions);
        }
        RoleMessageInit.InitRolePrototype(this, prototype);

        this.m_message.SendMessage(RoleMessageDefine.Type.Born, null);

        // Creates a new RoleDistance on each call and adds it to m_updates, together with hatred.
        // This needs m_updates, which InitNew creates.
        this.m_distances = new RoleDistance(this);
        m_updates.Add(m_distances);
        m_updates.Add(this.m_hartred);

        MonsterParam roomparam = GetRoomParamData();
        if (roomparam != null)
        {
            //触发qte一次性统一设置
            if (roomparam.m_hasTriggerQTE)
            {
                Room room = MainThread.instance.roomManager.GetCurrentRoom();
                if (room != null)
                {
                    // The QTE is forced when the level has no recorded star and the room marks the
                    // QTE as required. Otherwise it uses its default mode.
                    if (room.mMapLevelInfo.GetRecordStar() == 0 && roomparam.m_isMustTriggerQTE)
                    {
                        m_qtetrigger = new QteTrigger(this, true);
                    }
                    else
                    {
                        m_qtetrigger = new QteTrigger(this);
                    }
                }
            }
            m_hartred.SetCanShareHart(roomparam.m_isShareHart);

            if (roomparam.m_addRoleAction)
            {
                RoleAIEvent.PlayActionList(this, roomparam.m_aiActions);
            }
            if (roomparam.m_addRoleAI)
            {
                aiAgent.m_eventMgr.AddAI(roomparam.m_addRoleAIId, AIEventMgr.LoadMode.Add);
            }
            if (roomparam.m_changeRoleAI)
            {
                aiAgent.m_eventMgr.AddAI(roomparam.m_changeRoleAIId, AIEventMgr.LoadMode.Change);
            }
        }
        if (m_roomData != null)
        {
            if (m_roomData.isCreateByEditor)
            {
                MainThread.instance.roleManager.AddEditorCreateRole(this);
                LevelLogicManage.instance.m_curlogic.OnCreateRole(this);
            }
        }
        // A boss records its maximum health with the level record.
        if (prototype.IsBossType())
        {
            LevelLogicRecord.instance.m_bossMaxHp = this.max_hp;
        }

    }   

    /// <summary>
    /// The footprint component is added only once. If the first call asks for updates, a
    /// RolePathObstruct wrapping it is also added to m_updates.
    /// </summary>
    protected void AddFootPrint(bool NeedUpdate)
    {
        if (m_footprint == null)
        {
            m_footprint = this.baseController.gameObject.AddComponent<FootprintComponent3>();
            if (NeedUpdate)
            {
                m_updates.Add(new RolePathObstruct(m_footprint));
            }
        }
    }
}
