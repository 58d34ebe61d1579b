using UnityEngine;

/// <summary>
/// Draws the particle effects under this object just above a UI widget: their render queue follows
/// the widget's draw call plus renderQueue.
/// </summary>
public class UIFxRQWidget : MonoBehaviour
{
    public UIWidget widget;
    public int renderQueue = 1;

    void LateUpdate()
    {
        if (widget == null || widget.drawCall == null)
            return;
        int rq = widget.drawCall.renderQueue + renderQueue;
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            if (r.sharedMaterial != null && r.sharedMaterial.renderQueue != rq)
                r.material.renderQueue = rq;
        }
    }
}
