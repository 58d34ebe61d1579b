/*
 * Collects the child colliders once and makes them triggers. Mesh colliders are disabled, and
 * every other collider gets a UFOCollider. SetUFO then binds each of those forwarders to one UFO.
 */
using UnityEngine;
using System.Collections.Generic;

public class UFOColliderList : MonoBehaviour
{
	
	public List<UFOCollider> m_ufoColliders = new List<UFOCollider>();
	Collider[] m_colliders;
    private void Init()
    {
        // The null check makes the scan run only once, even though both OnEnable and SetUFO call
        // Init.
        if (m_colliders == null)
        {
            m_colliders = transform.GetComponentsInChildren<Collider>();
            foreach (var item in m_colliders)
            {
                item.isTrigger = true;
                if (item is MeshCollider)
                {
                    item.enabled = false;
                    continue;
                }
                m_ufoColliders.Add(item.gameObject.AddComponent<UFOCollider>());
            }
        }
    }
    void OnEnable()
    {
        Init();
    }
	public void SetUFO(UFO ufo)
	{
        Init();
		foreach (var item in m_ufoColliders)
		{
			item.SetUFO(ufo);
		}
	}
}
