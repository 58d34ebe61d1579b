/*
 * Base class for parts of a pooled effect that react to the start of delayed destruction and to
 * activation. Both hooks do nothing by default.
 */
using UnityEngine;

public class FxBaseDelayDestroy : MonoBehaviour
{
    virtual public void PrepareDestroy(float delayTime)
    {
    }

    virtual public void FxActive()
    {

    }
}
