/*
 * Shows a hero's combat power, taken from its attribute agent, as text.
 */
using UnityEngine;

public class UIHeroRoleControl : MonoBehaviour {

	public UILabel fightData;	//战斗力

	public void Init(RoleData roleData)
	{
		fightData.text = roleData.m_attriAgent.GetRoleCapacity().ToString ();
	}
	
	
}
