/*
 * Shows a tower's range circle while a role flagged m_isMe, and an enemy of the tower, is inside
 * its trigger, and hides the other circle meanwhile. SetInfo must be called first; until then
 * Update and the trigger handlers do nothing. Trigger events add and remove the role. Update hides
 * the circle once the tower is dead, the tracked list is empty, or the first tracked role has
 * died.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerDetectCircle : MonoBehaviour
{
	BaseRole m_role;
	
	GameObject m_circleObj;
    GameObject m_otherCircleObj;
	List<BaseRole> m_enemyRoles = new List<BaseRole>();		//目前在建筑攻击范围内的角色
	
	public void SetInfo(BaseRole role, GameObject go, GameObject other)
	{
		m_role = role;
		m_circleObj = go;
        m_otherCircleObj = other;
		// Drops any roles tracked for a previously set tower.
		m_enemyRoles.Clear();
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		if(m_role == null || m_circleObj == null)
		{
			return;
		}
		
		if(m_role != null && m_role.afterCreateAndAlive == false)
		{
			m_circleObj.SetActive(false);
			m_enemyRoles.Clear();
			return;
		}
		
		// Only the first entry's life is checked, but the whole list is cleared when it fails.
		if(m_enemyRoles.Count == 0 || m_enemyRoles[0].afterCreateAndAlive == false)
		{
			m_circleObj.SetActive(false);
			m_enemyRoles.Clear();
			return;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(m_circleObj == null)
		{
			return;
		}
		
		RoleController rc = other.GetComponent<RoleController>();
		
		if(rc != null && rc.character.m_isMe == true)
		{
			if(m_role != null && m_role.IsEnemy(rc.character))
			{
				if(m_enemyRoles.Contains(rc.character) == false)
				{
					m_enemyRoles.Add(rc.character);
					m_circleObj.SetActive(true);
	                if (m_otherCircleObj != null)
	                {
	                    m_otherCircleObj.SetActive(false);
	                }
				}
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(m_circleObj == null)
		{
			return;
		}
		
		RoleController rc = other.GetComponent<RoleController>();
		
		if(rc != null && rc.character.m_isMe == true)
		{
			if(m_role != null && m_role.IsEnemy(rc.character))
			{
				if(m_enemyRoles.Contains(rc.character))
				{
					m_enemyRoles.Remove(rc.character);
				}

                // The main circle is not hidden here; Update hides it on the next frame once the
                // list is empty.
                if (m_otherCircleObj != null && m_otherCircleObj.activeSelf == false)
                {
                    m_otherCircleObj.SetActive(true);
                }				
			}
		}
	}	
}
