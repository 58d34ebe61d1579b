using UnityEngine;

/// <summary>
/// Hides the particle effects under a scroll-list item while the item is outside the clip region
/// of mPanel, since effects are not clipped by NGUI panels.
/// </summary>
public class UIFxClip : MonoBehaviour
{
    public UIPanel mPanel;

    void LateUpdate()
    {
        if (mPanel == null)
            return;
        bool show = mPanel.IsVisible(transform.position);
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            if (r.enabled != show)
                r.enabled = show;
        }
    }
}
