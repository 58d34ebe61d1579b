/*
 * In-battle window that lists the pickups so far, the run total plus the current battle's, in item
 * order. It pauses the game on open only if the game was running.
 */
using UnityEngine;

public class SuoYaoTaPickUpWnd : MonoBehaviour {

	public UIButton m_closeBtn;
	public UIItemExGroup m_itemGroup;

	/// <summary>
	/// Records whether this window did the pause, so closing resumes only a pause it set itself.
	/// </summary>
	bool m_hasSetPause = false;
	public void OnOpen()
	{
		gameObject.SetActive(true);
		m_hasSetPause = false;
		if (!MainTime.instance.IsGamePause())
		{
			m_hasSetPause = true;
			MainTime.instance.SetGameStop(true);
		}

		var items = NGUIManager.instance.suoYaoTaAgent.GetCurrentPickItems();
		m_itemGroup.SetGroupItemCount(items.Count);
		int itemIndex = 0;
		foreach (var kv in items)
		{
			var itemIcon = m_itemGroup.GetItem<UIItemIcon>(itemIndex);
			itemIcon.Init(kv.Key, kv.Value, false, false, ItemTipsType.ItemSmallTips);
			itemIndex++;
		}
	}

	public void OnClose()
	{
		gameObject.SetActive(false);
		if (m_hasSetPause)
			MainTime.instance.SetGameStop(false);
	}

	void Start()
	{
		EventDelegate.Add(m_closeBtn.onClick, OnClose);
	}

	void Update()
	{

	}
}
