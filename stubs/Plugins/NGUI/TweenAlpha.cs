// Replacement for the NGUI library, written from the game's calls: TweenAlpha, fades the alpha of the
// object's widget or panel (or, when it has none, of the first one under it) from "from" to "to".
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect m_rect;

	UIRect rect
	{
		get
		{
			if (m_rect == null) m_rect = GetComponent<UIRect>();
			if (m_rect == null) m_rect = GetComponentInChildren<UIRect>();
			return m_rect;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
	}

	/// <summary>Fades go from its alpha now to alpha over duration.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.rect != null ? tween.rect.alpha : 1f;
		tween.to = alpha;
		tween.EndIfInstant();
		return tween;
	}
}
