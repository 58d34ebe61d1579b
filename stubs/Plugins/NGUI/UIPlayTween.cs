// Replacement for the NGUI library, written from the game's calls: UIPlayTween, plays all the tweens
// of one group on a target object (itself unless set) together, on a click or when the game calls
// Play, and runs onFinished with UIPlayTween.current set once the last of them has ended. With
// resetOnPlay (or resetIfDisabled, for a tween that is off, e.g. one that has ended) a tween starts
// again from where the play direction starts instead of ending at once.
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public static UIPlayTween current;

	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public bool resetOnPlay = false;
	public bool resetIfDisabled = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int m_running;

	void OnClick() { if (enabled) Play(true); }

	/// <summary>Plays the group's tweens forward, or back towards their start; an inactive target is left alone.</summary>
	public void Play(bool forward)
	{
		GameObject target = tweenTarget != null ? tweenTarget : gameObject;
		if (!NGUITools.GetActive(target)) return;
		m_running = 0;
		foreach (UITweener tween in target.GetComponents<UITweener>())
		{
			if (tween.tweenGroup != tweenGroup) continue;
			++m_running;
			if (resetOnPlay || (resetIfDisabled && !tween.enabled))
				tween.tweenFactor = forward ? 0f : 1f;
			EventDelegate.Add(tween.onFinished, OneEnded, true);
			tween.Play(forward);
		}
	}

	void OneEnded()
	{
		if (--m_running != 0) return;
		UIPlayTween outer = current;
		current = this;
		try { EventDelegate.Execute(onFinished); }
		finally { current = outer; }
	}
}
