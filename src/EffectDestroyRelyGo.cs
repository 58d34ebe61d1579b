/*
 * Removes an effect object through the object pool when the object it depends on is gone, or when
 * a delay counted in logic time runs out. SetDestroy reuses an existing component, so a second
 * call replaces the target and the remaining time.
 */
using UnityEngine;

public class EffectDestroyRelyGo : MonoBehaviour
{
    public GameObject m_relyGo;
    public float m_destroyTime;
    public bool m_checkRely;
    public static void SetDestroy(GameObject go, GameObject relygo,float delaytime, bool checkRely = true)
    {
        EffectDestroyRelyGo e = go.GetComponent<EffectDestroyRelyGo>();
        if (e == null)
        {
            e = go.AddComponent<EffectDestroyRelyGo>();
        }
        e.m_relyGo = relygo;
        e.m_destroyTime = delaytime;
        e.m_checkRely = checkRely;
    }

    void OnDisable()
    {
        // Disabling cancels the timer, so an object reused after being disabled needs SetDestroy
        // again to get a new delay.
        m_destroyTime = -1f;
    }
    void Update()
    {
        if (m_checkRely && null == m_relyGo)
        {
            ObjectPool.DestroyImpl(gameObject);
            return;
        }

        if (m_destroyTime > 0)
        {
            m_destroyTime -= MainTime.instance.logicTimeDelta;
            if (m_destroyTime <= 0)
                ObjectPool.DestroyImpl(gameObject);
        }        
    }
}
