using System;
using System.Collections.Generic;
using PackTool;


public class RoleResPreload
{
    public static RoleResPreload instance = new RoleResPreload();

    private int m_loadMaxCnt = 0;
    private int m_loadCnt = 0;

    public static float progress
    {
        get
        {
            if (instance.m_loadMaxCnt == 0)
                return 1;
            return (float)instance.m_loadCnt / instance.m_loadMaxCnt;
        }
    }

    public static bool IsFinish()
    {
        return progress >= 1f;
    }

    public static bool MemoryOptimize()
    {
        if (DeviceType.isHight)
            return false;

        return IsNeedMemoryOptimizeScene();
    }
    public static bool IsNeedMemoryOptimizeScene()
    {
        Room map = MainThread.instance.roomManager.GetCurrentRoom();
        if (map == null)
            return false;

        return map.mMapLevelInfo.IsMobaLevel() || map.mMapLevelInfo.levelType == MapLevelInfo.LevelType.ChaoShenZhiLu;
    }


    public static bool IsLevelNeed()
    {
        if (LevelLogicManage.instance.IsBattleLevel())
            return true;

        if (DeviceType.isHight)
            if (MainThread.instance.resourceNoDestroy.m_noDestroy == true)
                return true;

        return false;
    }


    public static void Clear()
    {
        instance.m_loadMaxCnt = 0;
        instance.m_loadCnt = 0;
        instance.m_roles.Clear();
        instance.m_skills.Clear();
        instance.m_damageEffects.Clear();
        instance.m_buffEffects.Clear();
        instance.m_npcBornEffect.Clear();
        instance.m_testmodids.Clear();
    }

    private List<string> m_roles = new List<string>();
    private List<string> m_skills = new List<string>();
    private List<string> m_damageEffects = new List<string>();
    private List<string> m_buffEffects = new List<string>();
    private List<SceneLogicConfig.CreateNpcInfo> m_npcBornEffect = new List<SceneLogicConfig.CreateNpcInfo>();

    public static bool s_preLoadEnemyResource = true;
    public static bool s_preLoadRoleResource = true;

    public static bool s_instanceLoadRoleResource = true;//召唤 是否预加载模式

    public List<string> m_testmodids = new List<string>();

    private static bool isFirst = true;

    public static void LoadAllRole(Room room, PackTool.PreLoadPrefab prload)
    {
        //------------清理掉
        RoleResPreload.Clear();

        RoleBattleRes.PreLoadRes(prload);

        if (room == null || room.mSceneLogic == null)
            return;

        if (!LevelLogicManage.instance.IsBattleLevel())
            return;

        if (MainThread.instance != null)
            MainThread.instance.resourceNoDestroy.Clear();

        RoleBattleRes.PreLoadBattleRes(prload);
        MainThread.instance.resourceNoDestroy.InitBattleRes();



        bool isenemy = false;
        if (RoleResPreload.s_preLoadRoleResource && !MemoryOptimize())
        {
            bool isLoadAISkill = true;
            bool nodestroy = MainThread.instance.resourceNoDestroy.m_noDestroy;
            if (room.mMapLevelInfo.levelType == MapLevelInfo.LevelType.YinDao)
                nodestroy = false;


            foreach (string roleId in GameData.instance.summoner.GetBattleList())
            {
                RoleData rd = GameData.instance.summoner.GetRoleData(roleId);
                LoadRole(roleId, isenemy, prload, isLoadAISkill, nodestroy, rd);

                if (MainThread.instance.roomManager.isYinDaoType || room.mMapLevelInfo.levelId.Equals("5_104"))
                {
                    LoadQTE(roleId, prload, nodestroy);
                }
                SceneLogicConfig.BornData bd = room.GetBornData(0);
                if (bd != null && bd.m_bornMothed >= 0)
                {
                    LoadSummonerBornEff(roleId, bd.m_bornMothed, prload, nodestroy);
                }
            }

            SummonerData sdenemy = SummonerDataParse.GetEnemy();
            if (sdenemy != null)
            {
                foreach (string roleId in sdenemy.GetBattleList())
                {
                    RoleData rd = sdenemy.GetRoleData(roleId);
                    LoadRole(roleId, isenemy, prload, isLoadAISkill, nodestroy, rd);
                }
            }
        }

        if (RoleResPreload.s_preLoadEnemyResource && !MemoryOptimize())
        {
            isenemy = true;
            if (LevelLogicManage.instance.m_curlogic != null && LevelLogicManage.instance.m_curlogic.IsNeedPreLoadResource())
            {
                foreach (SceneLogicConfig.CreateNpcInfo info in room.mSceneLogic.mConfig.AllCreateNpcList)
                {
                    LoadRole(info.npcid, isenemy, prload);
                    LoadRoleBornEffect(info, prload, false);

                    if (instance.m_roles.Count > 20)
                    {
                        Debuger.ErrorLog("预加载的敌人太多了,");
                        break;
                    }
                }
            }

            foreach (string skillid in room.mSceneLogic.mConfig.AllCreateSkillList)
            {
                LoadSkill(skillid, isenemy, prload);
            }
            foreach (string ufoid in room.mSceneLogic.mConfig.AllCreateUfoList)
            {
                ObjectPool.AddPrefab(ufoid, prload);
            }
        }
    }

