/*
 * Applies one material to a renderer through the EffectAddMaterial component on that renderer's
 * GameObject, creating that component if needed, and later removes the same material. AddMaterial
 * remembers the mode and the exact material that ended up on the renderer. RemoveMaterial hands
 * that material back to the component, so the two calls are meant to be made in pairs on one
 * instance.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class EffectBaseChangeMaterial
{
    public Renderer m_render;
    public Material m_material;
    private bool m_isAddMaterial;

    private EffectAddMaterial m_ctrl;
    //附加材质
    public bool AddMaterial(Transform transform, Material material, bool isAddMaterial, bool useOldTexture = false)
    {
        if ( (m_render = transform.GetComponent<Renderer>() ) == null
            && transform.parent != null)
        {
            m_render = transform.parent.GetComponent<Renderer>();
        }

        m_material = null;

        if ( m_render == null || material == null ) return false; 

        m_isAddMaterial = isAddMaterial;
        m_ctrl = m_render.gameObject.GetComponent<EffectAddMaterial>();
        if (m_ctrl == null)
        {
            m_ctrl = m_render.gameObject.AddComponent<EffectAddMaterial>();
        }

        // When the component rejects the material (for example, in replace mode when it is already
        // applied), m_ctrl is cleared so that RemoveMaterial does nothing.
        if ( !m_ctrl.AddOrChangeMaterial(true,m_isAddMaterial,material) )
        {
            m_ctrl = null;
            return false;
        }

        if (m_isAddMaterial)
        {
            var matptr = m_render.sharedMaterials;
            // In append mode, the last slot is the copy that EffectAddMaterial just created.
            m_material = matptr[matptr.Length - 1];
        }
        else
        {
            // Reading Renderer.material gives this renderer its own instance of the new shared
            // material. The instance is renamed to the source's name so that the name matching in
            // EffectAddMaterial finds it again on removal.
            m_material = m_render.material;
            m_material.name = material.name;
        }

        // Copies the main texture, and an alpha texture if there is one, from the renderer's
        // original material onto the new material.
        if ( useOldTexture)
        {

            Texture tex, texalpha;
            m_ctrl.GetMainTex( out tex, out texalpha );

            if (tex != null)
            {
                var shaderName = m_material.shader.name;
                //先设置模型主纹理 模型主纹理可能是以前的 所以到外面设置一次 设置alpha图如果有的话
                if (texalpha == null)
                {
                    if (shaderName.Contains("_ETCR"))
                    {
                        // Removes the last five characters, the length of "_ETCR", to switch to
                        // the shader variant that has no alpha texture.
                        m_material.shader = PackTool.Util.FindShader(shaderName.Substring(0, shaderName.Length - 5));
                    }
                    m_material.SetTexture("_MainTex", tex);
                }
                else
                {
                    if (!shaderName.Contains("_ETCR"))
                    {
                        m_material.shader = PackTool.Util.FindShader(shaderName + "_ETCR");
                    }
                    m_material.SetTexture("_MainTex", tex);
                    m_material.SetTexture("_MainTexAlpha", texalpha);
                }
            }
            else
            {
                // The material stays applied and m_ctrl stays set, so RemoveMaterial still undoes
                // it even though this call returns false.
                return false;
            }

        }

        return true;
    }
    //移除附加材质
    public void RemoveMaterial()
    {
        if (m_ctrl != null)
        {
            m_ctrl.AddOrChangeMaterial(false,m_isAddMaterial, m_material);
        }
    }

}
