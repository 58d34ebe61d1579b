using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR || DEBUG_RECORD_BATTLE_INFO
#endif

public class LevelLogicRecord
{
    public class SkillRecord
    {
        public int cnt;
        public int damage;
    }

    public static LevelLogicRecord instance = new LevelLogicRecord();

    public float m_beginEnterSceneTime;
    public float m_pauseTime;//在关卡中玩家暂停游戏的时间

    public int m_bossMaxHp;
    public int m_enemyDeadCnt;
    public int m_maxDamage;

    public Dictionary<string, SkillRecord> m_skills = new Dictionary<string, SkillRecord>();

    public void Reset()
    {
        m_bossMaxHp = -1;
        m_enemyDeadCnt = 0;
        m_maxDamage = 0;
        m_pauseTime = 0.0f;


        m_skills.Clear();
    }

    public SkillRecord GetSkillRecord(string skillid)
    {
        SkillRecord r;

        if (!m_skills.TryGetValue(skillid, out r))
        {
            r = new SkillRecord();
            m_skills.Add(skillid, r);
        }

        return r;
    }

    public void SetMaxDamage(int v)
    {
        if (v > m_maxDamage)
        {
            m_maxDamage = v;
        }
    }

    public void AddPauseTime(float time)
    {
        m_pauseTime += time;
    }

    public void AddBattleInfo(JSONObject json)
    {
        JSONObject checkinfo = new JSONObject();
        json.put("checkinfo", checkinfo);
        checkinfo.put("barrierId", LevelLogicManage.instance.GetMapLevelInfo().levelId);//*关卡id
        checkinfo.put("time", (int)((Time.realtimeSinceStartup - m_beginEnterSceneTime) * 1000.0f));//*现实中耗时，包括一些暂停时间
        checkinfo.put("realtime", (int)(LevelLogicManage.instance.m_curlogic.GetTimePass() * 1000.0f));//*游戏可见经过时间
        checkinfo.put("pauseTime", m_pauseTime);
        checkinfo.put("maxdamage", m_maxDamage);//*最大单次伤害


        List<BaseRole> listRoles = MainThread.instance.roleManager.battlePlayer.m_battleTeam.battleLogic.GetRoles();

        if (LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.battleType == RoleBattleTeam.BattleType.FriendTeam)
        {
            listRoles = new List<BaseRole>();
            listRoles.Add(MainThread.instance.roleManager.battlePlayer);
        }

        JSONArray attribute = new JSONArray();
        checkinfo.put("attribute", attribute);//*我方属性
        foreach (BaseRole role in listRoles)
        {
            string strRole = role.m_initPrototypeId;

            for (int i = 0; i < 26; i++)
            {
                strRole += "," + role.m_attriAgent.GetBaseBattleAttribute(i);
            }

            attribute.put(strRole);
        }


        SummonerData summonerData = null;
        JSONArray jarray = new JSONArray();
        checkinfo.put("match_role_hero", jarray);//*我方上阵英雄
        if (LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.sceneType == MapLevelInfo.SceneType.Rodeo)
        {
            summonerData = NGUIManager.instance.arenAgentNew.lastSummonerData;
        }
        else
        {
            switch (LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.levelType)
            {
                case MapLevelInfo.LevelType.Fuwen:
                    summonerData = UIWarStudioManager.lastRuneBossData;
                    break;
                
                case MapLevelInfo.LevelType.Leitai:
                    summonerData = NGUIManager.instance.ringNewAgent.m_summonerData;
                    break;

                case MapLevelInfo.LevelType.MobaPVP:
                    summonerData = NGUIManager.instance.mobaAgent.m_fightSummonerData;
                    break;
            }
        }
        
        if (summonerData != null)
        {
            List<RoleData> listRoleData = summonerData.GetBattleRoleData();

            for (int i = 0; i < listRoleData.Count; i++)
            {
                JSONObject jrole = new JSONObject();
                jrole.put("hero_id", listRoleData[i].roleid);//*角色id
                jrole.put("role_level", summonerData.level);//*角色等级
                jrole.put("fight_point", listRoleData[i].role.m_attriAgent.GetRoleCapacity());//*角色战力

                for (int index = 0; index < 26; index++)
                {
                    jrole.put(ComAttribute.code[index], listRoleData[i].m_attriAgent.GetBaseBattleAttribute(index));
                }

                jarray.put(jrole);
            }
        }
        

        if (!MainThread.instance.roomManager.isYinDaoType)
        {
            CheckBattle.instance.SendCheck(checkinfo);
        }

        JSONArray hps = new JSONArray();
        checkinfo.put("hp", hps);

        foreach (Role role in listRoles)
        {
            int type = role.summonerData == GameData.instance.summoner ? 0 : 1;
            JSONObject jrole = new JSONObject();
            jrole.put("type", type);
            jrole.put("hero_id", (role.m_initPrototypeId));
            jrole.put("hp", role.hp);
            hps.put(jrole);
        }

        JSONArray damage = new JSONArray();
        checkinfo.put("damage", damage);

        int attack_cnt = 0;
        int attack_value = 0;
        int victim_cnt = 0;
        int victim_value = 0;

        foreach (Role role in listRoles)
        {
            attack_cnt += role.m_battleRecord.GetValue(RoleBattlerRecord.Record.AttackCnt);
            attack_value += role.m_battleRecord.GetValue(RoleBattlerRecord.Record.AttackValue);
            victim_cnt += role.m_battleRecord.GetValue(RoleBattlerRecord.Record.DamageCnt);
            victim_value += role.m_battleRecord.GetValue(RoleBattlerRecord.Record.DamageValue);
        }

        string str = string.Format("{0},{1},{2},{3},{4},{5}", attack_cnt, attack_value, victim_cnt, victim_value, m_bossMaxHp, m_enemyDeadCnt);//*攻击Cnt,攻击spell总量,被命中Cnt,被命中的伤害数

        damage.put(str);


        JSONArray skills = new JSONArray();
        checkinfo.put("skill", skills);


        foreach (KeyValuePair<string, SkillRecord> kv in m_skills)
        {
            if (kv.Value.cnt > 0)
            {
                JSONObject jskill = new JSONObject();
                jskill.put("skill_id", kv.Key);
                jskill.put("count", kv.Value.cnt);
                jskill.put("damage", kv.Value.damage);

                skills.put(jskill);
            }
        }
        
        JSONArray rolesHpRecover = new JSONArray();
        checkinfo.put("rolesHpRecover", rolesHpRecover);

        foreach (Role role in listRoles)
        {
            int hp = role.m_battleRecord.GetValue(RoleBattlerRecord.Record.HpRecoverValue);
            JSONObject jHpRecover = new JSONObject();
            jHpRecover.put("hero_id", role.m_initPrototypeId);
            jHpRecover.put("recover_hp", hp);

            rolesHpRecover.put(jHpRecover);
        }
    }
}