    private static void LoadRoleBornEffect(SceneLogicConfig.CreateNpcInfo info, PackTool.PreLoadPrefab prload, bool nodestroy)
    {
        if (info.bornEffectId == -1)
            return;

        foreach (SceneLogicConfig.CreateNpcInfo cInfo in instance.m_npcBornEffect)
        {
            if (cInfo.npcid.Equals(info.npcid) && cInfo.bornEffectId == info.bornEffectId)
                return;
        }

        RolePrototype rb = RolePrototype.Get(info.npcid);
        if (rb == null)
            return;

        if (info.bornEffectId >= rb.m_bornDataList.Count)
            return;

        RolePrototype.BornData bData = rb.m_bornDataList[info.bornEffectId];
        if (!string.IsNullOrEmpty(bData.bornEffect))
        {
            ObjectPool.AddPrefab(bData.bornEffect, prload, nodestroy);

            instance.m_npcBornEffect.Add(info);
        }

    }


    public static void LoadRole(string roleid, bool isenemy, PackTool.PreLoadPrefab prload, bool isLoadSkill = true, bool noDestroy = false, RoleData rd = null)
    {
        if (instance.m_roles.Contains(roleid))
            return;

        RolePrototype rp = RolePrototype.Get(roleid);

        if (rp == null)
            return;

        if (string.IsNullOrEmpty(rp.modId) && rp.category != RoleManager.RoleCategory.SLAVE)
        {
            Debuger.LogError("策划角色表配置有严重错误，模型ID为空，角色id: " + rp.id);
            return;
        }

        instance.m_roles.Add(roleid);
        if (IsEditorStopMode() == false)
        {
            if (RoleResPreload.IsLevelNeed())
            {
                PackTool.PrefabLoad.Load(rp.modId, LoadModelCall, noDestroy);
                instance.m_loadMaxCnt++;
            }
            else
            {
                prload.AddPrefab(rp.modId, null, null);
            }
        }
        else
        {
            if (!instance.m_testmodids.Contains(rp.modId))
                instance.m_testmodids.Add(rp.modId);
            for (int i = 0; i < rp.m_bornDataList.Count; i++)
            {
                LoadSummonerBornEff(roleid, i, prload, noDestroy);
            }

            if (rp.category == RoleManager.RoleCategory.SUMMONER)
            {
                LoadQTE(roleid, prload, noDestroy);
            }

        }

        foreach (var attack in rp.normalAttack)
        {
            LoadSkill(attack.id, isenemy, prload, noDestroy);
        }

        if (isLoadSkill)
        {
            for (int i = 0; i < rp.activeSkills.Count; i++)
            {
                string skillid = rp.activeSkills[i];

                if (IsEditorStopMode())
                {
                    LoadSkill(skillid, isenemy, prload, noDestroy);

                    //在编辑器里，把技能的其他阶级也读取
					for (int j = 1; j < 4; j++ )
					{
						SkillPrototype sp = AllConfigLoad.instance.skillManager.GetSkillPrototype(skillid, j);
						if (sp != null)
						{
							LoadSkill(sp.id, isenemy, prload, noDestroy, j);
						}
					}
                }
                else
                {
                    int skillStage = 1;
                    if (rd != null)
                    {
                        int skilllevel = rd.skillLevelAgent.GetRoleDataSkill().GetSkillLevel(rp.activeSkills[i]);
						if(rp.id == "xs_hero")
						{
							skillStage = 1;
						}
						else
						{
                        	skillStage = SkillLevelEventPrototypeNew.GetSkillStage(rp.activeSkills[i], skilllevel);

						}
                    }

                    LoadSkill(skillid, isenemy, prload, noDestroy, skillStage);
                }
            }
        }


        if (!LevelLogicManage.instance.IsMobaLevel())
        {
            foreach (string skillid in rp.extraSkillList)
            {
                LoadSkill(skillid, isenemy, prload, noDestroy);
            }
        }



        LoadAI(rp.roleAI, isenemy, prload);


        //受伤特效预读取
        ObjectPool.AddPrefab(rp.hurtEffect, prload, noDestroy);
        //死亡特效预读取
        ObjectPool.AddPrefab(rp.killEffect, prload, noDestroy);
    }


