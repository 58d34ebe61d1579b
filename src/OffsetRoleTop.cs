using UnityEngine;

/// <summary>
/// Keeps a projectile above a role's head: each LateUpdate it is put at the role's position raised by the
/// role's hit distance times m_heightMul plus m_offset.
/// </summary>
public class OffsetRoleTop : MonoBehaviour
{
    public float m_heightMul = 2f;
    public float m_offset = 0.5f;

    private BaseRole m_role;

    public void Init(BaseRole role)
    {
        m_role = role;
        LateUpdate();
    }

    void LateUpdate()
    {
        if (m_role == null || m_role.transform == null)
        {
            return;
        }
        float height = m_role.m_roleModel != null ? m_role.m_roleModel.m_beHitDistance * m_heightMul : 0;
        transform.position = m_role.transform.position + Vector3.up * (height + m_offset);
    }
}
