using UnityEngine;
using System;

/// <summary>
/// Drag area that leaves an effect under the finger: while enabled, each drag step moves fx to the
/// touch and calls onMove with the distance dragged in units of unitLength pixels and the step.
/// </summary>
public class DragFx : MonoBehaviour
{
    public GameObject fx;
    public float unitLength = 100f;
    public Action<float, Vector2> onMove;

    void OnPress(bool pressed)
    {
        if (fx != null)
            fx.SetActive(pressed && enabled);
    }

    void OnDrag(Vector2 delta)
    {
        if (!enabled)
            return;
        if (fx != null && UICamera.currentCamera != null)
        {
            Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastEventPosition);
            pos.z = fx.transform.position.z;
            fx.transform.position = pos;
        }
        if (onMove != null)
            onMove(delta.magnitude / unitLength, delta);
    }

    void OnDisable()
    {
        if (fx != null)
            fx.SetActive(false);
    }
}
