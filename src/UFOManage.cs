/*
 * Keeps a process-wide list of live projectiles. UFO adds itself at the end of SetPrototype and
 * removes itself during teardown. Queries return new lists of active projectiles owned by a role,
 * filtered by prototype name or id.
 */
using UnityEngine;
using System.Collections.Generic;

public class UFOManage
{
    List<UFO> m_list = new List<UFO>();
    public List<UFO> UFOs
    {
        get
        {
            return m_list;
        }
    }

    /// <summary>
    /// Created once at type initialisation and shared by every caller.
    /// </summary>
    public static UFOManage instance = new UFOManage();

    public void AddUFO(UFO ufo)
    {
        m_list.Add(ufo);
    }

    public void RemoveUFO(UFO ufo)
    {
        // Remove takes only the first occurrence; AddUFO does not check for duplicates.
        if (m_list.Contains(ufo))
            m_list.Remove(ufo);
    }

    // 获取角色当前飞出物名称
    public List<UFO> GetRoleUFOsByName(BaseRole role, string ufoname)
    {
        // Builds a new list on each call, so callers can change it without affecting the registry.
        List<UFO> rs = new List<UFO>();
        foreach (UFO u in m_list)
        {
            if (u.m_source == role && u.gameObject.activeSelf && u.m_ufoPrototype.name == ufoname)
            {
                rs.Add(u);
            }
        }

        return rs;
    }

    // 获取角色当前飞出物Id
    public List<UFO> GetRoleUFOsById(BaseRole role, string id)
    {
        List<UFO> rs = new List<UFO>();
        for (int index = 0; index < m_list.Count; ++index)
        {
            UFO u = m_list[index];
            // The null checks skip entries whose Unity object is already destroyed but not yet
            // removed.
            if (u != null && u.m_source == role && u.gameObject != null && u.gameObject.activeSelf && u.m_ufoPrototype.id == id)
            {
                rs.Add(u);
            }
        }

        return rs;
    }
}
