// Replacement for the NGUI library, written from the game's calls: UIInput, a text field. It holds the
// typed text (value, cut to characterLimit) and shows it on its label, or the hint (defaultText, at
// first the label's own text) while the text is empty and the field has no focus; onChange runs when
// the text changes.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int characterLimit = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string m_text = "";
	string m_hint;      // null until read from the label
	bool m_focused;
	bool m_notifying;   // a change made by an onChange handler does not run the handlers again

	public string defaultText
	{
		get { ReadHint(); return m_hint ?? ""; }
		set { m_hint = value; Refresh(); }
	}

	public string value
	{
		get { return m_text; }
		set
		{
			string text = value ?? "";
			if (characterLimit > 0 && text.Length > characterLimit) text = text.Substring(0, characterLimit);
			bool changed = text != m_text;
			m_text = text;
			Refresh();
			if (!changed || m_notifying) return;
			m_notifying = true;
			try { EventDelegate.Execute(onChange); }
			finally { m_notifying = false; }
		}
	}

	void ReadHint() { if (m_hint == null && label != null) m_hint = label.text; }

	void Start() { ReadHint(); Refresh(); }

	void OnSelect(bool focused)
	{
		m_focused = focused;
		Refresh();
	}

	void Refresh()
	{
		if (label == null) return;
		ReadHint();
		label.text = m_text.Length == 0 && !m_focused ? m_hint : m_text;
	}
}
