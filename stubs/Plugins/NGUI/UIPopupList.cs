// Replacement for the NGUI library, written from the game's calls: UIPopupList, a drop-down choice: its
// items (each with an optional data object), the chosen value (and its data), Show/Close of the list
// (nothing is drawn), and onChange with UIPopupList.current set when the choice changes.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<object> itemData = new List<object>();
	public UILabel textLabel;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[HideInInspector][SerializeField] string mSelectedItem;
	[System.NonSerialized] bool mOpen = false;

	public bool isOpen { get { return mOpen; } }

	public bool isValid { get { return items.Count > 0; } }

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem != value)
			{
				mSelectedItem = value;
				if (mSelectedItem == null) return;
				if (textLabel != null) textLabel.text = mSelectedItem;
				TriggerCallbacks();
			}
		}
	}

	/// <summary>The data object of the chosen item.</summary>
	public object data
	{
		get
		{
			int index = items.IndexOf(mSelectedItem);
			return (index > -1 && index < itemData.Count) ? itemData[index] : null;
		}
	}

	public void Clear()
	{
		items.Clear();
		itemData.Clear();
	}

	public void AddItem(string text)
	{
		items.Add(text);
		itemData.Add(null);
	}

	public void AddItem(string text, object data)
	{
		items.Add(text);
		itemData.Add(data);
	}

	protected void TriggerCallbacks()
	{
		if (current != this)
		{
			UIPopupList old = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = old; }
		}
	}

	void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) value = items[0];
		else if (!string.IsNullOrEmpty(mSelectedItem))
		{
			string s = mSelectedItem;
			mSelectedItem = null;
			value = s;
		}
	}

	void OnClick()
	{
		if (enabled && NGUITools.GetActive(gameObject))
		{
			if (mOpen) Close();
			else Show();
		}
	}

	void OnSelect(bool isSelected) { if (!isSelected) Close(); }

	/// <summary>Opens the list (when it has items).</summary>
	public void Show()
	{
		if (enabled && NGUITools.GetActive(gameObject) && isValid) mOpen = true;
	}

	public void Close() { mOpen = false; }
}
