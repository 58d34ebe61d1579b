// Replacement for the NGUI library, written from the game's calls: UIToggle, a check box, or a radio
// button when its group is not 0: switching one of a group on switches the others off, and a grouped
// toggle cannot be switched off by itself. A click flips it; a validator may refuse a change; onChange
// runs with UIToggle.current set. chooseIndex is the game's own: the list row the toggle stands for.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	public delegate bool Validate(bool choice);

	public static UIToggle current;

	public int group = 0;
	/// <summary>The state the toggle starts in.</summary>
	public bool startsActive = false;
	/// <summary>Show changes without animation (this stand-in never animates).</summary>
	public bool instantTween = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public Validate validator;
	public int chooseIndex;

	static readonly List<UIToggle> s_enabled = new List<UIToggle>();
	bool m_on;
	bool m_started;

	public bool value
	{
		get { return m_started ? m_on : startsActive; }
		set
		{
			if (!m_started) startsActive = value;
			else if (value || group == 0) Set(value);
		}
	}

	public bool isChecked { get { return value; } set { this.value = value; } }

	void OnEnable() { s_enabled.Add(this); }

	void OnDisable() { s_enabled.Remove(this); }

	/// <summary>Takes on the starting state (which counts as a change, so onChange runs when it is on).</summary>
	void Start()
	{
		if (m_started) return;
		m_on = !startsActive;
		m_started = true;
		Set(startsActive);
	}

	void OnClick()
	{
		Collider col = GetComponent<Collider>();
		if (enabled && (col == null || col.enabled)) value = !value;
	}

	/// <summary>Switches the toggle (unless the validator refuses); onChange runs when the state
	/// changed and no other toggle's handlers are running.</summary>
	public void Set(bool state)
	{
		if (validator != null && !validator(state)) return;
		if (!m_started)
		{
			m_on = startsActive = state;
			return;
		}
		if (m_on == state) return;
		if (state && group != 0)
			foreach (UIToggle other in s_enabled.ToArray())
				if (other != this && other.group == group) other.Set(false);
		m_on = state;
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}
}
