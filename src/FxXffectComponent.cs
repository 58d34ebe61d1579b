/*
 * Stops emission and resets the XffectComponent each time the object is enabled.
 */
using Xft;
using UnityEngine;


public class FxXffectComponent : MonoBehaviour
{
    private XffectComponent m_effect;

    /// <summary>
    /// The component is fetched in Awake so that it is already available at the first OnEnable.
    /// </summary>
    void Awake()
    {
        m_effect = GetComponent<XffectComponent>();
    }
    void OnEnable()
    {
        if (m_effect == null)
            return;

        m_effect.StopEmit();
        m_effect.Reset();
    }
}
