/*
 * Makes this object's collider a trigger and tracks the roles standing inside it in enemy, friend
 * and all lists, plus whether the battle player is among them. Unity trigger events pass only
 * while IsActiveMsg is true and the other collider is tagged "Player", then go to the registered
 * enter or exit callbacks in order. Awake registers this component's own bookkeeping methods as
 * the first callbacks. With OpenVisbleDetect on, Update turns IsActiveMsg on only while some child
 * renderer is visible.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BaseColliderMsg : MonoBehaviour
{
    /// <summary>
    /// When false, Update leaves IsActiveMsg as other code set it.
    /// </summary>
    public bool OpenVisbleDetect = false;
    private float m_lastTime;
    private bool m_playerOnCollider;
    public bool HasPlayer { get { return m_playerOnCollider; } }

    void Awake()
    {
        IsActiveMsg = true;
        // Because these are registered here, the callback lists are not empty from the start, so
        // trigger events get through unless ClearTriggerEnter or ClearTriggerExit is called.
        RegisterTriggerEnter(new ColliderCallbackHandler(MarkEnterRole));
        RegisterTriggerExit(new ColliderCallbackHandler(RemoveExitRole));
        // Unity only sends trigger messages when a trigger collider is involved, so an existing
        // collider is switched to trigger mode, or a trigger BoxCollider is added if there is
        // none.
        if(this.GetComponent<Collider>() == null)
        {
            BoxCollider bc = this.gameObject.AddComponent<BoxCollider>();
            bc.isTrigger = true;
        }
        else
        {
            Collider collider = this.GetComponent<Collider>();
            collider.isTrigger = true;
        }
    }

    void Start()
    {
        m_lastTime = MainTime.instance.timePass;
    }

    void Update()
    {
        if(!OpenVisbleDetect)
            return ;
        // Scans renderers at most once every 0.1 of MainTime.timePass: after a scan at 5.00,
        // nothing runs again until 5.10.
        if (MainTime.instance.timePass < m_lastTime + 0.1f)
            return;
        m_lastTime = MainTime.instance.timePass;
        Renderer[] renderers = this.GetComponentsInChildren<Renderer>();
        // Inactive until the first visible renderer is found, so an object with no child renderers
        // stays inactive.
        IsActiveMsg = false;
        foreach(Renderer renderer in renderers)
        {
            if(renderer.isVisible)
            {
                IsActiveMsg = true;
                break;
            }
        }
    }

    private List<BaseRole> m_allStayRoles = new List<BaseRole>();
    private List<BaseRole> m_enemyStayRoles = new List<BaseRole>();
    private List<BaseRole> m_friendStayRoles = new List<BaseRole>();
    /// <summary>
    /// Builds a new list and skips entries whose role or model has become null, so callers can
    /// change the result without touching the tracked set.
    /// </summary>
    public List<BaseRole> GetOnColliderRoles()
    {
        List<BaseRole> list = new List<BaseRole>();
        foreach(BaseRole role in m_allStayRoles)
        {
            if(role != null && role.model != null) {
                list.Add(role);
            }
        }
        return list;
    }
    /// <summary>
    /// Returns the tracked list itself, not a copy, as GetOnColliderFirends also does: it changes
    /// as roles enter and leave, and edits by the caller change this component's state.
    /// </summary>
    public List<BaseRole> GetOnColliderEnemies()
    {
        return m_enemyStayRoles;
    }
    public List<BaseRole> GetOnColliderFirends()
    {
        return m_friendStayRoles;
    }
    public void MarkEnterRole(Collider other)
    {
        RoleController controller = other.gameObject.GetComponent<RoleController>();
        if(controller != null && controller.character != null)
        {
            if(MainThread.instance.roleManager.battlePlayer.baseController == controller) {
                m_playerOnCollider = true;
            }
            // The Contains checks keep each role in a list at most once, even if enter fires
            // repeatedly. Roles on teams other than Enemy or Friend go only into the all list.
            if(controller.character.m_team == IObject.Team.Enemy && !m_enemyStayRoles.Contains(controller.character))
            {
                m_enemyStayRoles.Add(controller.character);
            }
            if(controller.character.m_team == IObject.Team.Friend && !m_friendStayRoles.Contains(controller.character))
            {
                m_friendStayRoles.Add(controller.character);
            }
            if(!m_allStayRoles.Contains(controller.character))
            {
                m_allStayRoles.Add(controller.character);
            }
        }
    }
    /// <summary>
    /// Mirrors MarkEnterRole: HasPlayer clears when the battle player's controller leaves, and the
    /// role is removed from whichever lists hold it.
    /// </summary>
    public void RemoveExitRole(Collider other)
    {
        RoleController controller = other.gameObject.GetComponent<RoleController>();
        if(controller != null && controller.character != null)
        {
            if(MainThread.instance.roleManager.battlePlayer.baseController == controller) {
                m_playerOnCollider = false;
            }
            if(controller.character.m_team == IObject.Team.Enemy && m_enemyStayRoles.Contains(controller.character))
            {
                m_enemyStayRoles.Remove(controller.character);
            }
            if(controller.character.m_team == IObject.Team.Friend && m_friendStayRoles.Contains(controller.character))
            {
                m_friendStayRoles.Remove(controller.character);
            }
            if(m_allStayRoles.Contains(controller.character))
            {
                m_allStayRoles.Remove(controller.character);
            }
        }
    }


    public delegate void ColliderCallbackHandler(Collider other);
    public bool IsActiveMsg = true;


    private List<ColliderCallbackHandler> m_colliderEnterEvents = new List<ColliderCallbackHandler>();
    private List<ColliderCallbackHandler> m_colliderExitEvents = new List<ColliderCallbackHandler>();
    public void ClearTriggerEnter()
    {
        m_colliderEnterEvents.Clear();
    }
    /// <summary>
    /// Delegate equality compares target and method, so wrapping the same method of the same
    /// instance a second time counts as a duplicate and is ignored.
    /// </summary>
    public void RegisterTriggerEnter(ColliderCallbackHandler handler)
    {
        if (!m_colliderEnterEvents.Contains(handler))
            m_colliderEnterEvents.Add(handler);
    }
    public void CancelTriggerEnter(ColliderCallbackHandler handler)
    {
        if (m_colliderEnterEvents.Contains(handler))
            m_colliderEnterEvents.Remove(handler);
    }

    public void ClearTriggerExit()
    {
        m_colliderExitEvents.Clear();
    }
    public void RegisterTriggerExit(ColliderCallbackHandler handler)
    {
        if (!m_colliderExitEvents.Contains(handler))
            m_colliderExitEvents.Add(handler);
    }
    public void CancelTriggerExit(ColliderCallbackHandler handler)
    {
        if (m_colliderExitEvents.Contains(handler))
            m_colliderExitEvents.Remove(handler);
    }

    void LogEnter(Collider other)
    {
    }
    void OnTriggerEnter(Collider other)
    {
        if (!IsActiveMsg)
            return;
        if (m_colliderEnterEvents.Count == 0) return;//加这个判断居然能减少周身20倍的开销
        // Each registered handler receives the same collider, in the order the handlers were
        // registered.
        if(other.transform.tag=="Player")
        {
            for (int i = 0; i < m_colliderEnterEvents.Count; i++)
                m_colliderEnterEvents[i](other);
        }
    }

    void LogExit(Collider other)
    {
    }
    void OnTriggerExit(Collider other)
    {
        // As with enters, exits are ignored while IsActiveMsg is false or while no exit handler is
        // registered.
        if (!IsActiveMsg)
            return;
        if (m_colliderExitEvents.Count == 0) return;
        if (other.transform.tag=="Player")
        {
            for (int i = 0; i < m_colliderExitEvents.Count; i++)
                m_colliderExitEvents[i](other);
        }
    }

}
