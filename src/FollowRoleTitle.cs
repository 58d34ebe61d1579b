/*
 * Each frame, shows the title object only while its role is created, alive and not under a
 * BornController. Once the role is dead, detaches the object, returns it through
 * ObjectPool.Destroy and drops both references.
 */
using UnityEngine;

public class FollowRoleTitle : MonoBehaviour {

	public BaseRole m_role;
	public GameObject m_go;

	void SetGoActive(bool active)
	{
		if(active && m_go.activeSelf == false)
		{
			m_go.SetActive(true);
		}
		
		if(!active && m_go.activeSelf)
		{
			m_go.SetActive(false);
		}
	}

	void Update () 
	{
		if(m_role == null || m_go == null)
			return;
		
		if(m_role.isdeath)
		{
			m_go.transform.parent = null;
			ObjectPool.Destroy(m_go);
			m_go = null;
			m_role = null;
			return;
		}
		
		if(m_role.afterCreateAndAlive)
		{
			Controller controller = m_role.baseController.controller.GetCurController();
			if(controller is BornController)
			{
				SetGoActive(false);
			}
			else
			{
				SetGoActive(true);
			}
		}
		else
		{
			SetGoActive(false);			
		}
	}
}