    static void LoadModelCall(UnityEngine.GameObject obj, object para)
    {
		if(obj == null)
		{
			Debuger.LogError("LoadModelCall obj == null");
			instance.m_loadCnt++;
			return;
		}
		
        bool nodestroy = (bool)para;
        if (nodestroy || LevelLogicManage.instance.IsMainCity())
        {
            MainThread.instance.resourceNoDestroy.AddPrefab(obj);
        }
        //读取模型内置特效
        UnityEngine.Transform trans = obj.transform.FindChild("model");
        if (trans != null && LevelLogicManage.instance.IsMainCity() == false)
        {
            EffectTriggerManage effectMgr = trans.GetComponent<EffectTriggerManage>();
            if (effectMgr != null)
            {
                InstantiateModelEffect(effectMgr, obj.name, nodestroy);
                return;
            }

            EffectTriggerManageSetting effectMgrSetting = trans.GetComponent<EffectTriggerManageSetting>();
            if (effectMgrSetting != null)
            {
                PackTool.PrefabLoad.Load(effectMgrSetting.m_effectPrefabsName, LoadModelEffectSettingCall, nodestroy);
                return;
            }
        }

        instance.m_loadCnt++;
    }

	static void LoadModelEffectSettingCall(UnityEngine.GameObject obj, object para)
	{
		if(obj == null)
		{
			instance.m_loadCnt++;
			return;
		}

		bool nodestroy = (bool)para;
		EffectTriggerManage effectMgr = obj.GetComponent<EffectTriggerManage>();
		if(nodestroy || LevelLogicManage.instance.IsMainCity())
		{
			MainThread.instance.resourceNoDestroy.AddPrefab(obj);
		}
		RoleResPreload.InstantiateModelEffect(effectMgr, obj.name, nodestroy);
	}


    /// <summary>
    /// 想要实例化一生特效GameObject则会使模型中所有配置的特效都实例化出来
    /// 此方法为预读此角色的所有特效并永久存入内存里（注意：角色模型如果读取时是nodestroy=true时,其内置的特效也会读取nodestroy=true）
    /// </summary>
    static void InstantiateModelEffect(EffectTriggerManage effectMgr, string objName = "", bool nodestroy = false)
    {

        if (effectMgr != null && DeviceType.isHight == true)
        {
            //模型所有动画列表
            foreach (EffectTriggerManage.TriggerAnimation triggerAnim in effectMgr.m_animation)
            {
                foreach (EffectDefine ed in triggerAnim.m_effectList)
                {
                    if (ed.m_prefabs == null)
                    {
                        Debuger.LogError("模型特效预制体为空 模型=" + objName + " 动画=" + triggerAnim.m_animationName);
                        continue;
                    }

                    UnityEngine.GameObject mEffect = ObjectPool.Instantiate(ed.m_prefabs);
                    if (mEffect != null)
                    {
                        if (nodestroy || LevelLogicManage.instance.IsMainCity())
                        {
                            MainThread.instance.resourceNoDestroy.AddPrefab(ed.m_prefabs);
                        }
                        mEffect.transform.parent = EffectTriggerManage.GetEffectRoot();
                        ObjectPool.DestroyImpl(mEffect);
                    }
                }
            }
        }

        instance.m_loadCnt++;
    }


