// Replacement for the NGUI library, written from the game's calls: UIDragScrollView, put on an item
// of a scroll view so that pressing and dragging the item drags the scroll view (the nearest one
// above it, unless scrollView is set).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	UIScrollView Target()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(transform);
		return scrollView;
	}

	void OnPress(bool pressed)
	{
		if (NGUITools.GetActive(this) && Target() != null) scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (NGUITools.GetActive(this) && Target() != null) scrollView.Drag();
	}
}
