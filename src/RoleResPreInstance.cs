/*
 * When the current level logic asks for resource preloading, pre-creates a disabled role for every
 * NPC a room's scene config lists. The roles are cached by role id. GetRole takes the first cached
 * role for an id and removes the key once its list is empty. It then rebinds that role's
 * controller character to the room data and team, and returns null when nothing is cached.
 * IsFinish reports whether RoleManager has no objects still waiting for instances.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoleResPreInstance {
    private Dictionary<string, List<BaseRole>> m_rolePrefabs = new Dictionary<string, List<BaseRole>>();

    public void Clear()
    {
        m_rolePrefabs.Clear();
    }

    public bool IsFinish()
    {
        return MainThread.instance.roleManager.GetNoInstanceObjects().Count == 0;
    }
    
    public void InstanceAllEnemy(Room room)
    {
        if(LevelLogicManage.instance.m_curlogic != null && LevelLogicManage.instance.m_curlogic.IsNeedPreLoadResource())
        {
            if (room.mSceneLogic == null || room.mSceneLogic.mConfig == null)
                return;

            foreach (var T in room.mSceneLogic.mConfig.AllCreateNpcList)
            {
                RolePrototype roleProtocal = RolePrototype.Get(T.npcid);
                if(roleProtocal == null)
                {
                    continue;
                }
                BaseRole role = RoleManager.CreateRoleByPrototype(roleProtocal, (IObject.Team)T.team);//role instance

                if (role != null)
                {
                    role.m_enable = false;
                    List<BaseRole> ls;
                    // Repeated ids share one list, so each spawn of that id can take its own
                    // instance.
                    if (!m_rolePrefabs.TryGetValue(T.npcid, out ls))
                    {
                        ls = new List<BaseRole>();
                        m_rolePrefabs.Add(T.npcid, ls);
                    }
                    ls.Add(role);
                }

            }
        }
    }

    public BaseRole GetRole(string roleid, IObject.Team team, Room.MonsterData data)
    {
        List<BaseRole> logic;
        if (m_rolePrefabs.TryGetValue(roleid, out logic) && logic[0].baseController.gameObject != null)
        {
            BaseRole tmp = logic[0];
            logic.Remove(tmp);
            if (logic.Count == 0)
            {
                m_rolePrefabs.Remove(roleid);
            }
            GameObject model = tmp.transform.gameObject;

            RoleController rc = model.GetComponent<RoleController>();
            rc.character.m_roomData = data;
            rc.character.ResetGO(model, team);
            return rc.character;
        }
        return null;
    }
}
