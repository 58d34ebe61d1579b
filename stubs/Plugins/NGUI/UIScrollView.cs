// Replacement for the NGUI library, written from the game's calls: UIScrollView, scrollable content
// under a clipping panel on the same object. Scrolling moves the object and shifts the panel's clip
// offset back by as much, so the window stays where it is and the content slides under it. The game
// moves it (MoveRelative, SetDragAmount, ResetPosition); a touch drags it (OnPress/OnDrag messages
// passed on by UIDragScrollView), after which it coasts and springs back inside the window.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	/// <summary>The corner of the content that ResetPosition lines up with the same corner of the window.</summary>
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;

	UIPanel m_panel;
	Bounds m_bounds;
	bool m_boundsKnown;
	bool m_held;       // a touch is down on the content
	bool m_dragging;   // ... and has moved it
	bool m_mayMove;    // the content does not fit (or may move anyway)
	Vector3 m_coast;   // how far the content still glides after a drag

	public UIPanel panel { get { return m_panel; } }

	/// <summary>The content's widgets, in the scroll view's own space (kept until the content changes).</summary>
	public Bounds bounds
	{
		get
		{
			if (!m_boundsKnown)
			{
				m_bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
				m_boundsKnown = true;
			}
			return m_bounds;
		}
	}

	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }

	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	/// <summary>Whether the content is taller than the window.</summary>
	public bool shouldMoveVertically
	{
		get
		{
			float h = bounds.size.y;
			if (m_panel.clipping == UIDrawCall.Clipping.SoftClip) h += 2f * m_panel.clipSoftness.y;
			return Mathf.RoundToInt(h - m_panel.height) > 0;
		}
	}

	/// <summary>Whether a drag may move the content: always, unless disableDragIfFits and it fits the window.</summary>
	bool ContentOverflows()
	{
		if (!disableDragIfFits) return true;
		Vector4 clip = m_panel.finalClipRegion;
		Bounds b = bounds;
		float halfW = clip.z == 0f ? Screen.width : clip.z * 0.5f;
		float halfH = clip.w == 0f ? Screen.height : clip.w * 0.5f;
		bool outX = b.min.x < clip.x - halfW || b.max.x > clip.x + halfW;
		bool outY = b.min.y < clip.y - halfH || b.max.y > clip.y + halfH;
		return (canMoveHorizontally && outX) || (canMoveVertically && outY);
	}

	void Awake()
	{
		m_panel = GetComponent<UIPanel>();
		if (m_panel == null) m_panel = gameObject.AddComponent<UIPanel>();
		if (m_panel.clipping == UIDrawCall.Clipping.None) m_panel.clipping = UIDrawCall.Clipping.ConstrainButDontClip;
	}

	/// <summary>The content has changed: its bounds are measured again when next needed.</summary>
	public void UpdateScrollbars() { m_boundsKnown = false; }

	public void UpdateScrollbars(bool recalculateBounds) { if (recalculateBounds) m_boundsKnown = false; }

	public void UpdatePosition() { m_boundsKnown = false; }

	/// <summary>Slides the content by relative (the window stays).</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		m_panel.clipOffset -= new Vector2(relative.x, relative.y);
	}

	/// <summary>Shows the part of the content at x (0 its left edge .. 1 its right edge) and y (0 its top
	/// .. 1 its bottom), along the axes it can move on.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		StopSpring();
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		if (m_panel == null) Awake(); // asked before its own Awake (a parent's OnEnable): its panel now
		Vector4 clip = m_panel.finalClipRegion;
		Vector2 soft = m_panel.clipping == UIDrawCall.Clipping.SoftClip ? m_panel.clipSoftness : Vector2.zero;
		// where the window's centre goes for each end of the range
		float left = b.min.x + clip.z * 0.5f - soft.x, right = b.max.x - clip.z * 0.5f + soft.x;
		float top = b.max.y - clip.w * 0.5f + soft.y, bottom = b.min.y + clip.w * 0.5f - soft.y;
		Vector3 move = Vector3.zero;
		if (canMoveHorizontally) move.x = clip.x - Mathf.Lerp(left, right, x);
		if (canMoveVertically) move.y = clip.y - Mathf.Lerp(top, bottom, y);
		MoveRelative(move);
	}

	/// <summary>Back to the start: the content's contentPivot corner at the window's.</summary>
	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this)) return;
		m_boundsKnown = false;
		Vector2 pivot = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pivot.x, 1f - pivot.y, false);
	}

	/// <summary>Brings content that lies outside the window back in: at once, or springing there.
	/// False when it was inside already.</summary>
	public bool RestrictWithinBounds(bool instant) { return Restrict(instant, false); }

	bool Restrict(bool instant, bool movableAxesOnly)
	{
		Bounds b = bounds;
		Vector3 push = m_panel.CalculateConstrainOffset(b.min, b.max);
		if (movableAxesOnly && !canMoveHorizontally) push.x = 0f;
		if (movableAxesOnly && !canMoveVertically) push.y = 0f;
		if (push.sqrMagnitude <= 0.1f) return false;
		if (instant)
		{
			MoveRelative(push);
			m_coast = Vector3.zero;
		}
		else
		{
			Vector3 goal = transform.localPosition + push;
			SpringPanel.Begin(gameObject, new Vector3(Mathf.Round(goal.x), Mathf.Round(goal.y), goal.z), 8f);
		}
		return true;
	}

	void StopSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	/// <summary>A touch went down on (true) or came off (false) the content.</summary>
	public void Press(bool pressed)
	{
		if (!enabled || !NGUITools.GetActive(gameObject)) return;
		m_boundsKnown = false;
		m_mayMove = ContentOverflows();
		if (!m_mayMove) return;
		m_held = pressed;
		if (pressed)
		{
			m_dragging = false;
			m_coast = Vector3.zero;
			StopSpring();
			return;
		}
		if (restrictWithinPanel) Restrict(false, true);
		if (!m_dragging) return;
		m_dragging = false;
		if (onDragFinished != null) onDragFinished();
	}

	/// <summary>The touch moved by UICamera.currentTouch.delta screen pixels: the content follows it.</summary>
	public void Drag()
	{
		if (!enabled || !NGUITools.GetActive(gameObject) || !m_mayMove || UICamera.currentTouch == null) return;
		if (!m_dragging)
		{
			m_dragging = true;
			if (onDragStarted != null) onDragStarted();
		}
		Vector2 d = UICamera.currentTouch.delta * UIRoot.GetPixelSizeAdjustment(gameObject);
		Vector3 move = new Vector3(canMoveHorizontally ? d.x : 0f, canMoveVertically ? d.y : 0f, 0f);
		// past the edge the content follows at half speed
		if (restrictWithinPanel && m_panel.CalculateConstrainOffset(bounds.min, bounds.max).magnitude > 1f) move *= 0.5f;
		m_coast = Vector3.Lerp(m_coast, m_coast + move * 0.35f, 0.67f);
		MoveRelative(move);
	}

	/// <summary>After a drag the content glides on, slowing down, then springs back inside.</summary>
	void LateUpdate()
	{
		if (m_held || !m_mayMove || m_coast == Vector3.zero) return;
		float keep = (float)System.Math.Exp(-9f * Time.unscaledDeltaTime);
		MoveRelative(m_coast * (1f - keep));
		m_coast *= keep;
		if (restrictWithinPanel) Restrict(false, true);
		if (m_coast.sqrMagnitude < 0.0001f)
		{
			m_coast = Vector3.zero;
			m_mayMove = false;
		}
	}
}
