/*
 * Groups one side's roles for a battle and decides who is on the field. CreateRoleTeam picks a
 * BattleLogicBase subclass from the map's battle type. It also starts a coroutine that sets
 * IsFinish once every role has left Idle. The role methods read battleLogic.GetRoles() and make
 * switches through OnChangeRole. Deaths arrive through DeadOnePlayer, which brings in the next
 * living role and, for the player's team, ends the level when none is left. The static
 * ChangePlayerTeam rebuilds the main role when its summoner data no longer matches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class RoleBattleTeam
{
    public enum BattleType
    {
        UpDown,           /// <summary> 有上场和下场的动作</summary>
        UpAll,            /// <summary> 上场的动作覆盖下场出生的动作</summary>
        BeforeSeceltOne,  /// <summary> 上下场之前选择一个英雄 </summary>
        SeceltOne,        /// <summary> 排位赛，只选择一个英雄，无换场</summary>
        MainOne,          /// <summary> 有主角的单人模式</summary>
        ChaoShenZhiLu,    /// <summary> 超神之路 </summary>
        FriendTeam,       /// <summary> 好友组队 </summary>
        Moba
    }

    /// <summary>
    /// Assigned in CreateRoleTeam; the methods that reach the roles use it without a null check.
    /// </summary>
    public BattleLogicBase battleLogic = null;
    /// <summary>
    /// Created only for Moba battles; null otherwise.
    /// </summary>
    public MobaCampData m_mobaCampData;
    protected RoleInput m_input;

    public BattleCombo m_combo = null;
    public BattleTeamSkillMgr m_teamSkillMgr = null;

    public bool m_isMeTeam = false;

    /// <summary>
    /// False until the creation coroutine sees every role out of Idle.
    /// </summary>
    private bool m_isCreateFinish = false;

    /// <summary>
    /// 角色死亡，真正处理战斗逻辑的类
    /// </summary>
    /// <param name="role"></param>
    public void DeadOnePlayer(BaseRole role)
    {
        // Moba levels skip this handling entirely, so the role is not marked Destroy here.
        if (LevelLogicManage.instance.IsMobaLevel())
        {
            return;
        }
        battleLogic.OnDeadOneRole(role);
        // Marked Destroy after the battle logic has been told and before a replacement is chosen.
        role.m_state = IObject.State.Destroy;
        if (m_isMeTeam)
        {
            if (role == GetCurRole())
            {
                role.m_battleTeam.ChangeNextRole();
            }
            //游戏结束
            bool over = true;
            // The team is lost only when every role in the list is dead. For example, with three
            // roles and one still alive, over stays false.
            List<BaseRole> list = battleLogic.GetRoles();
            foreach (BaseRole one in list)
            {
                if (!(one.isdeath))
                {
                    over = false;
                }
            }
            if (over)
            {
                if (LevelLogicManage.instance.IsBattleState())
                {
                    // Loss is set only in the battle state and only when the current level logic
                    // does not ignore team loss. OnPlayerDead runs whenever all the roles are
                    // dead.
                    if(LevelLogicManage.instance.m_curlogic != null && LevelLogicManage.instance.m_curlogic.IsIgonreTeamLost())
                    {

                    }
                    else
                    {
                        LevelLogicManage.instance.SetState(LevelLogicManage.State.Lost);
                    }
                    
                }
                LevelLogicManage.instance.m_curlogic.OnPlayerDead();
            }
        }
        else
        {
            // Other teams only bring in the next living role.
            if (role == GetCurRole())
            {
                role.m_battleTeam.ChangeNextRole();
            }
        }
    }

    /// <summary>
    /// 获取角色切换的结果
    /// </summary>
    /// <param name="id"></param>
    /// <param name="roleid"></param>
    /// <returns></returns>
    public bool UIClickRole(int id, string roleid)
    {
        // Matches by prototype id. A matching entry that is not afterCreateAndAlive is passed over
        // and the search goes on, while Moba levels accept it anyway. Returns false when no entry
        // qualifies.
        List<BaseRole> list = battleLogic.GetRoles();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_initPrototypeId == roleid)
            {
                if (LevelLogicManage.instance.IsMobaLevel())
                {
                    BaseRole cur = GetCurRole();
                    battleLogic.OnClickSlaveUI(id, cur, list[i]);
                    return true;
                }
                else if (list[i].afterCreateAndAlive)
                {
                    BaseRole cur = GetCurRole();
                    battleLogic.OnClickSlaveUI(id, cur, list[i]);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 直接切换角色
    /// 自杀直接切换角色
    /// </summary>
    /// <returns></returns>
    public bool ChangeNextRole()
    {
        // Brings in the first role in list order that is not dead and gives it the temporary buff
        // "qiehuan_wudi". Returns false when every role is dead.
        List<BaseRole> roles = battleLogic.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            if (!roles[i].isdeath)
            {
                battleLogic.OnChangeRole(roles[i], false);
                roles[i].buffAgent.CreateAndBuffTemp("qiehuan_wudi", null);
                return true;
            }
        }
        return false;
    }
    public bool GetNextRole()
    {
        // Only reports whether any role is alive; no role is returned.
        List<BaseRole> roles = battleLogic.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            if (!roles[i].isdeath)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 获取主角
    /// </summary>
    /// <returns></returns>
    public Role GetMainRole()
    {
        return battleLogic.GetMainRole();
    }

    /// <summary>
    /// 获取当前角色
    /// </summary>
    /// <returns></returns>
    public BaseRole GetCurRole()
    {
        return battleLogic.GetCurRole();
    }

    public int GetRoleId(BaseRole role)
    {
        // Returns the role's position in the list, or -1 when it is not in the list.
        List<BaseRole> roles = battleLogic.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            if(roles[i] == role)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 当离开关卡的时候调用
    /// </summary>
    public void OnLeaveScene()
    {
        battleLogic.OnLeaveScene();
    }


    public virtual bool IsFinish()
    {
        return m_isCreateFinish;
    }

    static IEnumerator OnFinishCreateRoleTeam(RoleBattleTeam rb)
    {
        // Each role is waited on in turn, one frame per yield while it stays in Idle. IsFinish
        // stays false until all roles have left Idle; then OnFinishCreateAllRole runs once.
        rb.m_isCreateFinish = false;
        List<BaseRole> roles = rb.battleLogic.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            while (roles[i].m_state == IObject.State.Idle)
            {
                yield return 0;
            }
        }
        rb.battleLogic.OnFinishCreateAllRole();
        rb.m_isCreateFinish = true;
    }


    /// <summary>
    /// 初始化战斗系统，该逻辑回根据战斗场景的不同有上下线逻辑和不死逻辑等
    /// </summary>
    /// <returns></returns>
    public static RoleBattleTeam CreateRoleTeam(long dbid, SummonerData data, Vector3 bornPos, IObject.Team team, bool isMe = false, object para = null)
    {
        MapLevelInfo info = LevelLogicManage.instance.GetMapLevelInfo();
        RoleBattleTeam rb = new RoleBattleTeam();
        rb.m_isMeTeam = isMe;

        // BeforeSeceltOne shares the UpDown logic. An unlisted type also falls back to UpDown and
        // logs an error.
        switch (info.battleType)
        {
            case BattleType.BeforeSeceltOne:
            case BattleType.UpDown:
                rb.battleLogic = new BattleLogicUpDown(rb, dbid, data, bornPos, team, isMe);
                break;
            case BattleType.UpAll:
                rb.battleLogic = new BattleLogicUpAll(rb, dbid, data, bornPos, team, isMe);
                break;
            case BattleType.SeceltOne:
                rb.battleLogic = new BattleLogicSelectOne(rb, dbid, data, bornPos, team, isMe);
                break;
            case BattleType.MainOne:
                rb.battleLogic = new BattleLogicMainOne(rb, dbid, data, bornPos, team, isMe);
                break;
            case BattleType.ChaoShenZhiLu:
                rb.battleLogic = new BattleLogicChaoShenZhiLu(rb, dbid, data, bornPos, team, isMe, para);
                break;
            case BattleType.FriendTeam:
                rb.battleLogic = new BattleLogicFriendTeam(rb, dbid, data, bornPos, team, isMe);
                break;
            case BattleType.Moba:
                rb.battleLogic = new BattleLogicMoba(rb, dbid, data, bornPos, team, isMe);

                rb.m_mobaCampData = new MobaCampData();
                rb.m_mobaCampData.SetCampTeam(rb);
                break;
            default:
                rb.battleLogic = new BattleLogicUpDown(rb, dbid, data, bornPos, team, isMe);
                Debuger.LogError("战斗模式出错 roomId = " + info.roomId);
                break;
        }
        rb.m_combo = new BattleCombo();

        // Set after construction, so the battle type is not yet set while the logic constructors
        // run.
        rb.battleLogic.m_battletype = info.battleType;
        rb.m_teamSkillMgr = new BattleTeamSkillMgr(rb);

        // IsFinish reports false until this coroutine completes.
        MainThread.instance.StartCoroutine(OnFinishCreateRoleTeam(rb));
        return rb;
    }

    public void BattleInit()
    {
        if (GetMainRole() == null)
        {
            Debuger.LogError("角色应该是要实例化的");
        }

        List<BaseRole> roles = battleLogic.GetRoles();

        UISlaveManage.instance.Init(roles);

        // An index past the end falls back to the first role and logs an error; for example, index
        // 3 with three roles becomes 0.
        int index = battleLogic.GetFirstRoleIndex();

        if (index >= roles.Count)
        {
            index = 0;
            Debuger.LogError("英雄下标出错");
        }
        BaseRole role = roles[index];

        battleLogic.OnChangeRole(role, true);

        // The HUD head, HP and MP are filled from the role just brought in.
        MainThread.instance.nguiManager.battleAgent.SetHead(role.prototype.iconCircle);
        MainThread.instance.nguiManager.battleAgent.SetHp(role.hp, role.max_hp);
        MainThread.instance.nguiManager.battleAgent.SetMp(role.m_mp, role.max_mp, true);
    }

    public void BattleContinue()
    {
        List<BaseRole> roles = battleLogic.GetRoles();

        foreach (BaseRole r in roles)
        {
            // Every role is reset; then the first role in the list is brought in and made to cast
            // "role_reborn".
            r.ResetBattle();
        }

        battleLogic.OnChangeRole(roles[0], false);
        UISlaveManage.instance.Init(roles);
        battleLogic.GetCurRole().skillAgent.ForceSkill("role_reborn", null, null);
    }

    /// <summary>
    /// 其他情况下增加攻击比例
    /// </summary>
    /// <param name="percent"></param>
    public void AddBattleAttributeMul(int percent)
    {
        List<BaseRole> roles = battleLogic.GetRoles();

        string param = "";

        foreach (BaseRole role in roles)
        {
            // Each role gets its own buff instance with an unlimited NoStop duration. Every "%" in
            // the prototype's original parameter string becomes the percent followed by "%", so 20
            // turns "%" into "20%". HP and MP are recomputed after the buff is added.
            Buff buff = MainThread.instance.buffManager.CreateBuff("xiaolong_buff", null);
            param = buff.prototype.GetParaOriginal().Replace("%", percent + "%");
            buff.SetParam(param);
            buff.SetTimeLen(float.MaxValue, BuffPrototype.DestroyType.NoStop);
            role.buffAgent.AddBuff(buff, null);
            role.m_attriAgent.ReSetHPMP();
        }
    }

    /// <summary>
    /// 添加战斗中的buff
    /// </summary>
    /// <param name="buff"></param>
    public void AddBattleBuff(string buffid)
    {
        // An empty id, or one the buff manager cannot create, does nothing. Otherwise the one
        // created buff object is passed to every role's AddBuffBattle.
        if (string.IsNullOrEmpty(buffid))
        {
            return;
        }
        Buff buff = MainThread.instance.buffManager.CreateBuff(buffid, null);
        if (buff == null)
        {
            return;
        }
        List<BaseRole> roles = battleLogic.GetRoles();
        foreach (BaseRole role in roles)
        {
            role.buffAgent.AddBuffBattle(buff);
        }
    }

    /// <summary>
    /// Set only while a replacement main role is loading; a second ChangePlayerTeam waits for it to
    /// clear.
    /// </summary>
    static bool s_changePlayer = false;
    public static IEnumerator ChangePlayerTeam(System.Action callback)
    {
        if (s_changePlayer)
        {
            Debuger.LogError("多次调用切换角色");
            while (s_changePlayer)
            {
                yield return 0;
            }
        }
        RoleBattleTeam battleTeam = MainThread.instance.roleManager.battlePlayer.m_battleTeam;
        Role oldRole = battleTeam.GetMainRole();

        SummonerData data = oldRole.m_roledata.summonerData;
        // The main role is rebuilt only when its prototype id or current fashion differs from the
        // summoner data; otherwise only the callback runs.
        if (oldRole.m_initPrototypeId != data.roleData.roleid
            || oldRole.m_curFashion != data.roleData.GetCurFashion())
        {
            Role role = Role.Create(oldRole.dbid, data.roleData, oldRole.transform.position, Quaternion.identity, IObject.Team.Friend, true, true);
            role.m_teamFlg = BaseRole.TeamFlg.MeTeam;
            role.m_createTitleName = false;
            role.m_battleTeam = battleTeam;

            s_changePlayer = true;
            while (!role.isCreate)
            {
                yield return 0;
            }
            s_changePlayer = false;
            List<BaseRole> roles = battleTeam.battleLogic.GetRoles();
            battleTeam.battleLogic.OnChangeRole(role, true);
            // The new role takes slot 0 of the list, and the old role's object is destroyed after
            // the switch.
            roles[0] = role;
            AssetsUnLoadLite.Destroy(oldRole.transform.gameObject);
        }

        // The callback runs whether or not a new role was built.
        if (callback != null)
        {
            callback();
        }
    }

    public void TestChange(string id)
    {
        if (MainThread.instance.roleManager.battlePlayer.transform == null)
        {
            return;
        }
        List<BaseRole> roles = battleLogic.GetRoles();
        // With an id, a new role of that id is built from the main role's summoner data to replace
        // the current role. It joins the list, slave-skill entries that point at the old role are
        // repointed to it, and the old role leaves the list. TestGMCreateSlaveEnd finishes the
        // switch once loading ends.
        if (!string.IsNullOrEmpty(id))
        {
            //为手下技能特殊处理
            Role main = GetMainRole();
            Role old = (Role)GetCurRole();
            SummonerData data = main.m_roledata.summonerData;
                RoleData rdata = new RoleData(data);
                rdata.SetRoleId(id);
                Role role = Role.Create(old.dbid, rdata, old.transform.position, Quaternion.identity, IObject.Team.Friend, true, true);
                role.m_teamFlg = BaseRole.TeamFlg.MeTeam;
                role.m_createTitleName = false;
                role.SetLoadEnd(TestGMCreateSlaveEnd, null);
                role.m_battleTeam = this;
                roles.Add(role);
                for (int index = 0; index < UISlaveManage.slaveSkills.Count; index++)
                {
                    if (UISlaveManage.slaveSkills[index].m_role == old)
                    {
                        UISlaveManage.slaveSkills[index].m_role = role;
                        UISlaveManage.slaveSkills[index].m_roleid = id;
                    }
                }
                roles.Remove(old);

        }
        else
        {
            // Without an id, the list is cycled: with three roles and m_testcnt at 2, the next
            // index is 0.
            m_testcnt = (m_testcnt + 1) % roles.Count;
            battleLogic.OnChangeRole(roles[m_testcnt], false);
        }
    }

    int m_testcnt = 0;
    void TestGMCreateSlaveEnd(IObject role, object p)
    {
        // Brings in the last list entry, the role that TestChange appended, then destroys the
        // object of the role that was current before the switch.
        List<BaseRole> roles = battleLogic.GetRoles();
        BaseRole old = battleLogic.GetCurRole();
        battleLogic.OnChangeRole(roles[roles.Count - 1], false);
        AssetsUnLoadLite.Destroy(old.transform.gameObject);
    }
}
