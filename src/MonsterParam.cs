/*
 * Per-spawn configuration parsed from a refresh JSON object. Each optional feature has a flag plus
 * its values, which keep their field defaults when the feature's node is absent. The features are
 * the HUD hp bar, hp multiplier, born setting and camera, MOBA AI, patrol, hatred, AI changes,
 * auto-destroy, dead effect, QTE, dead-trigger buffs and init data. JsonParse builds the object
 * once. Helpers such as PathInfo.SetPatrol, SetNpcMobaAI, SetHeroMobaAI, PlayDeadEffect and
 * TriggerDeadBuff then apply those settings to a role.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterParam
{
    /// <summary>
    /// Together with bornIndex, this describes the born method. SetBornIndex turns an index of -1
    /// into closeBornSetting being true.
    /// </summary>
    public bool closeBornSetting = false;
    public bool m_setHudHp = false;
    public int m_hudHpStyle = 0;
    public bool m_showHudHpForever = true;
    public int bornIndex = 0;
    public bool m_bornWithCamForce = false;
    public bool m_isPassCamPlay = false;
    public bool m_hasNpcMoba = false;
    public string m_npcMobaPath = string.Empty;
    public bool m_hasHeroMoba = false;
    /// <summary>
    /// Stays null unless a setPatrol node was parsed.
    /// </summary>
    public PathInfo pathData = null;
    public bool m_setHpMul = false;
    public float hpPercent = 1f;
    public bool m_setHart = false;
    public float m_hartValue = 0f;
    public bool m_changeRoleAI = false;
    public string m_changeRoleAIId = string.Empty;
    public bool m_addRoleAI = false;
    public string m_addRoleAIId = string.Empty;
    public bool m_addRoleAction = false;
    public string[] m_aiActions = null;
    public bool m_setSurvivalTime = false;
    public float m_minSurvivalTime = 0f;
    public float m_maxSurvivalTime = 1f;
    public bool m_survivalWithDead = true;
    public bool m_playDeadEffect = false;
    public bool m_isDoAllDead = true;
    public string m_deadEffectName = string.Empty;
    public bool m_withCamTimeScale = true;
    public bool m_destroyOtherRoles = true;
    public bool m_isShareHart = false;
    public bool m_hasTriggerQTE = false;
    public bool m_isMustTriggerQTE = false;
    public bool m_deadTriggerBuff = false;
    public string m_deadTriggerObj = string.Empty;
    public float m_deadTriggerRate = 1f;
    public string[] m_deadTriggerBuffNames = null;
    /// <summary>
    /// Keyed by the InitType name, with one entry per type. JsonParse logs a duplicate type and
    /// drops it.
    /// </summary>
    public Dictionary<string, InitData> m_initParamList = new Dictionary<string, InitData>();

    public void OnInitAction()
    {
        if (m_initParamList.Count == 0)
            return;
    }

    // 取出配置节点，节点不存在或为空时返回false
    private static bool TryGetNode(JSONObject jObj, string key, out JSONObject node)
    {
        // On success the out value is the inner object stored under the same key again. For
        // example, {"setBorn":{"setBorn":{"index":2}}} yields the object that holds index.
        node = jObj.optJSONObject(key);
        if (node == null || node.Count() == 0)
            return false;

        node = node.optJSONObject(key);
        return true;
    }

    /// <summary>
    /// Returns -1 when there is no json or a closeBorn node exists, the setBorn index when setBorn
    /// exists, and 0 otherwise. closeBorn wins when both are present, and unlike JsonParse, a
    /// negative index is returned as is.
    /// </summary>
    public static int TryGetBornMothed(SceneLogicConfig.Refresh npcref)
    {
        if (npcref.json == null || npcref.json.Count() == 0)
            return -1;

        JSONObject node;
        if (TryGetNode(npcref.json, "closeBorn", out node))
            return -1;

        if (TryGetNode(npcref.json, "setBorn", out node))
            return node.getInt("index");

        return 0;
    }

    public static MonsterParam JsonParse(JSONObject jObj)
    {
        // Missing or empty json gives null rather than a default MonsterParam.
        if (jObj == null || jObj.Count() == 0)
            return null;

        MonsterParam param = new MonsterParam();
        JSONObject node;

        // closeBorn only needs to be present and non-empty; its contents are never read.
        param.closeBornSetting = TryGetNode(jObj, "closeBorn", out node);

        if (TryGetNode(jObj, "showHUDHP", out node))
        {
            param.m_setHudHp = true;
            param.m_hudHpStyle = node.getInt("style");
            param.m_showHudHpForever = node.optBoolean("showForever", true);
        }

        if (TryGetNode(jObj, "setHPmul", out node))
        {
            param.m_setHpMul = true;
            param.hpPercent = (float)node.getDouble("percent");
        }

        if (TryGetNode(jObj, "setBorn", out node))
        {
            param.bornIndex = node.getInt("index");
            // A negative index is logged and replaced by 0, so a configured -1 here does not close
            // the born setting.
            if (param.bornIndex < 0)
            {
                Debuger.LogError("策划配置出生方式不能为负数，已修改默认为0");
                param.bornIndex = 0;
            }
        }

        if (TryGetNode(jObj, "setBornCam", out node))
        {
            param.m_bornWithCamForce = true;
            param.m_isPassCamPlay = node.optBoolean("isPassPlay", false);
        }

        if (TryGetNode(jObj, "NpcMobaAI", out node))
        {
            param.m_hasNpcMoba = true;
            param.m_npcMobaPath = node.getString("PathID");
        }

        if (TryGetNode(jObj, "HeroMobaAI", out node))
        {
            param.m_hasHeroMoba = true;
        }

        if (TryGetNode(jObj, "setPatrol", out node))
        {
            // PathID is a comma-separated list. For example, "p1,p3" stores two ids, and SetPatrol
            // picks one of them at random for each spawn.
            string[] pathIDs = node.getString("PathID").Split(',');
            if (pathIDs == null || pathIDs.Length == 0)
            {
                param.pathData = null;
                Debuger.LogError("出生点的巡逻参数不正确！");
            }
            else
            {
                param.pathData = new PathInfo();
                param.pathData.m_pathIDs = pathIDs;
                // The idle time is kept as the raw string and handed unchanged to the patrol
                // controller.
                param.pathData.m_idleTime = node.getString("IdleTime");
                // SetPatrol maps this number to a patrol mode.
                param.pathData.m_mode = node.getInt("Mode");
                param.pathData.m_detectHart = node.optBoolean("DetectHart", true);
                param.pathData.m_usePath = node.optBoolean("UsePath", false);
            }
        }

        if (TryGetNode(jObj, "setHart", out node))
        {
            param.m_hartValue = (float)node.getDouble("hart");
            param.m_setHart = true;
        }

        if (TryGetNode(jObj, "changeRoleAI", out node))
        {
            param.m_changeRoleAI = true;
            param.m_changeRoleAIId = node.getString("aiId");
        }

        if (TryGetNode(jObj, "addRoleAI", out node))
        {
            param.m_addRoleAI = true;
            param.m_addRoleAIId = node.getString("aiId");
        }

        if (TryGetNode(jObj, "doRoleAction", out node))
        {
            param.m_addRoleAction = true;
            // actionIds is also comma-separated, with one AI action id per element.
            param.m_aiActions = node.getString("actionIds").Split(',');
            if (param.m_aiActions == null || param.m_aiActions.Length == 0)
                param.m_addRoleAction = false;
        }

        if (TryGetNode(jObj, "setAutoDestroy", out node))
        {
            param.m_setSurvivalTime = true;
            param.m_minSurvivalTime = (float)node.getDouble("minSurvivalTime");
            param.m_maxSurvivalTime = (float)node.getDouble("maxSurvivalTime");
            param.m_survivalWithDead = node.getBoolean("withDead");
        }

        if (TryGetNode(jObj, "setDeadEffect", out node))
        {
            param.m_playDeadEffect = true;
            param.m_deadEffectName = node.getString("deadEffect");
            param.m_withCamTimeScale = node.getBoolean("withTimeScale");
            param.m_isDoAllDead = node.getBoolean("isDoAll");
            // The key is read exactly as spelled, "removeOhters", and defaults to true when
            // absent.
            param.m_destroyOtherRoles = node.optBoolean("removeOhters", true);
        }

        if (TryGetNode(jObj, "shareHart", out node))
        {
            param.m_isShareHart = node != null;
        }

        if (TryGetNode(jObj, "setQTE", out node))
        {
            param.m_hasTriggerQTE = true;
            param.m_isMustTriggerQTE = node.getBoolean("mustTrigger");
        }

        if (TryGetNode(jObj, "setDeadTriggerBuff", out node))
        {
            param.m_deadTriggerBuff = true;
            param.m_deadTriggerObj = node.getString("triggerObj");
            param.m_deadTriggerRate = (float)node.getDouble("triggerRate");
            // Every listed buff name is applied by TriggerDeadBuff when the trigger fires.
            param.m_deadTriggerBuffNames = node.getString("triggerBuffs").Split(',');
            if (param.m_deadTriggerBuffNames == null || param.m_deadTriggerBuffNames.Length == 0)
                param.m_deadTriggerBuff = false;
        }

        // Unlike the other features, refreshInit's inner object is read with getJSONObject, and
        // its children are keyed by index strings. A Count of 2 reads "0" and "1". Entries that
        // fail TryParse are skipped.
        node = jObj.optJSONObject("refreshInit");
        if (node == null || node.Count() == 0)
            return param;

        node = node.getJSONObject("refreshInit");
        for (int i = 0; i < node.Count(); i++)
        {
            InitData data = new InitData();
            if (!data.TryParse(node.getJSONObject(i.ToString())))
                continue;

            string key = data.m_type.ToString();
            if (param.m_initParamList.ContainsKey(key))
                Debuger.LogError("存在相同初始化数据:" + key);
            else
                param.m_initParamList.Add(key, data);
        }
        return param;
    }

    /// <summary>
    /// Returns false without setBornCam and true when isPassPlay is off. Otherwise the camera is
    /// forced only outside plot debug, when the current room's level has a recorded star count
    /// above zero. For example, isPassPlay true with 0 recorded stars gives false.
    /// </summary>
    public bool HasBornCamForce()
    {
        if (!m_bornWithCamForce)
            return false;

        if (!m_isPassCamPlay)
            return true;

        if (ComGMTest.s_plotDebug)
            return false;

        Room room = MainThread.instance.roomManager.GetCurrentRoom();
        return room != null && room.mMapLevelInfo.GetRecordStar() > 0;
    }

    /// <summary>
    /// Uses the configured effect name and camera time-scale flag.
    /// </summary>
    public bool PlayDeadEffect(IObject obj)
    {
        return PlayDeadEffect(obj, m_deadEffectName, m_withCamTimeScale);
    }

    private bool PlayDeadEffect(IObject obj, string effectName, bool withCamScale)
    {
        // A null object plays nothing and returns false; any other object returns true.
        if (obj == null)
            return false;

        if (!string.IsNullOrEmpty(effectName))
        {
            // The prefab loads through ObjectPool with the owner packed into an object array,
            // which OnPrefabLoadEnd unpacks.
            ObjectPool.LoadPrefab(effectName, new ObjectPool.OnPrefabLoadEnd(OnPrefabLoadEnd), new object[] { obj }, true);
        }

        DeadController.PlayDeadCamEffect(obj, withCamScale);

        // The config values fall back to 0.2 and 4. With those defaults the UI effect lasts 4 ×
        // 0.2 = 0.8. It plays only on devices where DeviceType.isHight is true and when an effect
        // name is configured.
        float timeScale = Singleton<ConfigMgr>.Instance.GetFloat("dead_timeScale", 0.2f);
        float effectTime = Singleton<ConfigMgr>.Instance.GetFloat("dead_timeEffect", 4f);
        string uiEffectName = Singleton<ConfigMgr>.Instance.GetString("dead_effName", string.Empty);
        if (!string.IsNullOrEmpty(uiEffectName) && DeviceType.isHight)
        {
            effectTime *= timeScale;
            MainThread.instance.nguiManager.battleAgent.PlayUIEffect(uiEffectName, Vector3.zero, effectTime);
            MainThread.instance.nguiManager.battleAgent.PlayUIEffect(uiEffectName, Vector3.zero, effectTime);
        }
        return true;
    }

    public void SetBornIndex(int index)
    {
        // -1 closes the born setting. Any other value, including other negatives, opens it with
        // that index.
        if (index == -1)
        {
            closeBornSetting = true;
        }
        else
        {
            closeBornSetting = false;
            bornIndex = index;
        }
    }

    public void TriggerDeadBuff(BaseRole source)
    {
        if (!m_deadTriggerBuff)
            return;

        // Only a triggerObj of "-1" is handled, and it targets the battle player. A single
        // Random.value roll against the rate decides whether all listed buffs are applied; with a
        // rate of 1 they always are. The flag is cleared even when the roll fails or there is no
        // player, so this fires at most once. Other triggerObj values do nothing and leave the
        // flag set.
        if (m_deadTriggerObj == "-1")
        {
            BaseRole battlePlayer = MainThread.instance.roleManager.battlePlayer;
            if (battlePlayer != null && Random.value <= m_deadTriggerRate)
            {
                foreach (string buffName in m_deadTriggerBuffNames)
                {
                    battlePlayer.buffAgent.CreateAndBuffTemp(buffName, source);
                }
            }
            m_deadTriggerBuff = false;
        }
    }

    private void OnPrefabLoadEnd(GameObject go, object p)
    {
        object[] args = p as object[];
        IObject obj = (IObject)args[0];
        // When the owner has no transform by the time the prefab loads, the effect instance goes
        // back through ObjectPool.Destroy. Otherwise it is placed at the owner and attached to its
        // transform.
        if (obj.transform == null)
        {
            ObjectPool.Destroy(go);
            return;
        }

        go.transform.position = obj.transform.position;
        EffectFollowBone.AddFollow(go, obj.transform, true);
    }

    public void SetNpcMobaAI(BaseRole role)
    {
        Room room = MainThread.instance.roomManager.GetCurrentRoom();
        float pathLength = 0f;
        List<Vector3> points = room.mSceneLogic.GetPathPoints(m_npcMobaPath, out pathLength);
        // The path needs at least two points. Then "Moba_Npc" becomes the default controller and
        // is forced with the points array. Otherwise the error is logged and the controllers stay
        // as they were.
        if (points != null && points.Count > 1)
        {
            role.baseController.controller.SetBornAndDefaultCtrl("Moba_Npc", "出生");
            role.baseController.controller.ForceChangeController("Moba_Npc", new object[] { points.ToArray() });
        }
        else
        {
            Debuger.LogError("设置NpcMobaAI失败，路径信息找不到或不正确，路径ID:" + m_npcMobaPath + ", 角色ID:" + role.prototype.id);
        }
    }

    public void SetHeroMobaAI(BaseRole role)
    {
        // The hero variant needs no path and is forced with null arguments.
        role.baseController.controller.SetBornAndDefaultCtrl("Moba_Hero", "出生");
        role.baseController.controller.ForceChangeController("Moba_Hero", null);
    }

    public class PathInfo
    {
        public string[] m_pathIDs = null;
        public string m_pathID = string.Empty;
        public string m_idleTime = string.Empty;
        public int m_mode = 0;
        public bool m_detectHart = true;
        public bool m_usePath = false;

        public bool SetPatrol(BaseRole role)
        {
            if (m_pathIDs == null || m_pathIDs.Length == 0)
            {
                Debuger.LogError("出生点角色'巡逻'没有配置正确路径, 角色ID:" + role.prototype.id);
                return false;
            }

            Room room = MainThread.instance.roomManager.GetCurrentRoom();
            // Random.Range with integers excludes the upper bound, so any index from 0 to Length-1
            // can be chosen. With three ids, each has a one-in-three chance.
            string pathID = m_pathIDs[Random.Range(0, m_pathIDs.Length)];
            float pathLength = 0f;
            List<Vector3> points = room.mSceneLogic.GetPathPoints(pathID, out pathLength);
            if (points == null || points.Count <= 1)
            {
                Debuger.LogError("角色'巡逻'路径信息找不到或不正确，路径ID:" + pathID + ", 角色ID:" + role.prototype.id);
                return false;
            }

            // Mode values other than 0 to 3 fall back to Loop, the same as 0.
            PatrolController.PatrolMode mode = PatrolController.PatrolMode.Loop;
            switch (m_mode)
            {
            case 0:
                mode = PatrolController.PatrolMode.Loop;
                break;
            case 1:
                mode = PatrolController.PatrolMode.PingPong0;
                break;
            case 2:
                mode = PatrolController.PatrolMode.PingPong1;
                break;
            case 3:
                mode = PatrolController.PatrolMode.Random;
                break;
            }

            // With hatred detection off, patrol also becomes the default controller. With
            // detection on, the default stays as it was.
            if (!m_detectHart)
            {
                role.baseController.controller.SetBornAndDefaultCtrl("巡逻", "出生");
            }
            // The patrol controller expects this argument order: points, idle time, mode, detect
            // flag, use-path flag, path length.
            role.baseController.controller.ForceChangeController("巡逻", new object[] { points.ToArray(), m_idleTime, mode, m_detectHart, m_usePath, pathLength });
            return true;
        }
    }

    public class InitData
    {
        public InitType m_type;
        public float m_delay;
        public string m_param1;
        public string m_param2;

        public bool TryParse(JSONObject jObj)
        {
            // Null is the fallback handed to Str2Enum.To. An entry whose type comes out as Null is
            // rejected here, and JsonParse skips it.
            m_type = Str2Enum.To<InitType>(jObj.getString("type"), InitType.Null);
            if (m_type == InitType.Null)
                return false;

            // The delay and both parameters are optional.
            m_delay = (float)jObj.optDouble("delay");
            m_param1 = jObj.optString("p1");
            m_param2 = jObj.optString("p2");
            return true;
        }
    }

    public enum InitType
    {
        [GUIEditor.Enum2Type.EnumValue("无")]
        Null = 0,
        [GUIEditor.Enum2Type.EnumExpel]
        Cnt = 1,
    }
}
