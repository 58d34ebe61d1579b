// Replacement for the NGUI library, written from the game's calls: UIProgressBar, a value between 0
// and 1. Once the bar has started, a change of the value runs onChange (it also runs once at start).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public delegate void OnDragFinished();

	public OnDragFinished onDragFinished;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float m_value = 1f;
	bool m_started;

	public float value
	{
		get { return m_value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == m_value) return;
			m_value = v;
			if (m_started) EventDelegate.Execute(onChange);
		}
	}

	protected virtual void Start()
	{
		m_started = true;
		EventDelegate.Execute(onChange);
	}
}
