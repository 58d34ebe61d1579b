/*
 * Prepares a character model's skinned meshes for rendering and effects. The constructor walks
 * each SkinnedMeshRenderer under the model. The first one whose name starts with "wuqi" has its
 * bone transforms snapshotted. The others get their render queue changed, and also their material
 * when isme is set. Every renderer gets an EffectAddMaterial and is moved to the given layer.
 * ChangeMaterial and AddMeshEffect then work on that list of components, and ResetBone restores
 * the snapshotted bone pose.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoleRenderManage
{
    /// <summary>
    /// Snapshot of one renderer's bone local transforms taken at construction, which Reset writes
    /// back.
    /// </summary>
    class MeshBone
    {
        public SkinnedMeshRenderer m_render;
        private Transform[] m_trans;
        private Vector3[] m_poss;
        private Quaternion[] m_rots;
        private Vector3[] m_scales;
        public MeshBone(SkinnedMeshRenderer render)
        {
            m_render = render;
            // With no bones, the arrays stay null and Reset does nothing.
            if (m_render.bones != null && m_render.bones.Length >= 1)
            {
                m_trans = m_render.bones;
                m_poss = new Vector3[m_render.bones.Length];
                m_rots = new Quaternion[m_render.bones.Length];
                m_scales = new Vector3[m_render.bones.Length];
                for (int i = 0; i < m_render.bones.Length; i++)
                {
                    // Null bone slots are skipped here and in Reset, so their array entries are
                    // never used.
                    if (m_trans[i] == null)
                    {
                        continue;
                    }
                    m_poss[i] = m_trans[i].localPosition;
                    m_rots[i] = m_trans[i].localRotation;
                    m_scales[i] = m_trans[i].localScale;
                }
            }
        }

        public void Reset()
        {
            if(m_trans == null)
            {
                return;
            }
            for (int i = 0; i < m_render.bones.Length; i++)
            {
                if (m_trans[i] == null)
                {
                    continue;
                }
                m_trans [i].localPosition = m_poss [i];
                m_trans [i].localRotation = m_rots [i];
                m_trans [i].localScale = m_scales [i];
            }
        }
    };

    MeshBone m_wuqi;
    List<EffectAddMaterial> m_renders = new List<EffectAddMaterial>();

    public RoleRenderManage(GameObject model, bool isme, string renderLayer)
    {
        // On a null model nothing is set up. ChangeMaterial then returns true without changing
        // anything, and AddMeshEffect returns an empty list.
        if (model == null)
        {
            Debuger.LogError("模型为空");
            return;
        }
        SkinnedMeshRenderer[] renders = model.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (renders != null)
        {
            foreach (SkinnedMeshRenderer render in renders)
            {
                if(render.name.StartsWith("wuqi"))
                {
	                // Only the first matching renderer is snapshotted. Later "wuqi" renderers are
	                // still added to m_renders below.
	                if(m_wuqi == null)
	                {
		                m_wuqi = new MeshBone(render);
	                }
                }
                else
                {
                    RoleRaySolid.ChangeRenderQueue(render);

                    if (isme)
                    {
                        RoleRaySolid.ChangeMaterial(render, model);
                    }
                }

                // Every renderer, including the "wuqi" ones, gets a fresh EffectAddMaterial
                // through AddComponent, so building twice on the same model adds a second
                // component.
                m_renders.Add(render.gameObject.AddComponent<EffectAddMaterial>());
                render.gameObject.layer = ComLayer.GetLayer(renderLayer);
            }
        }
        // The model's parent also gets the render layer.
        if (model.transform.parent != null)
        {
            ComLayer.SetRenderLayer(model.transform.parent.gameObject, renderLayer);
        }
    }

    public void ResetBone()
    {
        if(m_wuqi != null)
        {
            m_wuqi.Reset();
        }
    }

    public bool ChangeMaterial(bool play, bool add, Material mat)
    {
        foreach (EffectAddMaterial render in m_renders)
        {
            // Stops at the first component that reports failure. Components before it keep their
            // change, and later ones are not touched.
            if (!render.AddOrChangeMaterial(play, add, mat))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns one new prefab instance per tracked renderer, parented to it at zero local position
    /// and identity rotation.
    /// </summary>
    public List<GameObject> AddMeshEffect(bool play, GameObject prefabs)
    {
        List<GameObject> ret = new List<GameObject>();
        foreach (EffectAddMaterial render in m_renders)
        {
            GameObject go = GameObject.Instantiate(prefabs) as GameObject;
            ret.Add(go);
            go.transform.parent = render.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            EffectMeshBase com = go.GetComponent<EffectMeshBase>();
            if (com != null)
            {
                // A prefab without EffectMeshBase is still instantiated, parented and returned;
                // only an error is logged.
                com.enabled = true;
            }
            else
            {
                Debuger.LogError("mesh特效出错，缺少脚本 EffectMeshBase");
            }
        }
        return ret;
    }
}
