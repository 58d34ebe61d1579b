/*
 * Runs a callback once the Animator on the same GameObject reaches the end of its current layer-0
 * state, polled in LateUpdate. The static Do reuses an existing component, so a new call replaces
 * the pending callback. Disabling the object cancels the wait without calling back.
 */
using UnityEngine;

public class OneHandle : MonoBehaviour
{
    System.Action<object> mAction;
    object mParam;

    public static void Do(GameObject go, System.Action<object> a, object param = null)
    {
        var comp = go.GetComponent<OneHandle>();
        if (comp == null)
        {
            comp = go.AddComponent<OneHandle>();
        }
        comp.Do(a, param);
    }

    public void Do(System.Action<object> a, object param)
    {
        mAction = a;
        mParam = param;
        mAni = this.GetComponent<Animator>();
        mPlaying = true;
        // A missing Animator only logs; the next LateUpdate then calls the action immediately.
        if (mAni == null)
        {
            Debuger.LogError("找不到animator");
        }
    }

    public void Cancel()
    {
        mPlaying = false;
    }

    void OnDisable()
    {
        Cancel();
    }

    void End()
    {
        // Cancel comes before the callback so the callback can start a new wait.
        Cancel();
        if (mAction != null)
        {
            mAction(mParam);
        }
    }
    
    public void LateUpdate()
    {
        if (!mPlaying)
        {
            return;
        }

        if (mAni == null)
        {
            End();
            return;
        }

        // If the current state is already at normalizedTime 1 or more when Do is called, the
        // callback fires on the next LateUpdate; a looping state triggers after its first pass.
        if (mAni.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
        {
            End();
            return;
        }
    }

    UnityEngine.Animator mAni;
    bool mPlaying = false;
}
