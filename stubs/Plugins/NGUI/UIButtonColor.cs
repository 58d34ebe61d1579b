// Replacement for the NGUI library, written from the game's calls: UIButtonColor, the visual state of
// a button (normal, hover, pressed, disabled), driven by the hover/press/drag messages the object
// gets, and shown by tinting the object's widget.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	static readonly Color s_hoverTint = new Color(0.88f, 0.78f, 0.59f, 1f);
	static readonly Color s_pressTint = new Color(0.72f, 0.64f, 0.48f, 1f);

	State m_state = State.Normal;
	bool m_ready;
	UIWidget m_widget;
	Color m_restColor = Color.white;

	public State state { get { return m_state; } set { SetState(value, false); } }

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	/// <summary>The object's widget (null when it has none); found on first use.</summary>
	protected UIWidget widget { get { Prepare(); return m_widget; } }

	/// <summary>Looks the widget up the first time anything needs it.</summary>
	protected void Prepare()
	{
		if (m_ready) return;
		m_ready = true;
		OnInit();
	}

	protected virtual void OnInit()
	{
		m_widget = GetComponent<UIWidget>();
		if (m_widget != null) m_restColor = m_widget.color;
	}

	protected virtual void Start()
	{
		Prepare();
		if (!isEnabled) SetState(State.Disabled, true);
	}

	protected virtual void OnDisable()
	{
		if (m_ready && m_state != State.Normal) SetState(State.Normal, true);
	}

	protected virtual void OnHover(bool over)
	{
		if (isEnabled) SetState(over ? State.Hover : State.Normal, false);
	}

	protected virtual void OnPress(bool down)
	{
		if (!isEnabled) return;
		if (down) SetState(State.Pressed, false);
		else SetState(UICamera.hoveredObject == gameObject ? State.Hover : State.Normal, false);
	}

	protected virtual void OnDragOver() { if (isEnabled) SetState(State.Pressed, false); }

	protected virtual void OnDragOut() { if (isEnabled) SetState(State.Normal, false); }

	/// <summary>Moves to the state and tints the widget for it (this stand-in draws nothing, so always at once).</summary>
	public virtual void SetState(State state, bool instant)
	{
		Prepare();
		if (m_state == state) return;
		m_state = state;
		if (m_widget == null) return;
		switch (state)
		{
			case State.Hover: m_widget.color = s_hoverTint; break;
			case State.Pressed: m_widget.color = s_pressTint; break;
			case State.Disabled: m_widget.color = Color.grey; break;
			default: m_widget.color = m_restColor; break;
		}
	}
}
