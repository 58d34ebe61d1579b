/*
 * Replaces a mesh renderer's shared material with m_newMaterial while the effect plays, and puts
 * the stored one back when it stops.
 */
using PackTool;
using UnityEngine;


public class EffectEventChangeMaterial : EffectBaseRole
{
    public Renderer m_mesh;
    [Pack]
    //新的材质
    public Material m_newMaterial;

    private Material m_oldMaterial = null;
    private bool m_setflg = false;

    public override void SetPlay(bool play)
    {
        if (m_mesh == null)
        {
            return;
        }

        if (play == true)
        {
            // The flag stops a repeated play from overwriting the stored original with the new
            // material.
            if (m_setflg == false)
            {
                m_oldMaterial = m_mesh.sharedMaterial;
                m_mesh.sharedMaterial = m_newMaterial;
                m_setflg = true;
            }
        }
        else
        {
            if (m_setflg == true)
            {
                // When no original was stored, the flag is still cleared but the new material
                // stays on the mesh.
                if (m_oldMaterial != null)
                {
                    m_mesh.sharedMaterial = m_oldMaterial;
                }
                m_setflg = false;
            }
        }
    }

}
