using UnityEngine;

/// <summary>
/// The title bar of a select/filter panel: one label showing the panel's title text.
/// </summary>
public class UISelectTitle : MonoBehaviour
{
    public UILabel m_label;

    public void SetMsg(string msg)
    {
        m_label.text = msg;
    }
}
