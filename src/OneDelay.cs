/*
 * Runs one callback after a delay in real time, unaffected by time scale, by checking elapsed time
 * in LateUpdate. The static Do reuses an existing component, so a new call replaces any pending
 * one.
 */
using UnityEngine;

public class OneDelay : MonoBehaviour
{
    float mStartTime = 0;
    System.Action<object> mAction;
    object mParam;

    public static void Do(GameObject go, System.Action<object> a, object param, float delay)
    {   
        var comp = go.GetComponent<OneDelay>();
        if (comp == null)
        {
            comp = go.AddComponent<OneDelay>();
        }
        comp.Do(a, param, delay);
    }

    public void Do(System.Action<object> a, object param, float delay)
    {   
        mStartTime = Time.realtimeSinceStartup;
        mAction = a;
        mParam = param;
        mDelay = delay;
    }

    public void Cancel()
    {
        mDelay = -1;
    }

    public void LateUpdate()
    {
        if (mDelay == -1)
        {
            return;
        }
        float curTime = Time.realtimeSinceStartup;
        // Strictly greater, so a delay of 0 fires on the first LateUpdate after any real time has
        // passed.
        if (curTime - mStartTime > mDelay)
        {
            // Cancel runs before the callback so the callback can schedule a new delay without it
            // being cleared.
            Cancel();
            if (mAction != null)
            {
                mAction.Invoke(mParam);
            }
        }
    }

    /// <summary>
    /// -1 means nothing is pending, so a requested delay of exactly -1 never fires.
    /// </summary>
    float mDelay = -1;
}
