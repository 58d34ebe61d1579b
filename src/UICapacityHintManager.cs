/*
 * Shows a combat-power change as an animated effect whose value label counts from the start value
 * to the end value. AddHint merges into the pending NextEntry, and ShowHint starts it right away.
 * The first play spawns the effect through UIHelper.PlayerEffect, and onCreateEffect caches its
 * labels and Animator. Later plays restart the cached effect instead. Update interpolates the
 * label for duration seconds, then hides the object at effectTime.
 */
using System;
using UnityEngine;

public class UICapacityHintManager : MonoBehaviour
{
    private UILabel hitName;
    private UILabel hitValue;
    public string effectName;
    public Entry NextEntry;
    public float duration;
    public float effectTime = 1.9f;
    private Animator effectAnimator;
    private float fTime;
    private bool isPlaying;
    private Entry currentEntry;
    private int startValue;
    private int endValue;
    private int increment;
    private bool updateNumber;

    /// <summary>
    /// With an entry pending, only the change is added to its end value. For example, pending
    /// 100→150 plus 150→180 gives 100→180.
    /// </summary>
    public void AddCapacityEntry(int startCapacity, int endCapacity)
    {
        if (this.NextEntry == null)
        {
            this.NextEntry = new Entry(startCapacity, endCapacity);
        }
        else
        {
            this.NextEntry.endValue += endCapacity - startCapacity;
        }
    }

    public void AddHint(int startCapacity, int endCapacity)
    {
        // Equal values are ignored.
        if (startCapacity != endCapacity)
        {
            this.AddCapacityEntry(startCapacity, endCapacity);
            this.ShowHint();
        }
    }

    private void OnShowDifferenceValueEnd()
    {
        this.isPlaying = false;
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Looks for "Value" and "Name" labels under the child "Sprite". Missing children leave the
    /// fields null, and later text updates are then skipped.
    /// </summary>
    private void onCreateEffect(GameObject go)
    {
        if (go != null)
        {
            Transform t = go.transform.FindChild("Sprite");
            if (t != null)
            {
                Transform pric = t.FindChild("Value");
                if (pric != null)
                {
                    this.hitValue = pric.GetComponent<UILabel>();
                }
                pric = t.FindChild("Name");
                if (pric != null)
                {
                    this.hitName = pric.GetComponent<UILabel>();
                }
                if (this.hitName != null)
                {
                    this.hitName.text = StrUtil.GetStr("战斗力");
                }
            }
            this.effectAnimator = go.GetComponent<Animator>();
            if (this.effectAnimator != null)
            {
                this.effectAnimator.Play("fx_ui_zhandouli");
            }
        }
    }

    private void replayAnimation()
    {
        if (this.effectAnimator != null)
        {
            // Toggling the object off and on restarts the Animator from its default state.
            this.effectAnimator.gameObject.SetActive(false);
            this.effectAnimator.gameObject.SetActive(true);
        }
    }

    private void ShowHint()
    {
        if (this.NextEntry != null)
        {
            Entry nextEntry = this.NextEntry;
            this.StartTween(nextEntry);
            // Cleared so the next AddHint starts a new entry instead of merging into one that is
            // already playing.
            this.NextEntry = null;
            if (this.hitName != null)
            {
                this.hitName.text = StrUtil.GetStr("战斗力");
            }
        }
    }

    private void StartTween(Entry entry)
    {
        base.gameObject.SetActive(true);
        this.currentEntry = entry;
        this.startValue = this.currentEntry.startValue;
        this.endValue = entry.endValue;
        if (this.effectAnimator == null)
        {
            UIHelper.PlayerEffect(base.gameObject, this.effectName, new Action<GameObject>(this.onCreateEffect), null);
        }
        else
        {
            this.replayAnimation();
        }
        this.isPlaying = true;
        this.updateNumber = true;
        this.fTime = 0f;
    }

    private void Update()
    {
        if (this.isPlaying)
        {
            this.fTime += Time.deltaTime;
            if (this.updateNumber)
            {
                // With duration 1 and fTime 0.25, f is 0.75 and the label shows 0.25·end +
                // 0.75·start. For example, 100→200 shows 125. Once fTime reaches duration, the
                // exact end value is shown and counting stops.
                float f = this.duration - this.fTime;
                int shownValue = (int)((this.endValue * (1f - f)) + (this.startValue * f));
                if (this.fTime >= this.duration)
                {
                    shownValue = this.currentEntry.endValue;
                    this.updateNumber = false;
                }
                if (this.hitValue != null)
                {
                    this.hitValue.text = shownValue.ToString();
                }
            }
            else if (this.fTime >= this.effectTime)
            {
                // After counting stops, the object stays visible until effectTime, then hides.
                this.OnShowDifferenceValueEnd();
            }
        }
    }

    public class Entry
    {
        public int endValue;
        public int startValue;

        public Entry(int start, int end)
        {
            this.startValue = start;
            this.endValue = end;
        }
    }
}
