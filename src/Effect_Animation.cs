/*
 * A real-time rate limiter, plus two components that only hold inspector data: an effect prefab
 * name and a bone to follow.
 */
using UnityEngine;
public class CheckInterval
{
	public CheckInterval (float interval)
	{
		m_interval = interval;
	}
	private float m_time = 0;
	private float m_interval = 0;
	public bool Check ()
	{
		if (Time.realtimeSinceStartup - m_time > m_interval)
		{
			m_time = Time.realtimeSinceStartup;
			return true;
		}
		return false;
	}
}
public class EffectTriggerManageSetting : MonoBehaviour
{
	public string m_effectPrefabsName;

}
public class ItemDropFollowBone : MonoBehaviour
{
	public Transform m_followBone;
}
