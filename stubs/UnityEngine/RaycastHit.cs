// Stand-in for the Unity engine: RaycastHit, what Physics.Raycast found.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;

        /// <summary>
        /// This is always the collider's transform here; Unity gives the attached Rigidbody's
        /// transform when there is one.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }

        public float distance { get { return m_Distance; } set { m_Distance = value; } }
    }
}
