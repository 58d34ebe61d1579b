/*
 * Holds the state of one level run: the map level record, its scene logic and every object spawned
 * into it. Reset installs the level record, and InitSceneLogic loads the level's XML logic and
 * resets the scene logic against this room. The scene getters prefer values from that config and
 * fall back to the level record. AddMonster indexes each created object twice: in mObjList by
 * object id and in m_roleIDObjDict by prototype id. Counts and queries read mObjList, while the ID
 * lookups read the other index. Release empties all of it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 1关卡信息， 副本
/// </summary>
public class Room
{
    /// <summary>
    /// Start of the run in logic time, set by Reset.
    /// </summary>
    private float mCreateTime;  //开始时间
    
    /// <summary>
    /// mapLevel原始数据表信息
    /// </summary>
    public MapLevelInfo mMapLevelInfo { get; protected set; }
    /// <summary>
    /// 关卡逻辑
    /// </summary>
    public SceneLogic mSceneLogic { get; protected set; }

    public int GetTotalTime()
    {
        // -1 in the logic config means no override, so the level record's time limit applies; a
        // config value of 90.7 would return 90.
        if(mSceneLogic.mConfig.totalTime != -1)
        {
            return (int)mSceneLogic.mConfig.totalTime;
        }
        return mMapLevelInfo.timeLimit;
    }

    /// <summary>
    /// Clears every index and releases the scene logic, but keeps the SceneLogic instance so
    /// InitSceneLogic can reset and reuse it.
    /// </summary>
    public void Release()
    {
        SingletonMonoBehaviour<GlobalRemotePlayer>.Instance.Release();
        mCreateTime = 0;
        mMapLevelInfo = null;
        mReviveData = null;
        MeBornIndex = 0;
        mObjList.Clear();
        m_roleIDObjDict.Clear();
        mSceneList.Clear();
        m_trapRoles.Clear();
        if (mSceneLogic != null)
            mSceneLogic.Release();
    }


    /// <summary>
    /// Objects by objid; Remove and RemoveWithDead take entries out of this map only.
    /// </summary>
    private Dictionary<long, IObject> mObjList = new Dictionary<long, IObject>();

    /// <summary>
    /// Objects grouped by prototype id in spawn order. Entries stay until Release, so readers skip
    /// objects without a transform or not created.
    /// </summary>
    private Dictionary<string, List<IObject>> m_roleIDObjDict = new Dictionary<string, List<IObject>>();
    private List<IObject> mSceneList = new List<IObject>();
    /// <summary>
    /// Every spawned TrapRole, appended by RecordAllObjects.
    /// </summary>
    private List<BaseRole> m_trapRoles = new List<BaseRole>();

    public string GetSceneRes()
    {
        if (mSceneLogic != null)
        {
            // A config resource id wins only if non-empty; otherwise the level record's scene id
            // is used, and with neither an empty string is returned.
            if (mSceneLogic.mConfig != null
                && !string.IsNullOrEmpty(mSceneLogic.mConfig.SceneResid))
            {
                return mSceneLogic.mConfig.SceneResid;
            }
        }

        if (mMapLevelInfo != null)
        {
            return mMapLevelInfo.sceneid;
        }
        return string.Empty;
    }

    public string GetScenePrefabRes()
    {
        if (mSceneLogic != null)
        {
            // Config value first, then the level record's, then an empty string.
            if (!string.IsNullOrEmpty(mSceneLogic.mConfig.SceneDynid))
                return mSceneLogic.mConfig.SceneDynid;
        }

        if (mMapLevelInfo != null)
        {
            return mMapLevelInfo.sceneDynid;
        }
        return string.Empty;
    }

    public float GetSceneCameraY()
    {
        if (mSceneLogic != null)
        {
            // 0 counts as unset; with no logic or no height the result is also 0.
            if (mSceneLogic.mConfig.SceneCameraY != 0)
            {
                return mSceneLogic.mConfig.SceneCameraY;
            }
        }
        return 0;
    }

    public string GetSceneCameraName()
    {
        if (mSceneLogic != null)
        {
            // A null name falls back to an empty string, while an empty configured name is
            // returned as it is.
            if (mSceneLogic.mConfig.SceneCameraName != null)
            {
                return mSceneLogic.mConfig.SceneCameraName;
            }
        }

        return string.Empty;
    }

    public string GetSceneCameraCustomName()
    {
        if (mSceneLogic != null)
        {
            if (mSceneLogic.mConfig.SceneCaremaCustomName != null)
            {
                return mSceneLogic.mConfig.SceneCaremaCustomName;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 重置信息
    /// </summary>
    /// <param name="levelInfo"></param>
    public void Reset(MapLevelInfo levelInfo)
    {
        // Clears revive data and the born index for the new level; mSceneLogic stays as it is
        // until InitSceneLogic resets it.
        mMapLevelInfo = levelInfo;
        mCreateTime = MainTime.instance.logicTimePass;
        UpdateProgressBar();
        mReviveData = null;
        MeBornIndex = 0;
    }

    /// <summary>
    /// 复活信息
    /// </summary>
    public class ReviveData
    {
        /// <summary>
        /// 免费次数
        /// </summary>
        public int freeNum;
        /// <summary>
        /// 钻石次数
        /// </summary>
        public int diamNum;
        /// <summary>
        /// 道具次数
        /// </summary>
        public int itemNum;
    }
    /// <summary>
    /// Null after Reset and after Release.
    /// </summary>
    public ReviveData mReviveData;
    public int MeBornIndex = 0; //我的出生点

    public List<SceneLogicConfig.BornData> GetBornList()
    {
        // An empty list is logged and returned as null, so callers only ever see null or a
        // non-empty list.
        if (mSceneLogic == null)
        {
            Debuger.LogError(string.Format("id:{0} mSceneLogic == null", mMapLevelInfo.levelId));
            return null;
        }
        if (mSceneLogic.mConfig.BornList == null || mSceneLogic.mConfig.BornList.Count == 0)
        {
            Debuger.LogError(string.Format("id:{0} mSceneLogic.BornList == null", mMapLevelInfo.levelId));
            return null;
        }

        return mSceneLogic.mConfig.BornList;
    }

    /// <summary>
    /// With index -1 it returns the only spawn point if there is one, else a random one.
    /// Random.Range with ints excludes its upper bound, so with 3 points rand is 0, 1 or 2. Any
    /// other out-of-range index is logged and returns null, as do missing logic, a missing config
    /// or an empty list.
    /// </summary>
    public SceneLogicConfig.BornData GetBornData(int index = -1)
    {
        if (mSceneLogic == null)
        {
            Debuger.LogError(string.Format("id:{0} mSceneLogic == null", mMapLevelInfo.levelId));
        }
        else if (mSceneLogic.mConfig == null)
        {
            Debuger.LogError(string.Format("id:{0} mSceneLogic.mConfig == null", mMapLevelInfo.levelId));
        }
        else if (mSceneLogic.mConfig.BornList == null || mSceneLogic.mConfig.BornList.Count == 0)
        {
            Debuger.LogError(string.Format("id:{0} mSceneLogic.BornList == null", mMapLevelInfo.levelId));
        }
        else
        {
            if (index == -1)
            {
                if (mSceneLogic.mConfig.BornList.Count == 1)
                    return mSceneLogic.mConfig.BornList[0];

                int rand = Random.Range(0, mSceneLogic.mConfig.BornList.Count);
                return mSceneLogic.mConfig.BornList[rand];
            }
            else if( index >= 0 && index < mSceneLogic.mConfig.BornList.Count)
            {
                return mSceneLogic.mConfig.BornList[index];
            }
            else
                Debuger.LogError(string.Format("level id:{0} born pos index={1}/{2} error!", mMapLevelInfo.levelId, index, mSceneLogic.mConfig.BornList.Count));
        }
        return null;
    }

    /// <summary>
    /// 初始化关卡逻辑
    /// </summary>
    public bool InitSceneLogic()
    {
        if (mMapLevelInfo != null)
        {
            // The logic file name maps to the path Data/Config/room/<name>.xml.
            string filepath = mMapLevelInfo.LogicFile;
            SceneLogicConfig config = SceneLogic.GetSceneLogicConfig("Data/Config/room/" + filepath + ".xml", null);
            if (config != null)
            {
                // An existing SceneLogic is reused and reset rather than replaced.
                if (mSceneLogic == null)
                {
                    mSceneLogic = new SceneLogic();
                }

                mSceneLogic.Reset(this, config);
                return true;
            }
            else if( !string.IsNullOrEmpty(filepath) )
            {
                // A level with id "Summoner" succeeds without a logic config, leaving mSceneLogic
                // as it was.
                if (mMapLevelInfo.levelId == "Summoner")
                    return true;
                Debug.LogError(string.Format("没有找到{0}.xml  id:{1}  logicFile:{2}", filepath, mMapLevelInfo.levelId, mMapLevelInfo.logicFile));
            }
        }

        // No level record, or an empty logic file name with no config found, returns false without
        // logging.
        return false;
    }

    /// <summary>
    /// 地图逻辑启动成功
    /// </summary>
    public void InitSceneEnd()
    {
        if (mSceneLogic != null)
        {
            mSceneLogic.InitSceneEnd();
        }
    }

    /// <summary>
    /// Appends obj under objId, creating the list on first use, so several spawns of one prototype
    /// share a list in spawn order; trap roles also go into the trap list.
    /// </summary>
    private void RecordAllObjects(string objId, IObject obj)
    {
        List<IObject> temp = null;
        if (m_roleIDObjDict.TryGetValue(objId, out temp))
        {
            temp.Add(obj);
        }
        else
        {
            temp = new List<IObject>();
            temp.Add(obj);
            m_roleIDObjDict.Add(objId, temp);
        }

        if (obj is TrapRole)
        {
            m_trapRoles.Add(obj as BaseRole);
        }
    }
    public List<IObject> GetAllRolesByID(string roleID)
    {
        // Returns the internal list itself, destroyed entries included, or null for an unknown id.
        if (m_roleIDObjDict.ContainsKey(roleID))
        {
            return m_roleIDObjDict[roleID];
        }
        return null;
    }

    public IObject GetValidateObj(string roleID)
    {
        if (m_roleIDObjDict.ContainsKey(roleID))
        {
            var role = m_roleIDObjDict[roleID];
            for (int i = 0; i < role.Count; i++)
            {
                var obj = role[i];
                // Returns the first entry in spawn order that still has a transform and reports
                // isCreate, or null if none does.
                if (obj != null && obj.transform != null && obj.isCreate)
                {
                    return obj;
                }
            }
        }
        return null;
    }

    public List<BaseRole> GetValidateTrapRoles()
    {
        // Returns the internal list without filtering; Release clears it in place.
        return m_trapRoles;
    }

    public BaseRole GetValidateRole(string roleID)// 这里面不仅仅有roleid， 还有waveid
    {
        if (m_roleIDObjDict.ContainsKey(roleID))
        {
            var role = m_roleIDObjDict[roleID];
            for (int i = 0; i < role.Count; i++)
            {
                var obj = role[i];
                if (obj != null && obj.transform != null && obj is BaseRole && obj.isCreate)
                {
                    return obj as BaseRole;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 每帧更新
    /// </summary>
    public void Update()
    {
        UpdateProgressBar();
    }

    /// <summary>
    /// 关卡完成
    /// </summary>
    public void Complete()
    {
        // When the scene logic asks for it, all enemy roles are cleared before the progress bar is
        // refreshed.
        if (mSceneLogic != null && mSceneLogic.WinDestroyRoomRole)
        {
            MainThread.instance.roleManager.ClearRoleEnemy();
        }
        UpdateProgressBar();
    }

    public void WinBattle()
    {
        if (mSceneLogic != null)
            mSceneLogic.Win();
    }

    /// <summary>
    /// 怪物数据
    /// </summary>
    public class MonsterData
    {
        public string refreshID;
        public string refreshFlag;
        public string npcid;
        public RolePrototype.BornType bornType;
        public string effName;
        public IObject.Team team;
        public UnityEngine.Vector3 pos;
        public UnityEngine.Vector3 rot;
        public UnityEngine.Vector3 scale;
        public string createParam;
        public MonsterParam m_paramData;
        public float createDelayTime = -1;
        public bool isOriLead = true;
        public IObject.LoadResEnd loadFun;
        public object loadFunp;
        public bool isCreateByEditor = false;
        /// <summary>
        /// AddMonster sets this to false when an extra object fails to be created.
        /// </summary>
        public bool isListen = true;
    }

    /// <summary>
    /// 添加怪物
    /// </summary>
    /// <param name="p"></param>
    /// <param name="team"></param>
    /// <returns></returns>
    public IObject AddMonster(RolePrototype p, IObject.Team team = IObject.Team.Enemy, MonsterData data = null)
    {
        // A null prototype returns null before anything is registered.
        if (p == null) { return null; }

        IObject role = null;

        // Categories at or above EXTRA_OBJ go through ExtraObjectManage; on failure data.isListen
        // is cleared and nothing is registered.
        if ((int)p.category >= (int)RoleManager.RoleCategory.EXTRA_OBJ)
        {
            role = ExtraObjectManage.CreateExtraObject(p, data);
            if (role == null)
            {
                if (data != null)
                    data.isListen = false;
                return null;
            }
            if (data != null)
                role.SetLoadEnd(data.loadFun, data.loadFunp);
        }
        else
        {
            // Other roles are first requested from LevelInstance.roleInstance with the same team
            // and data, and are created from the prototype only if that returns null.
            role = LevelInstance.roleInstance.GetRole(p.id, team, data);
            if (role == null)
            {
                role = RoleManager.CreateRoleByPrototype(p, team);
            }
        }

        if (role != null)
        {
            role.m_roomData = data;

            // Dictionary.Add throws if an object with the same objid is already registered.
            mObjList.Add(role.objid, role);
            // Indexed under the prototype id, which GetAllRolesByID and the validate lookups use.
            RecordAllObjects(p.id, role);
        }

        return role;
    }

    /// <summary>
    /// 返回活着的npc数量
    /// </summary>
    /// <returns></returns>
    public int GetTotlaNpc()
    {
        int total = 0;
        foreach (var pair in mObjList)
        {
            // Counts objects that are battle objects and not dead, whatever their team.
            if (pair.Value.IsBattle() && !pair.Value.isdeath)
            {
                total++;
            }
        }

        return total;
    }

    public int GetTotalNpcByEnemy()
    {
        int total = 0;
        foreach (var pair in mObjList)
        {
            // Both enemy teams count, and IsBattle is not checked here.
            if (pair.Value.m_team == IObject.Team.Enemy || pair.Value.m_team == IObject.Team.Neutral_Enemy)
            {
                if (!pair.Value.isdeath)
                    total++;
            }
        }

        return total;
    }

    /// <summary>
    /// 返回活着的npcid的数量
    /// </summary>
    /// <param name="npcid"></param>
    /// <returns></returns>
    public int GetTotalNpcid(string npcid)
    {
        return GetNpcByNpcid(npcid).Count;
    }

    public List<IObject> GetNpcByNpcid(string npcid)
    {
        // Builds a new list on each call with the living objects whose prototype id matches;
        // objects without a prototype are skipped.
        List<IObject> objs = new List<IObject>();
        foreach (var pair in mObjList)
        {
            if (pair.Value.prototype != null && pair.Value.prototype.id == npcid && !pair.Value.isdeath)
            {
                objs.Add(pair.Value);
            }
        }
        return objs;
    }

    public List<IObject> GetNpcByFlag(string flag)
    {
        List<IObject> objs = new List<IObject>();
        foreach (var pair in mObjList)
        {
            if (pair.Value.Flag == flag && !pair.Value.isdeath)
            {
                objs.Add(pair.Value);
            }
        }
        return objs;
    }

    /// <summary>
    /// 移除
    /// </summary>
    /// <param name="id"></param>
    public void RemoveByID(string id, bool withDead)
    {
        List<IObject> iObjs = GetNpcByNpcid(id);
        // Iterates a separate list, so taking entries out of mObjList inside the loop does not
        // disturb the enumeration.
        List<IObject> toRevome = new List<IObject>(iObjs);
        foreach (var pair in toRevome)
        {
            if (withDead)
            {
                RemoveWithDead(pair);
            }
            else
            {
                Remove(pair);
            }
        }
    }

    public void Remove(IObject npc, bool needDestroyObj = true)
    {
        // Only mObjList loses the entry; the prototype-id index and the trap list keep it.
        mObjList.Remove(npc.objid);
        
        if (needDestroyObj)
        {
            npc.DestoryObject();
        }
    }

    public void RemoveWithDead(IObject npc)
    {
        mObjList.Remove(npc.objid);

        if (npc is BaseRole)
        {
            BaseRole t = npc as BaseRole;
            // Roles go through their death path with GotoDead instead of being destroyed directly.
            t.GotoDead(null, false);
        }
        else
        {
            npc.DestoryObject();
        }
    }

    private void OnLoadRemotePlayEnd(BaseRole role, object p)
    {
        // p must be an object[] holding the display name at index 0 and a Vector3 position at
        // index 1.
        if (role != null && role.transform != null && p != null)
        {
            object[] datas = p as object[];

            role.transform.position = (Vector3)datas[1];

            string name = (string)datas[0];
            role.CreateTitleName(name);
        }
    }

    /// <summary>
    /// 更新进度条
    /// </summary>
    void UpdateProgressBar()
    {
        // Pushes the scene logic's progress to the current level logic, and is skipped if either
        // one is missing.
        if (mSceneLogic != null && LevelLogicManage.instance.m_curlogic != null)
        {
            LevelLogicManage.instance.m_curlogic.OnUpdateProgressBar(mSceneLogic.Progress);
        }
    }
}
