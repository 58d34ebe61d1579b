/*
 * Copies the current deformed pose of a SkinnedMeshRenderer into a private mesh every frame, so
 * the MeshFilter on this object follows the animated skin. Start looks for the renderer on this
 * object first, then on its parent, and disables the component if neither has one. DestroySmooth
 * stops legacy particle emission and lets the particle animator remove the object. If either
 * particle component is missing, it destroys the object at once.
 */
using UnityEngine;


namespace Effect
{
    [ExecuteInEditMode]
    public class SkinnedBakeMesh : EffectMeshBase
    {
        Mesh mMesh;
        SkinnedMeshRenderer mSkinnedMeshRenderer;

        private ParticleEmitter m_pe;
        private ParticleAnimator m_pa;

        private bool m_needDestroy;

        void Start()
        {
            m_needDestroy = false;
            m_pa = GetComponent<ParticleAnimator>();
            m_pe = GetComponent<ParticleEmitter>();
            mSkinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
            if (mSkinnedMeshRenderer == null)
            {
                if (transform.parent != null)
                {
                    mSkinnedMeshRenderer = transform.parent.GetComponent<SkinnedMeshRenderer>();
                }
                if (mSkinnedMeshRenderer == null)
                {
                    // Disabling stops Update, which would otherwise call BakeMesh with no
                    // renderer.
                    enabled = false;
                    return;
                }

            }
            else
            {
                Debuger.LogError("SkinnedMeshRenderer 脚本应该挂在skin的子节点，不然动作会出问题");
            }
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            if (meshFilter == null)
            {
                meshFilter = gameObject.AddComponent<MeshFilter>();
            }
            // Each component gets its own new mesh, assigned as sharedMesh so that BakeMesh writes
            // straight into what the MeshFilter shows.
            mMesh = new Mesh();
            meshFilter.sharedMesh = mMesh;
        }

        void Update()
        {
            mSkinnedMeshRenderer.BakeMesh(mMesh);

            // Once smooth destruction has started, emission is kept off and autodestruct kept on
            // every frame.
            if (m_needDestroy)
            {
                if (m_pe != null)
                {
                    m_pe.emit = false;
                }
                if (m_pa != null)
                {
                    m_pa.autodestruct = true;
                }
            }
        }

        public override void DestroySmooth()
        {
            if (m_pe != null && m_pa != null)
            {
                m_pe.emit = false;
                m_pa.autodestruct = true;
                m_needDestroy = true;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
