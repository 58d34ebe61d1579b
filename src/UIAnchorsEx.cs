/*
 * Keeps this transform at a fraction of its parent widget's size, with x and y in -0.5..0.5. It
 * recomputes on enable and on each screen resize, and needs a UIWidget on the parent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIAnchorsEx : MonoBehaviour
{
    [Range(-0.5f, 0.5f)]
    public float x;
    [Range(-0.5f, 0.5f)]
    public float y;

    private Transform t;
    private UIWidget p;

    void OnEnable()
    {
        t = gameObject.GetComponent<Transform>();
        p = t.parent.GetComponent<UIWidget>();
        UICamera.onScreenResize += OnResize;
        OnResize();
    }
    void OnDisable()
    {
        UICamera.onScreenResize -= OnResize;
    }
    void OnResize()
    {
        // Example: parent width 200 with x 0.25 gives local x 50.
        t.localPosition = new Vector3(p.width * x, p.height * y, 0);
    }
}
