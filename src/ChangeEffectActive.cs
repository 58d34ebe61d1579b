using UnityEngine;

/// <summary>
/// On a destroyable decoration's model: when it dies, ChangeObjectsActive shows m_showObjects and hides
/// m_hideObjects (the broken look replaces the whole one).
/// </summary>
public class ChangeEffectActive : MonoBehaviour
{
    public GameObject[] m_showObjects;
    public GameObject[] m_hideObjects;

    public void ChangeObjectsActive()
    {
        if (m_hideObjects != null)
        {
            foreach (GameObject go in m_hideObjects)
            {
                if (go != null) go.SetActive(false);
            }
        }
        if (m_showObjects != null)
        {
            foreach (GameObject go in m_showObjects)
            {
                if (go != null) go.SetActive(true);
            }
        }
    }
}
