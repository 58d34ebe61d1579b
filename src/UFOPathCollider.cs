/*
 * A pooled trigger segment left along a projectile's path. It lives until m_timelen real seconds
 * pass after it is enabled, or until its owning projectile is gone or inactive. It forwards
 * trigger enter and exit to the path skill and remembers the accepted colliders, so disabling it
 * sends an exit for each one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UFOPathCollider : MonoBehaviour
{
    public float m_timelen;
    public UFOPathManage m_ufoPathManage;

    /// <summary>
    /// Set on enable from unscaled real time, so the segment's lifetime ignores time scale and
    /// MainTime.
    /// </summary>
    float m_timebegin;
    List<Collider> m_touchTargets = new List<Collider>();

    public void Init(UFOPathManage path, float timelen)
    {
        m_ufoPathManage = path;
        m_timelen = timelen;
        m_touchTargets.Clear();
        if (path == null)
        {
            Debug.LogError("ufoPath为null");
        }
    }

    void OnEnable()
    {
        m_timebegin = Time.realtimeSinceStartup;
    }

    void OnDisable()
    {
        // Sends an exit for every contact still held, so the path skill does not keep stale
        // touches after pooling.
        for (int i = 0; i < m_touchTargets.Count; i++)
        {
            m_ufoPathManage.m_pathSkill.OnTriggerExit(m_touchTargets[i]);
        }
        m_touchTargets.Clear();
    }

    void Update()
    {
        // 超过存活时间。
        if (Time.realtimeSinceStartup - m_timebegin > m_timelen
            || m_ufoPathManage.m_pathSkill == null || m_ufoPathManage.m_pathSkill.m_ufo == null || !m_ufoPathManage.m_pathSkill.m_ufo.gameObject.activeSelf)
        {
            ObjectPool.Destroy(this.gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only colliders the path skill accepts are tracked, and exit removes only accepted ones.
        if (m_ufoPathManage.m_pathSkill.OnTriggerEnter(other))
        {
            m_touchTargets.Add(other);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (m_ufoPathManage.m_pathSkill.OnTriggerExit(other))
        {
            m_touchTargets.Remove(other);
        }
    }
}
