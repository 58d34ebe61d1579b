/*
 * Starts a group of NGUI tweens together and reports when the last one ends. Play collects the
 * matching tweeners through GetTweens, resets them if asked, registers OnTweenFinished on each and
 * records them in mPlaying. Each finished tweener removes itself from the list, and once the list
 * is empty onFinished fires.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays every UITweener of tweenGroup on tweenTarget (this object when empty, children included)
/// and runs onFinished once all of them have ended. A negative group plays the tweens of group
/// -tweenGroup backwards.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Play Tween Ex")]
public class UIPlayTweenEx : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup = 0;
    public bool includeChildren = true;
    public bool resetOnPlay = false;
    public bool resetIfDisabled = false;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    /// <summary>
    /// Holds the tweeners of the current Play that are still running. It is cleared at each Play,
    /// so a new Play forgets tweeners from an earlier run.
    /// </summary>
    List<UITweener> mPlaying = new List<UITweener>();

    List<UITweener> GetTweens(int group)
    {
        GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;
        // The true argument also finds tweeners on inactive children, which Play then activates.
        UITweener[] all = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        List<UITweener> list = new List<UITweener>();
        foreach (UITweener tw in all)
        {
            if (tw.tweenGroup == group)
                list.Add(tw);
        }
        return list;
    }

    public void Play(bool forward)
    {
        int group = tweenGroup;
        if (group < 0)
        {
            group = -group;
            forward = !forward;
        }
        GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;
        if (!go.activeSelf)
            go.SetActive(true);
        mPlaying.Clear();
        foreach (UITweener tw in GetTweens(group))
        {
            if (resetOnPlay || (resetIfDisabled && !tw.enabled))
            {
                // A backward play starts from the end (factor 1), and a forward play starts from
                // the beginning.
                if (!forward)
                    tw.tweenFactor = 1f;
                else
                    tw.ResetToBeginning();
            }
            if (!tw.gameObject.activeSelf)
                tw.gameObject.SetActive(true);
            mPlaying.Add(tw);
            // Added as a one-shot delegate, so repeated plays do not pile up callbacks on the
            // tweener.
            EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
            tw.Play(forward);
        }
        // With no matching tweener, onFinished runs at once, so callers are never left waiting.
        if (mPlaying.Count == 0)
            EventDelegate.Execute(onFinished);
    }

    public void ResetToBeginning()
    {
        foreach (UITweener tw in GetTweens(tweenGroup < 0 ? -tweenGroup : tweenGroup))
        {
            tw.ResetToBeginning();
        }
    }

    void OnTweenFinished()
    {
        // UITweener.current is the tweener whose onFinished list is running now.
        mPlaying.Remove(UITweener.current);
        if (mPlaying.Count == 0)
            EventDelegate.Execute(onFinished);
    }
}
