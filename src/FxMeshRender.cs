/*
 * Hides the renderer when the object is disabled or when delayed destruction begins, and shows it
 * again on enable.
 */
using UnityEngine;

public class FxMeshRender : FxBaseDelayDestroy
{
    void OnDisable()
    {
        renderer.enabled = false;
    }

    void OnEnable()
    {
        renderer.enabled = true;
    }

    public override void PrepareDestroy(float delayTime)

    {
        renderer.enabled = false;
    }
}
