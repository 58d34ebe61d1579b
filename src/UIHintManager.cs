/*
 * Shows short floating text hints that grow in, rise and fade out, and reuses their GameObjects.
 * AddHint takes a pooled Entry of the same type or instantiates a new one, then sorts the active
 * list by the time each entry starts moving. Each frame, Update evaluates the offset, alpha and
 * scale curves on the time since that start and retires entries past the longest curve. It then
 * stacks the rest vertically. Retired entries are deactivated and kept in mUnused until a hint of
 * their type is needed again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PackTool;

public class UIHintManager : MonoBehaviour
{
    public static class HintType { public const int Prop = 1; } // the entry type Create makes from propHintPrefab
    /// <summary>
    /// time is the realtime at creation and stay is the seconds it waits before animating, so
    /// movementStart is when the curves start at zero.
    /// </summary>
    protected class Entry
    {
        public float time;
        public float stay;
        public float offset;
        public UIPanel panel;
        public GameObject obj;
        public int type;
        public UIHintInterface hintFun;
        public float movementStart { get { return time + stay; } }

        /// <summary>
        /// The instance's own localScale, captured once; the scale curve multiplies it.
        /// </summary>
        public Vector3 defoundSize;
    }
    int counter = 0;
    [Pack] public GameObject prefab;
    [Pack] public GameObject propHintPrefab;
    /// <summary>
    /// By default the offset rises from 0 to 40 over 3 s, alpha falls from 1 at 1 s to 0 at 3 s,
    /// and scale grows from 0.6 to 1 in 0.5 s. During the stay, relative time is negative and each
    /// curve clamps to its first key.
    /// </summary>
    public AnimationCurve offsetCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(3f, 40f));
    public AnimationCurve alphaCurve = new AnimationCurve(new Keyframe(1f, 1f), new Keyframe(3f, 0f));
    public AnimationCurve scaleCurve = new AnimationCurve(new Keyframe(0f, 0.6f), new Keyframe(0.5f, 1f));

    List<Entry> mList = new List<Entry>();
    List<Entry> mUnused = new List<Entry>();

    public float width = 5f;

    public bool isVisible { get { return mList.Count != 0; } }

    /// <summary>
    /// Reuse searches mUnused from the end for a matching type. A reused entry keeps its object and
    /// components, gets a new time, stay and text, and is scaled to zero until Update resizes it. A
    /// new entry uses prefab for type 0 and propHintPrefab for type 1.
    /// </summary>
    private Entry Create(string text, float stayDuration, int type = 0)
    {
        if (mUnused.Count > 0)
        {
            Entry ent = null;
            for (int i = mUnused.Count - 1; i >= 0; --i)
            {
                if (mUnused[i].type == type)
                {
                    ent = mUnused[i];
                    break;
                }
            }
            if (ent != null)
            {
                mUnused.Remove(ent);
                ent.time = Time.realtimeSinceStartup;
                ent.stay = stayDuration;
                ent.hintFun.SetText(text);
                ent.obj.transform.localScale = Vector3.zero;
                ent.obj.SetActive(true);
                ent.offset = 0;
                mList.Add(ent);
                return ent;
            }
        }
        Entry entry = new Entry();
        entry.time = Time.realtimeSinceStartup;
        if (type == 0)
        {
            entry.obj = NGUITools.AddChild(gameObject, prefab);
        }
        else if (type == 1)
        {
            entry.obj = NGUITools.AddChild(gameObject, propHintPrefab);
        }
        entry.type = type;
        entry.panel = entry.obj.GetComponent<UIPanel>();
        entry.hintFun = entry.obj.GetComponent(typeof(UIHintInterface)) as UIHintInterface;
        entry.stay = stayDuration;
        entry.hintFun.SetText(text);
        // counter only gives each new instance a distinct name.
        entry.obj.name = counter.ToString();
        entry.defoundSize = entry.obj.transform.localScale;
        mList.Add(entry);
        ++counter;
        return entry;
    }

    /// <summary>
    /// The object stays in memory for reuse instead of being destroyed.
    /// </summary>
    private void Delete(Entry ent)
    {
        mList.Remove(ent);
        mUnused.Add(ent);
        ent.obj.SetActive(false);
    }

    /// <summary>
    /// Ignored while the component is disabled.
    /// </summary>
    public void AddHint(string text, float stayDuration, int type = 0)
    {
        if (!this.enabled)
            return;
        Entry ent = Create(text, stayDuration, type);
        // Sorting keeps mList ascending by movementStart, so entries that start moving later sit
        // at the end.
        mList.Sort(Comparison);
    }

    private static int Comparison(Entry a, Entry b)
    {
        if (a.movementStart < b.movementStart)
            return -1;
        if (a.movementStart > b.movementStart)
            return 1;
        return 0;
    }

    /// <summary>
    /// The list is walked backwards because Delete removes entries from mList during the loop. With
    /// the default curves the longest end time is 3, so a hint with a stay of 1 created at realtime
    /// 10 is deleted once realtime passes 14.
    /// </summary>
    void Update()
    {
        if (mList.Count > 0)
        {
            float time = Time.realtimeSinceStartup;
            Keyframe[] keys = offsetCurve.keys;
            Keyframe[] keysAlpha = alphaCurve.keys;
            Keyframe[] keysScale = scaleCurve.keys;
            float endtimeOffset = keys[keys.Length - 1].time;
            float endtimeAlpha = keysAlpha[keysAlpha.Length - 1].time;
            float endtimeScale = keysScale[keysScale.Length - 1].time;

            float longesttimeEndtine = Mathf.Max(endtimeOffset, endtimeAlpha, endtimeScale);
            for (int i = mList.Count; i > 0; )
            {
                Entry ent = mList[--i];
                float relativeTime = time - ent.movementStart;
                ent.offset = offsetCurve.Evaluate(relativeTime);
                ent.panel.alpha = alphaCurve.Evaluate(relativeTime);
                ent.obj.transform.localScale = new Vector3(ent.defoundSize.x * scaleCurve.Evaluate(relativeTime), ent.defoundSize.y * scaleCurve.Evaluate(relativeTime), 1f);
                if (relativeTime > longesttimeEndtine)
                    Delete(ent);
            }
        }

        // Stacking runs from the last entry to the first. Each entry sits at the larger of the
        // running offset and its own curve offset, then the rounded width is added. With width 5
        // and offsets 0, 12 and 0 from the last entry, the positions are 0, 12 and 17.
        float offset = 0f;
        for (int i = mList.Count; i > 0; )
        {
            Entry ent = mList[--i];
            offset = Mathf.Max(offset, ent.offset);
            ent.obj.transform.localPosition = new Vector3(0f, offset, 0f);
            offset += Mathf.Round(width);
        }
    }
}
