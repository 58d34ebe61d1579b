/*
 * Remembers the shared material each renderer had when it was first added, and can put those
 * materials back later.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleRenderReset : MonoBehaviour 
{
    [System.Serializable]
    public class Info
    {
        public Renderer render;
        public Material material;
    }

    public List<Info> m_list = new List<Info>();

    public void AddRender(Renderer render)
    {
        foreach (Info item in m_list)
        {
            // A renderer that is already listed is ignored, so its first recorded material is
            // kept.
            if (item.render == render)
            {
                return;
            }
        }
        Info info = new Info();
        info.render = render;
        info.material = info.render.sharedMaterial;
        m_list.Add(info);
    }

    public void ResetRender()
    {
        foreach (Info item in m_list)
        {
            // Renderers destroyed since they were added are skipped.
            if (item.render != null)
            {
                item.render.sharedMaterial = item.material;
            }
        }
    }


}
