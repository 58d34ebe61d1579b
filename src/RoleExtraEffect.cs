/*
 * Holds a list of extra effect objects tagged Normal or Weapon, and switches all of them on or off
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleExtraEffect : MonoBehaviour
{
    [System.Serializable]
    public class Info
    {
        public GameObject go;
        public Type type;
    }

    public enum Type
    {
        Normal,
        Weapon
    }

    public List<Info> m_effect;

    public void SetEffectActive(bool active)
    {
        // Applies to every entry whatever its Type, and expects each go to be non-null.
        for (int index = 0; index < m_effect.Count; ++index)
        {
            Info i = m_effect[index];
            i.go.SetActive(active);
        }
    }
}
