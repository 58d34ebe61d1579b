/*
 * On Awake, adds each non-null texture to a shared static map keyed by instance ID, skipping IDs
 * already present, then drops the array so the map alone holds them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CacheAssets : MonoBehaviour
{
    [PackTool.Pack]
    public Texture[] textures;

    public static Dictionary<int, Object> CacheList = new Dictionary<int, Object>();
    void Awake()
    {
        if (textures == null || textures.Length == 0)
            return;
        int insId = 0;
        foreach (var obj in textures)
        {
            if (obj == null || CacheList.ContainsKey(insId = obj.GetInstanceID()))
                continue;
            CacheList.Add(insId, obj);
        }

        textures = null;
    }
}
