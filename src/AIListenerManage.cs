/*
 * Owns one animation listener and one skill listener for a role. It gives each listener the role
 * and initializes it at construction, then updates them in registration order.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIListenerManage  {
    private BaseRole m_role;
    public RoleAnimationListen m_ani = new RoleAnimationListen();
    public AIListenerSkill m_skill = new AIListenerSkill();

    private List<AIListenerBase> m_list = new List<AIListenerBase>();

    public AIListenerManage(BaseRole role)
    {
        m_role = role;
        AddListener(m_ani);
        AddListener(m_skill);
    }

    void AddListener(AIListenerBase listener)
    {
        m_list.Add(listener);
        // The role must be set before OnInit, because RoleAnimationListen.OnInit reads the role's
        // controller.
        listener.m_role = m_role;
        listener.OnInit();
    }

    public void Update()
    {
        for (int i = 0; i < m_list.Count; i++)
        {
            m_list[i].OnUpdate();
        }
    }
}
