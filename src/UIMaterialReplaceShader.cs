/*
 * Hands out copies of a material with a different shader. The copies are cached by the source
 * material's instance ID plus the shader name, so repeated requests share one copy. If the
 * material already uses that shader, it is returned as is.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMaterialReplaceShader  {

    static Dictionary<string, Object> MaterialList = new Dictionary<string, Object>();
    public static Material GetShaderMaterial(Material mat,Shader shader)
    {
        if (mat == null)
            return null;
        if (mat.shader == shader)
            return mat;
        // An instance ID of 12 with shader "UI" gives the key "12UI".
        string key = mat.GetInstanceID()+ shader.name;
        Object o = null;
        if(MaterialList.TryGetValue(key, out o))
        {
            // A cached copy that Unity has destroyed compares equal to null, so a new copy is made
            // and replaces it.
            if (o != null)
            {
                Material mat_tmp = (Material)o;
                return mat_tmp;
            }
        }
        
        
        Material mat_new = new Material(mat);
        mat_new.shader = shader;
        MaterialList[key] = mat_new;
            return mat_new;
    }
}
