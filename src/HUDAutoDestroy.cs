/*
 * Hands its object back to ObjectPool m_delayTime seconds after each enable, restarting the
 * countdown on every reuse.
 */
using UnityEngine;

public class HUDAutoDestroy : MonoBehaviour {

    public float m_delayTime = 1.0f;

    void OnEnable()
    {
        CancelInvoke("DestroySelfAtPool");

        Invoke("DestroySelfAtPool", m_delayTime);
    }

    void DestroySelfAtPool()
    {
        ObjectPool.Destroy(gameObject);
    }
}
