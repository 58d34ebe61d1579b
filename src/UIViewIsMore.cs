/*
 * Shows a blinking more-content hint while a scroll view still has content below its visible area.
 * Start adds a ping-pong alpha tween to the hint, then starts a coroutine that re-checks the
 * scroll position every 0.5 seconds and toggles the hint. The coroutine is hosted on the view's
 * UIEventListener and restarts whenever the view is enabled again. OneViewGetResult exposes the
 * same check to other code.
 */
using System.Collections;
using UnityEngine;

class UIViewIsMore : MonoBehaviour
{
    public UIScrollView view;

    //############################################################################################################
    void Start()
    {
        TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
        ta.from = 0.2f;
        ta.to = 1;
        ta.style = UITweener.Style.PingPong;
        ta.duration = 0.4f;

        if (view != null)
        {
            GameObject check = gameObject;
            // UIEventListener.Get also makes sure the listener component exists, which
            // OnBeginCheck relies on when it calls GetComponent on the view.
            UIEventListener.Get(view.gameObject).onEnable += delegate (GameObject go)
            {
                OnBeginCheck(go.GetComponent<UIScrollView>(), check);
            };
            OnBeginCheck(view, check);
        }
        AssetsUnLoadLite.Destroy(this);
    }

    //############################################################################################################
    static IEnumerator BeginCheck(UIScrollView view, GameObject check)
    {
        // The loop ends once either the view or the hint object is destroyed.
        while (view != null && check != null)
        {
            IsHaveMore(view, check);
            yield return new WaitForSeconds(0.5f);
        }
        Debug.LogError("BeginCheck End!");
    }
    static void OnBeginCheck(UIScrollView view, GameObject check)
    {
        if (view == null)
        {
            return;
        }

        if (view.gameObject.activeInHierarchy)
        {
            view.GetComponent<UIEventListener>().StartCoroutine(BeginCheck(view, check));
        }
        else
        {
            // An inactive view cannot run a coroutine, so the hint stays hidden until the onEnable
            // hook restarts the check.
            check.SetActive(false);
        }
    }

    //############################################################################################################
    static void IsHaveMore(UIScrollView view, GameObject check)
    {
        if (DealResult(view))
        {
            check.SetActive(true);
        }
        else
        {
            check.SetActive(false);
        }
    }
    static bool DealResult(UIScrollView view)
    {
        UIPanel pn = view.GetComponent<UIPanel>();
        Bounds bound = view.bounds;
        // Content bounds with zero width or zero height count as nothing more to show.
        if (bound.min.x == bound.max.x || bound.min.y == bound.max.y)
        {
            return false;
        }

        Vector4 clip = pn.finalClipRegion;
        float hw = clip.z * 0.5f;
        float hh = clip.w * 0.5f;

        float left = bound.min.x + hw;
        float right = bound.max.x - hw;
        float bottom = bound.min.y + hh;
        float top = bound.max.y - hh;

        if (pn.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= pn.clipSoftness.x;
            right += pn.clipSoftness.x;
            bottom -= pn.clipSoftness.y;
            top += pn.clipSoftness.y;
        }
        float viewTop = clip.y;
        // The ratio is 0 when the content top is at the view top and 1 at the bottom. Without soft
        // clipping, bounds from -300 to 0 with a 200-high clip give top -100 and bottom -200. A
        // clip centre of -100 then yields 0 (hint on), and -200 yields 1 (hint off).
        float uI_View_y = Mathf.Abs((viewTop - top) / (top - bottom));//缓动滚动的偏移比例
        float sV = Mathf.Abs(1f - uI_View_y);
        // No hint is shown near the bottom, past it, or in views that cannot scroll vertically.
        if (sV < 0.01f || !view.shouldMoveVertically || uI_View_y > 1f)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
    public static bool OneViewGetResult(UIScrollView view)
    {
        return DealResult(view);
    }
}
