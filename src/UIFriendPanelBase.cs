/*
 * Base for friend sub-panels that shows and hides a panel by toggling its GameObject, which is
 * looked up on first use and cached.
 */
using UnityEngine;

public abstract class UIFriendPanelBase : MonoBehaviour
{
    private GameObject m_go;
    public GameObject PanelObject
    {
        get
        {
            // Looked up lazily, so Show and Hide work even before any Awake code has cached it.
            if (m_go == null)
                m_go = gameObject;
            return m_go;
        }
    }
    public virtual void Show()
    {
        PanelObject.SetActive(true);
    }
    public virtual void Hide()
    {
        PanelObject.SetActive(false);
    }
}
