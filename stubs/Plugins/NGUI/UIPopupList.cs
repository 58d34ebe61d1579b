// Replacement for the NGUI library, written from the game's calls: UIPopupList, a drop-down choice
// among items (each may carry a data object). Choosing an item (value) runs onChange with
// UIPopupList.current set; at start the choice (the first item when there is none) is announced
// again. Nothing is drawn: Show and a click only open the list.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	readonly List<object> m_data = new List<object>();
	string m_choice;
	bool m_open;

	public string value
	{
		get { return m_choice; }
		set
		{
			if (m_choice == value) return;
			m_choice = value;
			m_open = false;
			if (value == null) return;
			UIPopupList outer = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = outer; }
		}
	}

	/// <summary>The data object of the chosen item.</summary>
	public object data
	{
		get
		{
			int at = items.IndexOf(m_choice);
			return at >= 0 && at < m_data.Count ? m_data[at] : null;
		}
	}

	public void Clear()
	{
		items.Clear();
		m_data.Clear();
	}

	public void AddItem(string text) { AddItem(text, null); }

	public void AddItem(string text, object data)
	{
		items.Add(text);
		m_data.Add(data);
	}

	/// <summary>Announces the choice made before start (or chooses the first item) to onChange.</summary>
	void Start()
	{
		string pick = !string.IsNullOrEmpty(m_choice) ? m_choice : items.Count > 0 ? items[0] : null;
		m_choice = null;
		value = pick;
	}

	void OnClick() { if (m_open) m_open = false; else Show(); }

	public void Show() { m_open = enabled && items.Count > 0; }
}
