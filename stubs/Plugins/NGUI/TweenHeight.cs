// Replacement for the NGUI library, written from the game's calls: TweenHeight, changes a widget's
// height from "from" to "to" (whole pixels).
using UnityEngine;

public class TweenHeight : UITweener
{
	public int from = 100;
	public int to = 100;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.height = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
	}

	/// <summary>Changes the widget's height from its height now to height over duration.</summary>
	public static TweenHeight Begin(UIWidget widget, float duration, int height)
	{
		TweenHeight tween = Begin<TweenHeight>(widget.gameObject, duration);
		tween.from = widget.height;
		tween.to = height;
		tween.EndIfInstant();
		return tween;
	}
}
