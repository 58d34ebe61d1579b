/*
 * Temporarily adds a material to an object's skinned meshes. GameObjectAddMat loads the material
 * by name, and OnLoadMat unpacks the object and callback and starts a coroutine on RoomRoot. The
 * coroutine adds the material, then calls the callback every frame with the elapsed real time. It
 * removes the material once the callback returns true or the object is gone or inactive.
 */
using UnityEngine;
using System.Collections;
using PackTool;
using System.Collections.Generic;
public class EffectManage
{
    public delegate bool OnChangeMaterail(Material r, float timePass);
    public static void GameObjectAddMat(GameObject go, string mat,  OnChangeMaterail fun)
    {
        // The target object and the callback travel through the loader as an object array: index 0
        // holds the object and index 1 the callback.
        PackTool.AssetsLoad.LoadMaterail(mat, OnLoadMat, new object[] { go, fun });
    }

    static void OnLoadMat(Material mat, object para)
    {
        object[] arr = para as object[];
        RoomRoot.instance.StartCoroutine(OnGameObjectAddMat(arr[0] as GameObject, mat, (OnChangeMaterail)arr[1]));
    }

    /// <summary>
    /// Checks the transform itself and then each ancestor, so any renderer under a node named
    /// fx_chibang_root is left alone.
    /// </summary>
    static bool IsChiBang(Transform trans)
    {
        while (true)
        {
            if (null == trans)
                return false;
            if ("fx_chibang_root" == trans.name)
                return true;

            trans = trans.parent;
        }
    }
    static IEnumerator OnGameObjectAddMat(GameObject go, Material mat, OnChangeMaterail fun)
    {
        SkinnedMeshRenderer[] renders = go.GetComponentsInChildren<SkinnedMeshRenderer>();
        List<EffectAddMaterial> eList = new List<EffectAddMaterial>();
        List<Material> matList = new List<Material>();
        if (null != renders)
        {
            foreach (var r in renders)
            {
                EffectAddMaterial e = r.gameObject.GetComponent<EffectAddMaterial>();
                if(null == e)
                {
                    e = r.gameObject.AddComponent<EffectAddMaterial>();
                }

                if (IsChiBang(e.gameObject.transform))
                    continue;
                // If any renderer already has this material, the whole coroutine ends here. That
                // skips the timed loop and also the removal for renderers changed earlier in this
                // pass.
                if (EffectAddMaterial.IsMaterailExist(r.GetComponent<Renderer>(), mat))
                {
                    yield break;
                }

                e.AddOrChangeMaterial(true, true, mat);
                eList.Add(e);
                matList.Add(r.sharedMaterials[r.sharedMaterials.Length - 1]);
            }

            bool finish = false;
            float timeBegin = Time.realtimeSinceStartup;
            while (!finish)
            {
                if (null == go || !go.activeSelf || !go.activeInHierarchy)
                {
                    break;
                }

                float timePlay = Time.realtimeSinceStartup - timeBegin;

                // The first material for which the callback returns true ends the loop, and the
                // remaining materials are not passed to it in that frame.
                for (int i = 0; i < matList.Count; ++i)
                {
                    if(fun(matList[i], timePlay))
                    {
                        finish = true;
                        break;
                    }
                }

                yield return 0;
            }

            foreach (var e in eList)
            {
                e.AddOrChangeMaterial(false, true, mat);
            }
        }
    }
}
