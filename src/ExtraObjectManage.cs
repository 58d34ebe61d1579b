/*
 * Creates a room's non-player scene objects by role category, keeps a shared parent transform for
 * them, and loads the animal AI table that PatrolNpc looks up by id. Load must run before
 * GetAnimalAi, which logs and returns null for unknown ids. CreateExtraObject can return null, so
 * callers have to check its result.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 非玩家角色管理器
/// </summary>
public class ExtraObjectManage
{
    static Transform s_extraObjRoot = null;

    public static IObject CreateExtraObject(RolePrototype p, Room.MonsterData data)
    {
        switch (p.category)
        {
            case RoleManager.RoleCategory.EXTRA_OBJ:
                return new Teleporter(p, data);  //传送门
            case RoleManager.RoleCategory.OBSTACLES:
                // The two obstacle kinds come from the role pool; the other kinds are constructed
                // fresh.
                return Obstacles.Create(p, data);    //障碍物，所有人碰撞
            case RoleManager.RoleCategory.OBSTACLES_ENEMY:
                return ObstacleButEnemy.Create(p, data); //障碍物，只和敌人碰撞
            case RoleManager.RoleCategory.DECORATE_ANIMAL:
                {
                    return new PatrolNpc(p, data);
                }
            //功能模块的npc
            case RoleManager.RoleCategory.CITY_NPC:
                {
                    var cfg = CityNpcConfig.GetById(p.id);
                    // A city NPC is left out only when it has a config and that config is outside
                    // its dates. An NPC with no config is still created.
                    if(cfg != null && !cfg.IsOnActiveDate())
                    {
                        return null;
                    }
                    return new CityModuleNpc(p, data);
                }
            default:
                Debuger.LogError("没有定义角色类型：" + p.category.ToString() + ", 角色id: " + p.id);
                return null;
        }
    }

    /// <summary>
    /// 非玩家角色父节点
    /// </summary>
    public static Transform ExtraObjRoot
    {
        get
        {
            // Unity's == treats a destroyed Transform as null, so the root is fetched again if the
            // cached one was destroyed.
            if (s_extraObjRoot == null)
            {
                s_extraObjRoot = PackTool.SceneDestroy.GetTran("[ExtraObjRoot]");
                // The root is reset to the identity transform, so children placed under it keep
                // their world positions.
                s_extraObjRoot.position = Vector3.zero;
                s_extraObjRoot.eulerAngles = Vector3.zero;
                s_extraObjRoot.localScale = Vector3.one;
            }

            return s_extraObjRoot;
        }
    }

    /// <summary>
    /// 读取行为配置文件
    /// </summary>
    public static void Load()
    {
        // Clearing first lets Load be called again to replace the table.
        AnimalAiList.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/role/animalAI.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            int j = 0;
            AnimalAiData ai = new AnimalAiData();
            ai.m_id = reader.getStr(i, j++);
            if (ai.m_id == string.Empty)
            {
                Debuger.LogError("animalAI.csv配置id为空！");
                continue;
            }
            ai.m_escape = false;
            // Escape is on only for the exact text 1. Any other value, including empty, leaves it
            // off.
            if (reader.getStr(i, j++).Equals("1"))
            {
                ai.m_escape = true;
            }
            // The numeric columns go through float.Parse, so each must hold a number.
            ai.m_escapeDistance = float.Parse(reader.getStr(i, j++));
            ai.m_escapeTime = float.Parse(reader.getStr(i, j++));
            ai.m_escapeSpeed = float.Parse(reader.getStr(i, j++));
            ai.m_talkingTime = float.Parse(reader.getStr(i, j++));
            ai.m_movingTime = float.Parse(reader.getStr(i, j++));
            ai.m_idleTime = float.Parse(reader.getStr(i, j++));
            // Talk ids in the last column are separated by commas.
            ai.m_talkingID = reader.getStr(i, j++).Split(',');

            // A repeated id makes Dictionary.Add throw, which ends the load at that row.
            AnimalAiList.Add(ai.m_id, ai);
        }
    }

    public class AnimalAiData
    {
        public string m_id = string.Empty;
        public float m_movingTime = 5f;
        public float m_idleTime = 5f;
        public float m_talkingTime = 3f;
        public string[] m_talkingID;

        public bool m_escape = false;
        public float m_escapeTime = 1f;
        public float m_escapeSpeed = 3f;
        public float m_escapeDistance = 5f;
    }

    static Dictionary<string,AnimalAiData> AnimalAiList = new Dictionary<string, AnimalAiData>();
    public static AnimalAiData GetAnimalAi(string id)
    {
        AnimalAiData ai = null;
        if (AnimalAiList.TryGetValue(id, out ai))
        {
            return ai;
        }
        Debuger.LogError("animalAI.csv can't exsit id : " + id);
        return null;
    }
}
