using UnityEngine;

/// <summary>
/// Set on a projectile prefab whose flight leaves a trail of colliders: one m_colliderPrefab is laid every
/// m_distance along the path and lives m_colliderTimeLife seconds.
/// </summary>
public class UFOPathSetting : MonoBehaviour
{
    public Collider m_colliderPrefab;
    public float m_colliderTimeLife = 1f;
    public float m_distance = 1f;
}
