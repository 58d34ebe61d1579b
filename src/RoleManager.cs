/*
 * Loads two CSV tables (per-level experience costs and hero prototypes) into lookup maps, and
 * keeps the registry of live battle roles. InitRoleAttribute fills the level maps, and the
 * experience helpers read them. InitHero fills the hero maps, and the GetHero helpers read those.
 * Created roles enter through AddRole into both the objid dictionary and the ordered roleList.
 * They leave through RemoveNoDestroy, which adjusts the enemy counter, and are torn down through
 * ImplRemoveRole. UpdateAllRole walks the same dictionary each frame to budget per-role updaters.
 */
using Csv;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleManager
{
    /// <summary>
    /// Several members share values: TELEPROTER, EXTRA_OBJ and DISPEL are all 100, and SUMMONER
    /// equals ROLE. CreateRoleByPrototype refuses any value of 100 or more, which includes NULLTYPE
    /// (201).
    /// </summary>
    public enum RoleCategory
    {
        NULLTYPE = 201,//空类型，（仙二的新手村里面的大厅BOSS，大厅老板，是无碰撞体的，上不去）

        ROLE = 0,
        SLAVE = 1,//小兵
        MONSTER = 2,
        BOSS = 3,
        SCENEAGUMENTATION = 4,
        EXTRA_ROLE = 5,     //角色特殊逻辑Npc
        ELITE = 6,               // 精英怪

        BATTLE_OBJ = 7,  // 战斗中提供buff的物件

        EXTRA_OBJ = 100,
        TELEPROTER = 100,
        OBSTACLES = 101,//障碍物类型
        DECORATE_ANIMAL = 103, //装饰物///  // 地块类型解耦出：把有复杂逻辑但是不是战斗相关配成动物装饰物，例如刷新有概率，每段时间会动
        OBSTACLES_ENEMY = 104,
        CITY_NPC = 200,
        SUMMONER = ROLE, // the player's heroes
        DISPEL = EXTRA_OBJ, // from here on scene objects, no level progress

    }

    public Dictionary<int, int> upgradeExp = new Dictionary<int, int>(); //角色经验表
    public List<int> exps = new List<int>();//总经验表
    public Dictionary<int, int> upgradeExpRate = new Dictionary<int, int>(); // 升级经验倍率表
    public Dictionary<string, HeroPrototype> heroPrototypes = new Dictionary<string, HeroPrototype>();                        //角色原型表
    public Dictionary<string, HeroPrototype> heroPrototypesByOrdersId = new Dictionary<string, HeroPrototype>();                        //角色原型表
    public SortedList<int, HeroPrototype> HeroSortList = new SortedList<int, HeroPrototype>(new IntComparer());

    private static Transform npcRoot;

    /// <summary>
    /// Numbers 7 to 99 and any non-numeric text give NULLTYPE, so "7" does not yield BATTLE_OBJ.
    /// Any other integer is cast as is, even one with no member: "3" gives BOSS, "101" gives
    /// OBSTACLES, "102" gives an unnamed value.
    /// </summary>
    public static RoleCategory SwitchRoleCategory(string text)
    {

        int category = 0;
        if (int.TryParse(text, out category))
        {
            //100以上是模型
            if (category >= 7 && category < 100)
            {
                return RoleCategory.NULLTYPE;
            }
        }
        else
        {
            return RoleCategory.NULLTYPE;
        }

        return (RoleCategory)category;
    }

 
    public void InitRoleAttribute()
    {

        // upgradeExpRate is not cleared, so on a reload the rates from the first load stay for
        // every level already present.
        upgradeExp.Clear();

        CsvReader csv = new CsvReader();
        csv.LoadURL("Data/Config/role/CharacterAttr.csv", ',', false, true);

        int index = 0;
        string name = string.Empty;
        int level = 0;
        int needExp = 0;
        int expRate = 0;

        for (int y = 0; y < csv.getYCount(); y++)
        {
            var attr = new ComAttribute();
            index = 0;
            name = csv.getStr(y, index++);
            level = int.Parse(csv.getStr(y, index++));
            needExp = int.Parse(csv.getStr(y, index++));
            expRate = int.Parse(csv.getStr(y, index++));

            // When a level appears in several rows, the first row's values are kept for both maps.
            if (!upgradeExpRate.ContainsKey(level))
            {
                upgradeExpRate.Add(level, expRate);
            }
            if (!upgradeExp.ContainsKey(level))
            {
                upgradeExp.Add(level, needExp);
            }
        }

        // exps[i-1] is the running sum of costs for levels 1..i. For example, costs 100, 150 and
        // 200 give [100, 250, 450]. The levels must run from 1 to Count without gaps, or the
        // indexer throws KeyNotFoundException.
        exps.Clear();
        for (int i = 1; i <= upgradeExp.Count; i ++)
        {
            exps.Add(i == 1 ? upgradeExp[i] : exps[exps.Count - 1] + upgradeExp[i]);
        }
    }

    public void InitHero()
    {
        // All three hero maps are rebuilt from scratch, so calling this again drops any prototype
        // missing from the new file.
        HeroSortList.Clear();
        heroPrototypesByOrdersId.Clear();
        heroPrototypes.Clear();
        CsvReader csv = new CsvReader();
        csv.LoadURL("Data/Config/role/Hero.csv", ',', false, true);
        string id = string.Empty;
        HeroPrototype hp;
        // Columns are read left to right with a running index. The bare index++ steps skip columns
        // that are not read.
        for (int i = 0; i < csv.getYCount(); i++)
        {
            int index = 0;
            hp = new HeroPrototype();
            hp.unLockMaterialList = new List<string>();
            hp.csvID = csv.getInt(i, index++, 0);
            id = csv.getStr(i, index++);
            hp.roleId = id;
            index++;
            hp.modelName = csv.getStr(i, index++);
            index++;
            hp.description = csv.getStr(i, index++);
            hp.featureList = csv.getStr(i, index++).Split(',');
            hp.unLockType = csv.getStr(i, index++);
            // Empty entries are dropped, so an empty cell or a trailing comma adds no material.
            // featureList above keeps its empty entries.
            string[] unLockMaterials = csv.getStr(i, index++).Split(',');
            for (int j = 0; j < unLockMaterials.Length; j++)
            {
                if (string.IsNullOrEmpty(unLockMaterials[j]))
                {
                    continue;
                }

                hp.unLockMaterialList.Add(unLockMaterials[j]);
            }

            // For a duplicate roleId, the first row stays in the maps. The later row is still
            // parsed and may still enter heroPrototypesByOrdersId.
            if (!heroPrototypes.ContainsKey(id))
            {
                heroPrototypes.Add(id, hp);
                HeroSortList.Add(hp.csvID,hp);
            }
            // The fields below are set after hp has been stored. The maps hold the same object, so
            // they see these values.
            StrSplit sl = new StrSplit(csv.getStr(i, index++), ',');
            for (int y = 0; y < sl.count; y++)
            {
                hp.slaveGroups.Add(sl.getInt(y, -1));
            }
            hp.fightSpritId = csv.getInt(i, index++, -1);
            hp.isExtract = csv.getInt(i, index++, -1) == 1 ? true : false;
            string[] v = csv.getStr(i, index++).Split(',');
            // The loop stops one short of the split length, so the text after the last comma is
            // never parsed.
            for (int z = 0; z < v.Length - 1; z++)
            {
                hp.recommendEquipId[z] = int.Parse(v[z]);
            }
            index ++;
            hp.lockDesc = csv.getStr(i, index++);
            // An unreadable or empty cell gives a multiplier of 1.0.
            hp.hartMul = csv.getFloat(i,index++, 1.0f);
            hp.nameSpri = csv.getStr(i, index++);
            hp.ordersId = csv.getStr(i, index++);
            {
                // The first hero with a given ordersId keeps it. Later ones are only logged.
                if (!heroPrototypesByOrdersId.ContainsKey(hp.ordersId))
                {
                    heroPrototypesByOrdersId.Add(hp.ordersId, hp);    
                }
                else
                {
                    Debuger.LogError("配置对应的号令ID有重复");
                }
            }
            // Only the exact text "1" makes sex false. Any other value, including an empty cell,
            // makes it true.
            hp.sex = csv.getStr(i, index++) != "1";
            hp.heroMiddleHead = csv.getStr(i, index++);
        }
    }

    public HeroPrototype GetHeroPrototype(string roleID)
    {
        HeroPrototype hp = null;
        if (heroPrototypes.TryGetValue(roleID, out hp))
        {
            return hp;
        }
        return null;
    }

    public HeroPrototype GetHeroPrototypeByOrdersId(string ordersId)
    {
        HeroPrototype hp = null;
        if (heroPrototypesByOrdersId.TryGetValue(ordersId, out hp))
        {
            return hp;
        }
        return null;
    }

    #region 经验值处理
    //获取当前等级的经验值
    public int GetLevelNeedExp(int lv)
    {
        // Level 0 costs nothing, which is what lets GetLevel step up from 0. Any other level
        // missing from the table throws.
        if (lv == 0)
        {
            return 0;
        }
        return upgradeExp[lv]; 
    }
    //获取总经验值
    public int GetTotalNeedExp(int lv)
    {
        // Gives the total experience spent to reach lv from level 1. With costs 100 and 150, lv 3
        // returns exps[1] = 250, and levels 0 and 1 return 0.
        if (lv <= 1)
        {
            return 0;
        }
        return exps[lv - 2];
    }

    /// <summary>
    /// 获取对应的等级
    /// </summary>
    /// <param name="exp">当前的经验</param>
    /// <returns></returns>
    public int GetLevel(int oldLv, int exp)
    {
        // Subtracts each level's cost from exp in turn until it goes negative. Example: oldLv 1,
        // exp 260, costs 100 and 150 gives level 3. If oldLv is 0 and exp >= 0, the first step
        // subtracts 0 and the loop moves on to level 1. The result stops at the last configured
        // level.
        while (true)
        {
            exp -= GetLevelNeedExp(oldLv);
            if (exp < 0 || !upgradeExp.ContainsKey(oldLv + 1))
            {
                break;
            }
            oldLv++;
        }
        return oldLv;
    }
    /// <summary>
    /// 获取经验对应的比率
    /// </summary>
    /// <param name="exp"></param>
    /// <returns></returns>
    public float GetRate(int lv, int exp)
    {
        // With a level cost of 150 and exp 75, this returns 0.5. At level 0 the cost is 0, so
        // float division gives Infinity, or NaN when exp is 0.
        return (float)exp / (float)GetLevelNeedExp(lv);
    }
    #endregion

    public string GetHeroDetailisImg(string roleId)
    {
        if (heroPrototypes.ContainsKey(roleId))
        {
            // Returns the prototype's ToString() result, not a stored image field.
            return heroPrototypes[roleId].ToString();
        }

        return string.Empty;
    }

    public string GetHeroModdleHead(string roleId)
    {
        HeroPrototype hp = null;
        if (heroPrototypes.TryGetValue(roleId, out hp))
        {
            return hp.heroMiddleHead;
        }
        return string.Empty;
    }

    static int s_roleId = -1;
    /// <summary>
    /// 用来创建obj的
    /// </summary>
    public static int getCreateId
    {
        // Yields -2, -3, … down to -5000, then -1, then -2 again. Ids repeat every 5000 calls, and
        // the values never reach zero or above.
        get { s_roleId--; if (s_roleId < -5000) s_roleId = -1; return s_roleId; }
    }

  
    public static Transform GetNpcRoot()
    {
        // Unity's null check is also true for a destroyed Transform, so the root is looked up
        // again after a scene unload.
        if (npcRoot == null)
        {
            npcRoot = PackTool.SceneDestroy.GetTran("[NpcRoot]");
        }
        return npcRoot;
    }

    public static BaseRole CreateRole(string prototypeId, IObject.Team team)
    {
        var p = RolePrototype.Get(prototypeId);
        if (p == null)
        {
            Debuger.LogError("CreateRole Error! prototypeId:" + prototypeId);
            return null;
        }
        return CreateRoleByPrototype(p,team);
    }

    public static BaseRole CreateRoleByPrototype(RolePrototype p, IObject.Team team)
    {
        if (p == null)
        {
            return null;
        }

        // Scene objects (100 and above) and NULLTYPE are never built here, and the caller gets
        // null.
        if ((int)p.category >= (int)RoleCategory.EXTRA_OBJ)
        {
            return null;
        }
        // The current level logic must exist before any branch runs, even for EXTRA_ROLE, which
        // does not use the room.
        Room room = LevelLogicManage.instance.m_curlogic.mRoom;
        if (p.category == RoleCategory.SCENEAGUMENTATION)
        {
            return new SceneAgumentation(p, room, team);
        }
        else if (p.category == RoleCategory.EXTRA_ROLE)
        {
            return ExtraRoleManage.CreateExtraObject(p,team);
        }
        else
        {
            return Npc.Create(p, room, team);
        }
    }

    /// <summary>
    /// Keyed by objid. It holds the same roles as roleList, and AddRole and RemoveNoDestroy keep
    /// the two in step.
    /// </summary>
    private Dictionary<long, BaseRole> roles = new Dictionary<long, BaseRole>();

    private List<BaseRole> roleList = new List<BaseRole>();

    private List<BaseRole> m_createRoles = new List<BaseRole>();

    /// <summary>
    /// Incremented in AddRole and decremented in RemoveNoDestroy, only for roles that pass IsEnemy
    /// at that moment.
    /// </summary>
    private int m_enemyCnt;

    private List<IObject> noInstanceObjects = new List<IObject>();

    public Npc GetRandomNpc()
    {
        var ls = new List<Npc>();
        Npc npc = null;
        foreach (var v in roles.Values)
        {
            npc = v as Npc;
            // Only Npc instances that still have a transform are candidates. The int overload of
            // Random.Range excludes its max, so every index has an equal chance.
            if (npc != null && npc.transform != null)
            {
                ls.Add(npc);
            }
        }
        if (ls.Count == 0)
        {
            return null;
        }
        return ls[UnityEngine.Random.Range(0, ls.Count)];
    }

    // 场景寻路中获得bornPoint
    public void SetPlayerPosition(Vector3 pos,Vector3 dir)
    {
        if (battlePlayer != null && battlePlayer.transform != null)
        {

            battlePlayer.SetGroundPosition(pos);
            // The born point is read back after SetGroundPosition, so it records the grounded
            // position, not the raw pos.
            battlePlayer.bornPoint = battlePlayer.transform.position;
            battlePlayer.transform.eulerAngles = dir;
            MainThread.instance.m_cameraCtrl.SetMe(battlePlayer,false);
        }
        else Debuger.LogError("设置摄像机主角出错 ");
    }

    public Role battlePlayer
    {
        get { return m_player; }
    }

    /// <summary>
    /// 重新触发待机动作，如果在待机中要排斥掉。
    /// </summary>
    public void PlayerForceDaiji()
    {
        var role = this.m_player;
        if (role == null || role.baseController == null)
        {
            return;
        }

        try
        {
            // While a skill is playing, only an active additive state is exited. Otherwise idle is
            // forced unless the additive state is already the idle controller. Any exception is
            // logged and swallowed.
            if (role.skillAgent.SkillEffecting())
            {
                if (role.baseController.controller.GetAddStateName() != "null")
                {
                    role.baseController.controller.ImplExitAddController();
                }
            }
            else if (role.baseController.controller.GetAddStateName() != ControllerAgent.GetMeDaijiController())
            {
                role.baseController.controller.ForceMeDaiji();
            }
        }
        catch (Exception ex)
        {
            Debuger.LogException(ex);
        }
    }

    public void AddNoInstanceObject(IObject obj, bool isAdd)
    {
        // Adding does not check for duplicates. Removing takes out one occurrence.
        if (isAdd)
        {
            noInstanceObjects.Add(obj);
        }
        else
        {
            if (noInstanceObjects.Contains(obj))
            {
                noInstanceObjects.Remove(obj);
            }
        }
    }

    public List<BaseRole> GetAllRolesExceptMe()
    {
        List<BaseRole> ls = new List<BaseRole>();
        foreach (var v in roles)
        {
            // Only roles in Play state are returned, so roles still being created or already
            // destroyed are left out.
            if (!v.Value.m_isMe && v.Value.m_state == IObject.State.Play)
            {
                ls.Add(v.Value);
            }
        }
        return ls;
    }

    public List<BaseRole> GetAllRoleByFlag(string flag)
    {
        List<BaseRole> ls = new List<BaseRole>();
        foreach (var v in roles)
        {
            if (v.Value.m_state == IObject.State.Play && v.Value.HasFlag(flag))
            {
                ls.Add(v.Value);
            }
        }
        return ls;
    }

    Role m_player;

    public BaseRole GetRoleByName(string name)
    {
        // Scans roleList in insertion order and returns the first role whose summoner name
        // matches.
        for (int i = 0; i < roleList.Count; i++)
        {
            if (roleList[i].summonerData != null && roleList[i].summonerData.name == name)
            {
                return roleList[i];
            }
        }
        return null;
    }

    public BaseRole GetRoleByDBID(long dbid)
    {
        for (int i = 0; i < roleList.Count; i++)
        {
            if (roleList[i].dbid == dbid)
            {
                return roleList[i];
            }
        }
        return null;
    }

    public BaseRole GetRoleByProtoId(string id)
    {
        for (int i = 0; i < roleList.Count; i++)
        {
            var r = roleList[i];

            if (r.prototype.id == id && r.m_state == IObject.State.Play)
            {
                return r;
            }
        }
        return null;
    }
    public List<BaseRole> GetRolesByProtoId(string id)
    {
        var ls = new List<BaseRole>();
        for (int i = 0; i < roleList.Count; i++)
        {
            var r = roleList[i];

            if (r.prototype.id == id && r.m_state == IObject.State.Play)
            {
                ls.Add(r);
            }
        }
        return ls;
    }

    public bool HasEnemyBoss()
    {
        for (int i = 0; i < roleList.Count; i++)
        {
            BaseRole role = roleList[i];
            if (role != null && role.afterCreateAndAlive)
            {
                if (IsEnemy(role))
                {
                    // Only live enemy roles count, and IsEnemy excludes props.
                    if (role.prototype.IsBossType() || role.prototype.IsJurenBoss())
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 编辑器专用.
    /// </summary>
    /// <returns></returns>
    public List<BaseRole> GetRoles()
    {
        // Returns the live list itself, so changes made by the caller alter the registry.
        return roleList;
    }

    public List<BaseRole> GetEditorCreateRoles() {
        return m_createRoles;
    }

    public List<BaseRole> GetEditorCreateBossRoles() {

        var roles = new List<BaseRole>();
        foreach (var v in m_createRoles) {
            if (v.prototype.category == RoleCategory.BOSS) {
                roles.Add(v);
            }
        }
        return roles;
    }

    public void AddEditorCreateRole(BaseRole role) {
        m_createRoles.Add(role);
    }

    public void AddRole(BaseRole br)
    {
        {
            // A non-main member of a battle team with a taken objid is ignored silently. In every
            // other clash, the clash is logged, the old entry is removed and the role gets a fresh
            // negative id.
            if (roles.ContainsKey(br.objid))
            {
                if (br.m_battleTeam != null && br != br.m_battleTeam.GetMainRole())
                {
                    return;
                }
                Debuger.LogError("重复添加id:" + br.objid + " name=" + br.name);
                // The role's dbid is passed in here. RemoveObjId drops the dictionary key equal to
                // that value and the first list entry with the same dbid.
                RemoveObjId(br.dbid);
                br.objid = getCreateId;
            }
        }

        // Counted before insertion, and still counted when the role is already in roleList and the
        // method returns early.
        if (IsEnemy(br))
        {
            m_enemyCnt++;
        }


        roles.Add(br.objid, br);

        if (roleList.Contains(br))
        {
            Debuger.LogError("角色管理列表重复添加角色，id=" + br.objid + " name=" + br.name);
            return;
        }

        roleList.Add(br);
    }

    /// <summary>
    /// The list is matched on dbid, not objid, and only the first match is removed.
    /// </summary>
    private void RemoveObjId(long objid)
    {
        roles.Remove(objid);
        for (int i = 0; i < roleList.Count; i++)
        {
            var r = roleList[i];
            if (r.dbid == objid)
            {
                roleList.Remove(r);
                return;
            }
        }
    }
    private bool RemoveRoleById(long id)
    {
        BaseRole v = null;
        if (roles.TryGetValue(id, out v))
        {
            if (v != null)
            {
                ImplRemoveRole(v);
                return true;
            }
        }
        return false;
    }

    public void RemoveRole(BaseRole role)
    {
        // A registered role is torn down inside RemoveRoleById and then passes through
        // ImplRemoveRole again. The second pass finds nothing in the maps, so the counters change
        // once. An unregistered role is still torn down by the second call.
        RemoveRoleById(role.objid);
        ImplRemoveRole(role);
    }

    private void ImplRemoveRole(BaseRole role)
    {
        // Unregistering comes first, so the enemy counter and dead count update before the room
        // and controller teardown.
        RemoveNoDestroy(role);
        if (MainThread.instance.roomManager.GetCurrentRoom() != null)
        {
            MainThread.instance.roomManager.GetCurrentRoom().Remove(role, false);
        }
        if (role.baseController != null)
        {
            role.baseController.OnDestroyRole();
        }
        role.DestroyHUD();
        // The GameObject is destroyed only when m_logic.OnDestroy() returns true. The state
        // becomes Destroy in every case.
        if (role.transform != null && role.m_logic != null && role.m_logic.OnDestroy())
        {
            UnityEngine.Object.Destroy(role.transform.gameObject);
        }
        role.m_state = IObject.State.Destroy;
    }

    /// <summary>
    /// 不销毁的移除
    /// </summary>
    /// <param name="role"></param>
    public void RemoveNoDestroy(BaseRole role)
    {
        if (roles.ContainsKey(role.objid))
        {
            // Counters change only for a registered role, so removing the same role twice counts
            // one enemy death.
            if (IsEnemy(role))
            {
                m_enemyCnt--;
                LevelLogicRecord.instance.m_enemyDeadCnt++;
            }
            roles.Remove(role.objid);
            roleList.Remove(role);
        }
    }

    bool IsEnemy(BaseRole role)
    {
        // Props on the enemy team are excluded, so they never count toward IsEnemyExist.
        return role.m_team == IObject.Team.Enemy && !role.IsProp();
    }

    public bool IsEnemyExist()
    {
        return m_enemyCnt > 0;
    }

    public void ClearAll()
    {
        // Values are copied first because ImplRemoveRole removes entries from roles, and changing
        // a Dictionary during foreach throws.
        List<BaseRole> remove = new List<BaseRole>();
        foreach (var v in roles.Values)
        {
            remove.Add(v);
        }
        foreach (var v in remove)
        {
            ImplRemoveRole(v);
        }

        foreach (var v in noInstanceObjects)
        {
            // The player may also sit in noInstanceObjects. It is the only entry not marked
            // Destroy.
            if (v != battlePlayer)
            {
                v.m_state = IObject.State.Destroy;
            }
        }
        noInstanceObjects.Clear();

        m_createRoles.Clear();

        roles.Clear();
        roleList.Clear();

        // Clears each battle role data's link to its BaseRole, so nothing points at roles that
        // were just torn down.
        if (GameData.instance.summoner != null) {
            foreach (var v in GameData.instance.summoner.GetBattleRoleData()) {
                v.role = null;
                v.m_attriAgent.SetRole(null);
            }
        }
    }

    public void ClearRoleEnemy()
    {
        List<BaseRole> remove = new List<BaseRole>();
        foreach (var v in roles.Values)
        {
            // Uses the role's own IsEnemy against the player, not the team check above, and prop
            // roles are skipped below.
            if (!v.IsEnemy(m_player))
            {
                continue;
            }
            remove.Add(v);
        }
        var room = MainThread.instance.roomManager.GetCurrentRoom();
        foreach (var v in remove)
        {
            if (v is PropRole)
            {
                continue;
            }
            // Enemies are unregistered and handed to the room's dead handling. ImplRemoveRole is
            // not called, so their GameObjects are not destroyed here.
            RemoveNoDestroy(v);
            if (room != null)
            {
                room.RemoveWithDead(v);
            }
        }

        foreach (var v in noInstanceObjects)
        {
            if (v != battlePlayer)
            {
                v.m_state = IObject.State.Destroy;
            }
        }
        noInstanceObjects.Clear();
    }

    public void SetAllNull()
    {
        try
        {
            List<BaseRole> remove = new List<BaseRole>();
            foreach (var v in roles.Values)
            {
                if (v.afterCreateAndAlive)
                {
                    remove.Add(v);
                }
            }
            // Alive roles are switched to the "空" controller and given the idle loop call. An
            // exception from one role skips the remaining roles and the clearing of
            // noInstanceObjects.
            foreach (var v in remove)
            {
                v.baseController.controller.ForceChangeController("空", null);
                v.baseController.AniPlayDaijiLoop(false);
            }

            foreach (var v in noInstanceObjects)
            {
                if (v != battlePlayer)
                {
                    v.m_state = IObject.State.Destroy;
                }
            }
            noInstanceObjects.Clear();
        }
        catch (Exception e)
        {
            Debuger.LogException(e);
        }
    }
    public List<IObject> GetNoInstanceObjects()
    {
        return noInstanceObjects;
    }

    /// <summary>
    /// 每帧被调用
    /// </summary>
    public void UpdateAllRole()
    {
        // The main city runs no role updaters at all.
        if (roles.Count == 0 || LevelLogicManage.instance.IsMainCity())
        {
            return;
        }

        RoleUpdateBase maxPassToUpdate = null;
        float maxTime = 0;
        // Counts overdue updaters run this frame, capped at five.
        int harastic = 0;
        foreach (var v in roles)
        {
            var role = v.Value;
            if(!role.afterCreateAndAlive) continue;
            var remove = role.m_updates;
            for (int j = 0; j < remove.Count; j++)
            {
                RoleUpdateBase v2 = remove[j];
                if (v2.IsNeedUpdate())
                {
                    float passTime = v2.timePass;
                    // Updaters with a negative elapsed time are skipped this frame.
                    if (passTime < 0)
                    {
                        continue;
                    }
                    // An updater past its updateMaxInterval runs at once while the cap allows.
                    // After the cap, overdue updaters compete with the rest for the single extra
                    // slot. For example, with seven overdue updaters, the first five in dictionary
                    // order run, and the one of the last two that waited longer runs at the end.
                    if (passTime > v2.updateMaxInterval && harastic < 5)
                    {
                        harastic++;
                        v2.Update();
                    }
                    else if (passTime > maxTime)
                    {
                        maxPassToUpdate = v2;
                        maxTime = passTime;
                    }
                }
            }
        }
        if (maxPassToUpdate != null)
        {
            // At most six updaters run per frame: five overdue ones plus the longest-waiting one.
            maxPassToUpdate.Update();
        }
    }

    public void SetBattlePlayer(Role role)
    {
        // m_player is read by battlePlayer, PlayerForceDaiji and ClearRoleEnemy. It is not added
        // to roles here.
        m_player = role;
    }
}
