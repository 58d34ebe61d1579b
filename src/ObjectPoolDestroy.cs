/*
 * Releases a pooled effect object once m_destroyTime seconds have passed since it was last
 * enabled. The release goes through ObjectPool.DestroyByDelay together with the object's
 * FxDelayDestroyManage, which is null when the object has none.
 */
using UnityEngine;

public class ObjectPoolDestroy : MonoBehaviour
{

    public float m_destroyTime = 10;
    FxDelayDestroyManage m_fxDelayDestreoy;
    float m_recordTime;
    bool m_destroy;

    void Start()
    {
        m_fxDelayDestreoy = gameObject.GetComponent<FxDelayDestroyManage>();
    }

    void OnEnable()
    {
        m_recordTime = time;
        // Each enable restarts the countdown and allows one more release.
        m_destroy = false;
    }

    void Update()
    {
        if (time - m_recordTime >= m_destroyTime && m_destroy == false)
        {
            // The flag makes sure the release is requested only once per enable, even though
            // Update keeps running.
            m_destroy = true;
            ObjectPool.DestroyByDelay(gameObject, m_fxDelayDestreoy);
        }
    }

    float time
    {
        get
        {
            // Uses Time.time while NGUIManager.instance is null, and MainTime.instance.timePass
            // otherwise.
            if (NGUIManager.instance == null)
                return Time.time;
            else
                return MainTime.instance.timePass;
        }
    }
}
