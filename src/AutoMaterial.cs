using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of materials with another render queue, shared: one copy per material and queue.
/// </summary>
public static class AutoMaterial
{
    static Dictionary<Material, Dictionary<int, Material>> sCopies = new Dictionary<Material, Dictionary<int, Material>>();

    public static Material GetMaterialQueue(Material mat, int queue)
    {
        if (mat == null || mat.renderQueue == queue)
        {
            return mat;
        }
        Dictionary<int, Material> byQueue;
        if (!sCopies.TryGetValue(mat, out byQueue))
        {
            byQueue = new Dictionary<int, Material>();
            sCopies.Add(mat, byQueue);
        }
        Material copy;
        if (!byQueue.TryGetValue(queue, out copy) || copy == null)
        {
            copy = new Material(mat);
            copy.name = mat.name + "(Instances)";
            copy.renderQueue = queue;
            byQueue[queue] = copy;
        }
        return copy;
    }

    /// <summary>
    /// A new array: each material with the queue (null stays null).
    /// </summary>
    public static Material[] GetMaterialsQueue(Material[] mats, int queue)
    {
        if (mats == null)
        {
            return null;
        }
        Material[] result = new Material[mats.Length];
        for (int i = 0; i < mats.Length; i++)
        {
            result[i] = GetMaterialQueue(mats[i], queue);
        }
        return result;
    }
}
