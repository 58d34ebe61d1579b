// Stand-in for the Unity engine: Mesh, its vertex arrays kept as given; bounds from the vertices.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        /// <summary>
        /// Reading uv gives the stored array itself here, unlike Unity, whose uv property returns a
        /// copy.
        /// </summary>
        public Vector2[] uv = new Vector2[0];
        public Bounds bounds;

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            uv = new Vector2[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            for (int i = 1; i < m_Vertices.Length; i++) b.Encapsulate(m_Vertices[i]);
            bounds = b;
        }

        internal void CopyFrom(Mesh other)
        {
            m_Vertices = (Vector3[])other.m_Vertices.Clone();
            uv = (Vector2[])other.uv.Clone();
            bounds = other.bounds;
        }
    }
}
