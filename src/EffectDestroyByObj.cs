using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Destroys the objects in m_list together with the object it sits on.
/// </summary>
public class EffectDestroyByObj : MonoBehaviour
{
    public List<GameObject> m_list = new List<GameObject>();

    void OnDestroy()
    {
        foreach (GameObject go in m_list)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }
        m_list.Clear();
    }
}