    private static void LoadAI(string aiid, bool isenemy, PackTool.PreLoadPrefab prload)
    {
        if (string.IsNullOrEmpty(aiid))
            return;

        List<RoleAIManage.EventPrototype> alleventGroup = RoleAIManage.instance.Get(aiid);
        if (alleventGroup == null)
            return;

        foreach (RoleAIManage.EventPrototype ep in alleventGroup)
        {
            string[] actionGroups = ep.actions.Split(',');
            foreach (string act in actionGroups)
            {
                string[] actGroup = act.Split('|');
                LoadAIActionGroup(actGroup[0], isenemy, prload);
            }
        }
    }

    private static void LoadAIActionGroup(string actiongroups, bool isenemy, PackTool.PreLoadPrefab prload)
    {
        List<RoleAIManage.ActionPrototype> acts = RoleAIManage.instance.GetActionPrototype(actiongroups);
        if (acts == null)
            return;

        foreach (RoleAIManage.ActionPrototype act in acts)
        {
            if (act.m_type == "释放技能")
            {
                LoadSkill(act.m_para.Split('|')[0], isenemy, prload);
            }

            LoadAIActionGroup(act.m_nextActid, isenemy, prload);
        }
    }

    private static void LoadQTE(string roleid, PackTool.PreLoadPrefab prload, bool nodestroy)
    {
        if (LevelLogicManage.instance.IsMobaLevel())
            return;

        QteConfig.ImplInfo qteInfo;
        if (Config.instance.qteConfig.m_config.TryGetValue(roleid, out qteInfo))
        {
            if (qteInfo.qteid.Count == 0)
            {
                return;
            }
            foreach (var item in qteInfo.qteid)
            {
                ObjectPool.AddPrefab(item, prload, nodestroy);
            }
            ObjectPool.AddPrefab("HUDQteScreen", prload, nodestroy);
        }
    }
    private static void LoadSummonerBornEff(string roleId, int bornIndex, PackTool.PreLoadPrefab prload, bool nodestroy)
    {
        SceneLogicConfig.CreateNpcInfo info = new SceneLogicConfig.CreateNpcInfo();
        info.npcid = roleId;
        info.bornEffectId = bornIndex;

        RolePrototype rb = RolePrototype.Get(roleId);
        if (rb == null)
            return;

        if (bornIndex >= rb.m_bornDataList.Count)
            return;

        RolePrototype.BornData bData = rb.m_bornDataList[bornIndex];
        if (!string.IsNullOrEmpty(bData.bornEffect))
        {
            ObjectPool.AddPrefab(bData.bornEffect, prload, nodestroy);

            instance.m_npcBornEffect.Add(info);

        }
    }
    private static void LoadSkill(string skillid, bool isenemy, PackTool.PreLoadPrefab prload, bool noDestroy = false, int skillStage = 1)
    {
        if (instance.m_skills.Contains(skillid))
            return;

		SkillPrototype sp = AllConfigLoad.instance.skillManager.GetSkillPrototype(skillid, skillStage);
        if (sp == null)
            return;

        instance.m_skills.Add(skillid);

        LoadEvent(sp.eventprototypes, isenemy, prload, noDestroy);



        if (IsEditorStopMode() == false)
        {
            sp.m_rangetip.Show(null, UnityEngine.Vector3.zero, null, isenemy, null, prload, 0, noDestroy);
        }

        if (!string.IsNullOrEmpty(sp.damageEffect) && !instance.m_damageEffects.Contains(sp.damageEffect))
        {
            instance.m_damageEffects.Add(sp.damageEffect);
            SkillManager.DamageInfo di = AllConfigLoad.instance.skillManager.GetDamageEffect(sp.damageEffect);
            if (di != null)
            {
                ObjectPool.AddPrefab(di.effectName, prload, noDestroy);
                if (di.buffs != null)
                {
                    foreach (string id in di.buffs)
                    {
                        LoadBuff(id, isenemy, prload, noDestroy);
                    }
                }
            }
        }
    }

