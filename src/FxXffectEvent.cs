/*
 * Calls ResetCustom on the XftEventComponent of the same GameObject whenever the object is
 * disabled.
 */
using Xft;
using UnityEngine;

public class FxXffectEvent : MonoBehaviour
{
    private XftEventComponent m_effect;

    // Use this for initialization
    void Start()
    {
        m_effect = GetComponent<XftEventComponent>();
    }

    void OnDisable()
    {
        if (m_effect == null)
            return;
        m_effect.ResetCustom();
    }
}
