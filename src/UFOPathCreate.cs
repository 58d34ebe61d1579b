/*
 * Leaves collider segments behind a moving projectile. At most every 0.05 real seconds it checks
 * whether the manage's trigger still overlaps an active segment carrying this creator's unique
 * name; if not, it spawns a new segment from the prefab. Trigger callbacks from UFOPathManage
 * update which of its own segments is currently touched.
 */
using UnityEngine;

public class UFOPathCreate
{
    UFOPathManage m_pathManage;
    Collider m_touchCollider;
    float m_checkTime;

    public void Init(UFOPathManage pathManage)
    {
        m_pathManage = pathManage;
        // The prefab itself gets a UFOPathCollider, so pooled copies carry one; each copy is
        // initialised again after spawning.
        Collider prefab = m_pathManage.m_setting.m_colliderPrefab;
        UFOPathCollider path = prefab.gameObject.GetComponent<UFOPathCollider>();
        if (path == null)
        {
            path = prefab.gameObject.AddComponent<UFOPathCollider>();
        }
        path.Init(m_pathManage, m_pathManage.m_setting.m_colliderTimeLife);
        // Each Init takes a fresh name from the static counter, for example "__ufo1" and then
        // "__ufo2", so a creator recognises only its own segments.
        m_name = "__ufo" + s_id++;
        m_checkTime = 0f;
        m_touchCollider = null;
    }

    public void OnUpdate()
    {
        // 有过一段时间间隔才有可能有需要生成（采用大大减少frame和时间的GetComponent调用时间，否则调用万次会产生10秒左右的费时）。
        if (Time.realtimeSinceStartup - m_checkTime > 0.05f)
        {
            m_checkTime = Time.realtimeSinceStartup;
            // 没有碰撞时创建桥梁。
            if (IsPathNoCollider())
            {
                GameObject prefab = m_pathManage.m_setting.m_colliderPrefab.gameObject;
                // The copy starts at the prefab's current pose; assigning the parent afterwards
                // keeps that world pose.
                GameObject go = ObjectPool.Instantiate(prefab.gameObject, prefab.transform.position, prefab.transform.rotation);
                if (go == null)
                {
                    return;
                }
                go.SetActive(true);
                go.GetComponent<UFOPathCollider>().Init(m_pathManage, m_pathManage.m_setting.m_colliderTimeLife);
                go.name = m_name; // 标识同一飞出物。
                go.transform.parent = EffectTriggerManage.GetUfoColliderRoot();
            }
        }
    }

    // 判断是否有碰撞物阻挡。true时没有碰撞物。false时有碰撞物，不需要再创建。
    bool IsPathNoCollider()
    {
        // A pooled-away segment is inactive, so it counts as no overlap and a replacement is
        // spawned.
        return m_touchCollider == null || !m_touchCollider.gameObject.activeSelf;
    }

    // 碰撞到自己生成的路径上。
    string m_name = string.Empty;

    static int s_id = 1;
    
    public void OnTriggerEnter(Collider other)
    {
        // Only segments named by this creator count; other projectiles' segments are ignored.
        if (other.name == m_name)
        {
            m_touchCollider = other;
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.name == m_name)
        {
            m_touchCollider = null;
        }
    }
}
