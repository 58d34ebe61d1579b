/*
 * Tracks extra materials that effects put on the Renderer of this GameObject and undoes them in
 * the right order. Awake stores the renderer's original shared material as the first list entry.
 * In replace mode, the list works as a stack: each new material becomes the renderer's shared
 * material and is pushed, and removing one re-applies whatever is then on top. In append mode, a
 * copy of the material goes into a new last slot of sharedMaterials, and removing it drops one
 * matching slot. Materials are matched by reference or by name, so Unity's " (Instance)" copies
 * still match their source.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;


public class EffectAddMaterial : MonoBehaviour
{
    /// <summary>
    /// Null when the GameObject has no Renderer; both Impl methods then refuse to act.
    /// </summary>
    private Renderer m_render;

    /// <summary>
    /// Index 0 of m_changeMaterialList holds the same material, and the GetMainTex overloads read
    /// it from there.
    /// </summary>
    private Material srcMat;

    //材质列表
    private List<Material> m_changeMaterialList = new List<Material>();
    /// <summary>
    /// Awake runs before any AddOrChangeMaterial call, so the original material is always at index
    /// 0 once a Renderer exists.
    /// </summary>
    void Awake()
    {
        m_render = GetComponent<Renderer>();
        if (m_render != null)
        {
            srcMat = m_render.sharedMaterial;
            m_changeMaterialList.Add(srcMat);
        }
    }

    /// <summary>
    /// Re-applies the most recently pushed material that is still in the list. When every
    /// replacement has been removed, this is the original from Awake.
    /// </summary>
    private void ResetMaterial()
    {
        if (m_changeMaterialList.Count != 0)
            m_render.sharedMaterial = m_changeMaterialList[m_changeMaterialList.Count - 1];
    }

    //获取主纹理 
    public Texture GetMainTex()
    {
        // Returns null when the renderer had no shared material at Awake.
        if (m_changeMaterialList[0] == null) return null;
        return m_changeMaterialList[0].mainTexture;
    }

    //获取主纹理 和 alpha纹理 没有alpha 为null
    public void GetMainTex(out Texture tex, out Texture texalpha)
    {
        tex = null; texalpha = null;
        // Reads the original material from Awake, not the current one, so callers get the texture
        // from before any replacement.
        Material mat = (m_changeMaterialList == null || m_changeMaterialList.Count == 0) ? null : m_changeMaterialList[0];

        if (mat == null)
            return;

        var mtexname = "_MainTex";
        // tex is filled only when _MainTex exists, and texalpha only when _MainTexAlpha also
        // exists. Otherwise both stay null.
        if (mat.HasProperty(mtexname))
        {
            if (mat.HasProperty("_MainTexAlpha"))
            {
                tex = mat.GetTexture("_MainTex");
                texalpha = mat.GetTexture("_MainTexAlpha");
            }
            else
            {
                tex = mat.GetTexture("_MainTex");
            }
        }
    }

    //改变材质 add 是否附加到材质上还是替换材质上

    public bool AddOrChangeMaterial(bool play, bool add, Material mat)
    {
        // add chooses between appending a slot (ImplAddMaterial) and replacing the shared material
        // (ImplChangeMaterial). play chooses between applying and removing.
        if (mat == null) return false;
        if (add) return ImplAddMaterial(play, mat);
        else return ImplChangeMaterial(play, mat);
    }

    /// <summary>
    /// Scans every slot and returns true if any slot matches mat under IsMaterialEqual.
    /// </summary>
    public static bool IsMaterailExist(Renderer render, Material mat)
    {
        var exist = false;
        //查看是否已添加材质       
        for (int i = 0; i < render.sharedMaterials.Length; i++)
        {
            if (IsMaterialEqual(render.sharedMaterials[i], mat))
            {
                exist = true;
            }
        }
        return exist;
    }

    /// <summary>
    /// Two names match when they are equal, or when the longer one starts with the shorter and ends
    /// with "(Instance)". For example, "Glow" matches "Glow (Instance)", but "Glow" does not match
    /// "GlowRed". A null mat1 never matches.
    /// </summary>
    static bool IsMaterialEqual(Material mat1,Material mat2)
    {
        if (mat1 == null)
        {
            return false;
        }
        string longerName = "";
        string longerNameSub = "";
        // When the lengths are equal, mat2 is treated as the longer name, which only matters for
        // the equality test.
        if (mat1.name.Length > mat2.name.Length)
        {
            longerName = mat1.name;
            longerNameSub = mat2.name;
        }
        else
        {
            longerNameSub = mat1.name;
            longerName = mat2.name;
        }
        if (longerName.Equals(longerNameSub))
        {
            return true;
        }
        else if (longerName.StartsWith(longerNameSub) && longerName.EndsWith("(Instance)"))
        {
            return true;
        }
        return false;
    }
    //改变材质
    private bool ImplChangeMaterial(bool play, Material newMaterial)
    {
        if (m_render == null)
            return false;

        int find = -1;
        for (int i = 0; i < m_changeMaterialList.Count; i++)
        {
            if (IsMaterialEqual(m_changeMaterialList[i], newMaterial))
            {
                find = i;
                break;

            }
        }
        if (play)
        {
            // Playing a material that already matches an entry fails and pushes nothing, so the
            // stack holds no duplicates.
            if (find != -1)
                return false;
            m_render.sharedMaterial = newMaterial;
            m_changeMaterialList.Add(m_render.sharedMaterial);
        }
        else
        {
            // Stopping a material that is not in the list changes nothing but still returns true.
            if (find != -1)
            {
                m_changeMaterialList.RemoveAt(find);
                ResetMaterial();
            }                
        }
        return true;
    }
    //附加材质
    private bool ImplAddMaterial(bool play, Material newMaterial)
    {
        if (m_render == null)
            return false;
        //查看是否已添加材质
        var Materialsptr = m_render.sharedMaterials;
        int find = -1;
        // A slot holding the exact same reference wins and ends the scan. Otherwise the first slot
        // whose name matches is kept, and the scan goes on in case an exact reference appears
        // later.
        for (int i = 0; i < Materialsptr.Length; i++)
        {
            if (Materialsptr[i] == newMaterial)
            {
                find = i;
                break;
            }
            else if (find == -1 && IsMaterialEqual(Materialsptr[i], newMaterial))
            {
                find = i;
            }
        }

        if (play)
        {
            // When playing, find is ignored, so the same material can be appended more than once.
            Material[] newMaterialsptr = new Material[Materialsptr.Length + 1];
            //复制材质           
            for (int i = 0; i < Materialsptr.Length; i++)
            {
                newMaterialsptr[i] = Materialsptr[i];
            }
            // The appended entry is a new copy, and it gets the source's name so that a later
            // name-based removal finds it.
            newMaterialsptr[newMaterialsptr.Length - 1] = Instantiate(newMaterial) as Material;
            newMaterialsptr[newMaterialsptr.Length - 1].name = newMaterial.name;

            m_render.sharedMaterials = newMaterialsptr;
        }
        else
        {
            // Removal fails only when no slot matched by reference or by name.
            if (find == -1) return false;

            Material[] newMaterialsptr = new Material[Materialsptr.Length - 1];

            var count = 0;
            var has = false;
            for (int i = 0; i < Materialsptr.Length; i++)
            {
                // Skips exactly the one slot at index find and copies every other slot in order
                // into the array, which is one slot shorter.
                if (find == i && !has) has = true; //只会删除一个
                else newMaterialsptr[count++] = Materialsptr[i];
            }    
            m_render.sharedMaterials = newMaterialsptr;
        }
        return true;
    }

}
