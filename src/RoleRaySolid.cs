/*
 * Switches a role's renderer to a Custom/Ray_Solid shader variant with a fixed ghost colour, power
 * and render queue. It can also push every shared material of a renderer to the transparent queue.
 * Both do nothing when useRaySolid is off. ChangeMaterial first registers the renderer with the
 * model's RoleRenderReset component, adding one if missing.
 */
using UnityEngine;
using UnityEngine.Rendering;
//rim light
public class RoleRaySolid {
    public static bool useRaySolid = true;
    private static Color color = new Color(0, 0.54509807f, 1, 1);
    private static float power = 5.72f;

    public static void ChangeMaterial(Renderer render, GameObject model)//need change Material shader to ray_solid
    {
        if (!useRaySolid) return;
        RoleRenderReset reset = model.GetComponent<RoleRenderReset>();
        if (reset == null)
        {
            reset = model.AddComponent<RoleRenderReset>();
        }
        reset.AddRender(render);

        Material material = render.material;
        Shader shader = null;
        if (material.shader == null)
        {
            shader = Shader.Find("Custom/Ray_Solid");
        }
        else
        {
            string oldShaderName = material.shader.name;
            // The old shader's "_ETC..." suffix is carried over, so "X_ETC_Alpha" looks up
            // "Custom/Ray_Solid_ETC_Alpha". With no suffix, or no such shader, plain
            // Custom/Ray_Solid is used.
            int index = oldShaderName.LastIndexOf("_ETC");
            if (index != -1)
            {
                oldShaderName = "Custom/Ray_Solid" + oldShaderName.Substring(index);
                shader = Shader.Find(oldShaderName);
            }
        }
        if (shader == null)
        {
            shader = Shader.Find("Custom/Ray_Solid");
        }
        render.material.shader = shader;
        // After render.material above, sharedMaterial is this renderer's own material instance.
        render.sharedMaterial.SetColor("_GhostColor", color);
        render.sharedMaterial.SetFloat("_Pow", power);
        render.sharedMaterial.renderQueue = 2990;
    }


    public static void ChangeRenderQueue(Renderer render)
    {
        if (!useRaySolid) return;
        Material[] materials = render.sharedMaterials;
        for (int i = 0; i < materials.Length; i++)
        {
            if (materials[i] != null)
            {
                materials[i].renderQueue = (int)RenderQueue.Transparent; //3000
            }
        }
    }
}
