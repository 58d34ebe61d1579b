/*
 * Adds a mesh effect prefab to the role's renderer while a buff lasts. OnEffect loads the prefab
 * named by the parameter string, the load callback registers it with the render manager, and
 * OnExit removes the objects that call returned.
 */
using System.Collections.Generic;
using UnityEngine;
using PackTool;

public class BuffAddMeshEffect : BuffEffect
{
    public const string NAME = "mesh特效";
    List<GameObject> m_goList;
    public BuffAddMeshEffect() { }

    public override void OnEffect()
    {
        // Cleared first, so an exit before the load completes has nothing to remove.
        m_goList = null;
        PrefabLoad.Load(m_effectPrototype.effectPara, OnPrefabLoadEnd);
    }
    void OnPrefabLoadEnd(GameObject obj, object p)
    {
        if (obj == null)
        {
            return;
        }
        if (m_isBuffActive == false)
        {
            return;
        }
        m_goList = m_role.m_roleModel.m_renderManage.AddMeshEffect(true, obj);
    }

    public override void OnExit()
    {
        if (m_goList == null)
        {
            return;
        }
        foreach (var item in m_goList)
        {
            if (item == null)
            {
                continue;
            }
            // Objects with an EffectMeshBase fade out through DestroySmooth, and the others are
            // destroyed at once.
            EffectMeshBase effectMesh = item.GetComponent<EffectMeshBase>();
            if (effectMesh == null)
            {
                GameObject.DestroyImmediate(item);
            }
            else
            {
                effectMesh.DestroySmooth();
            }
        }
    }
}
