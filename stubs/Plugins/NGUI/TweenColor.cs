// Replacement for the NGUI library, written from the game's calls: TweenColor, changes the colour of
// the object's widget (or, when it has none, of the first one under it) from "from" to "to".
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget m_widget;

	UIWidget widget
	{
		get
		{
			if (m_widget == null) m_widget = GetComponent<UIWidget>();
			if (m_widget == null) m_widget = GetComponentInChildren<UIWidget>();
			return m_widget;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (widget != null) widget.color = Color.Lerp(from, to, factor);
	}

	/// <summary>Changes go's colour from the colour now to color over duration.</summary>
	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = Begin<TweenColor>(go, duration);
		tween.from = tween.widget != null ? tween.widget.color : Color.black;
		tween.to = color;
		tween.EndIfInstant();
		return tween;
	}
}