    private static void LoadEvent(List<EventPrototype> events, bool isenemy, PackTool.PreLoadPrefab prload, bool noDestroy)
    {
        foreach (EventPrototype ep in events)
        {
            string param = (string)ep.param;
            switch (ep.eventType)
            {
                case "飞出物体":
                case "飞出多个":
                    {
                        LoadUFO(param.Split('|')[0], isenemy, prload, noDestroy);
                    }
                    break;
                case "震动":
                    {
                        ObjectPool.AddPrefab(param.Split('|')[0], prload, noDestroy);
                    }
                    break;
                case "触发状态":
                    {
                        string[] buffs = param.Split('|');
                        foreach (string b in buffs)
                        {
                            string[] groups = b.Split(',');
                            LoadBuff(groups[0], isenemy, prload, noDestroy);
                        }
                    }
                    break;
                case "播放特效":
                    {
                        ObjectPool.AddPrefab(param.Split('|')[0], prload, noDestroy);
                    }
                    break;

                case "召唤角色":
                case "召唤角色2":
                    {
                        LoadRole(param.Split('|')[0], isenemy, prload);
                    }
                    break;
                case "技能":
                    {
                        LoadSkill(param.Split('|')[0], isenemy, prload);
                    }
                    break;
                case "队伍图片":
                    {
                        ObjectPool.AddPrefab("fx_roll_htj", prload, noDestroy);
                    }
                    break;
            }
        }
    }
    private static void LoadUFO(string ufoid, bool isenemy, PackTool.PreLoadPrefab prload, bool noDestroy)
    {
        UFOPrototype uc = AllConfigLoad.instance.skillManager.GetUFOPrototype(ufoid);
        if (uc == null)
            return;

        foreach (string modid in uc.GetMods())
        {
            ObjectPool.AddPrefab(modid, prload, noDestroy);
        }
   
        LoadEvent(uc.eventprototypes, isenemy, prload, noDestroy);

        LoadUFO(uc.finishUFOId, isenemy, prload, noDestroy);

    }

    private static void LoadBuff(string buffid, bool isenemy, PackTool.PreLoadPrefab prload, bool nodestroy)
    {
        BuffPrototype bp = AllConfigLoad.instance.buffManager.GetBuffPrototype(buffid);
        if (bp == null || bp.effectIDs == null)
            return;


        string param = bp.GetParaOriginal();
        switch (bp.type)
        {
            case "变身":
            case "变敌人身": 
                {
                    string[] ps = param.Split('|');
                    string roleid = ps[0];
                    LoadRole(roleid, isenemy, prload);

					if(ps.Length >= 2)
					{
						LoadSkill(ps[1], isenemy, prload);
					}
                }
                break;
        }

        foreach (string id in bp.effectIDs)
        {
            if(!string.IsNullOrEmpty(id))
                LoadBuffEffect(id, prload, nodestroy);
        }
    }
    private static void LoadBuffEffect(string effectid, PackTool.PreLoadPrefab prload, bool nodestroy)
    {
        if (instance.m_buffEffects.Contains(effectid))
            return;

        BuffEffectPrototype bep = AllConfigLoad.instance.buffManager.GetBuffEffectPrototype(effectid);
        if (bep == null)
            return;

        instance.m_buffEffects.Add(effectid);

        if (IsEditorStopMode() == false)
        {
            if (bep.effectType == "改材质")
            {
                PackTool.AssetsLoad.LoadMaterail(bep.effectPara.Split('|')[0], null, null);
            }
            else
            {
                ObjectPool.AddPrefab(bep.effectPara.Split('|')[0], prload, nodestroy);
            }
        }
    }

    public static bool IsEditorStopMode()
    {
#if UNITY_EDITOR
        if (EditerPlatform.instance.m_bStopMode)
            return true;
#endif
        return false;
    }
}


[Serializable]
public class ResourceNoDestroy
{
    public List<UnityEngine.GameObject> m_prefabs = new List<UnityEngine.GameObject>();

    public UIAtlas m_atlas_war_number;


    public bool m_noDestroy = true;

    public void AddPrefab(UnityEngine.GameObject prefab)
    {
        if (!m_prefabs.Contains(prefab))
        {
            m_prefabs.Add(prefab);
        }

        PackTool.PrefabCacheLoad.AddCache(prefab);
    }

    public void Clear()
    {
        m_prefabs.Clear();
        PackTool.PrefabCacheLoad.ClearAllCache();
    }

    public void InitBattleRes()
    {
    }
}
