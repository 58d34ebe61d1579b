/*
 * Routes reward reminders. In a scene whose sceneType is 0 they go straight to the registered
 * UIMainCityRemind, and only while it is active; in other scenes they are held in remindDataList.
 * UIMainCityRemind.Start copies that list and then calls ClearRemindList, so held reminders appear
 * once the main city comes up.
 */
using System.Collections.Generic;

public class UIRewardRemindManager
{
	public class RemindData
	{
		public enum TextType
		{
			normal,
			custom
		}

		public string itemId;

		public int num;

		public string customText;

		public UIRewardRemindManager.RemindData.TextType textType;

		/// <summary>
		/// A normal reminder is built from an item id and count, and a custom one from ready-made
		/// text.
		/// </summary>
		public RemindData(string itemId, int num)
		{
			this.itemId = itemId;
			this.num = num;
			this.textType = UIRewardRemindManager.RemindData.TextType.normal;
		}

		public RemindData(string customText)
		{
			this.customText = customText;
			this.textType = UIRewardRemindManager.RemindData.TextType.custom;
		}
	}

	public enum NowSceneType
	{
		MainCity,
		Duplicate
	}

	public UIMainCityRemind mainCityRemind;

	public UIRewardRemindManager.NowSceneType nowSceneType;

	private List<UIRewardRemindManager.RemindData> remindDataList = new List<UIRewardRemindManager.RemindData>();

	public void InitMainCityRemindObj(UIMainCityRemind obj)
	{
		this.mainCityRemind = obj;
		this.nowSceneType = UIRewardRemindManager.NowSceneType.MainCity;
	}

	public void AddRemindInMainCity(string itemId, int num)
	{
	}

	public void AddRemindInMainCity(string text)
	{
	}

	public void RefreshRemindList(UIRewardRemindManager.RemindData remind)
	{
		if (MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo.sceneType == 0)
		{
			// In a scene whose sceneType is 0, a reminder that arrives while the main city object
			// is missing or inactive is dropped.
			if (this.mainCityRemind != null && this.mainCityRemind.gameObject.activeSelf)
			{
				this.mainCityRemind.AddRemind(remind);
			}
		}
		else
		{
			this.remindDataList.Add(remind);
		}
	}

	public void AddRemindInDuplicate(string itemId, int num)
	{
	}

	public List<UIRewardRemindManager.RemindData> GetRemindList()
	{
		// Returns the live list, so callers copy it before calling ClearRemindList, as
		// UIMainCityRemind.Start does with AddRange.
		return this.remindDataList;
	}

	public void ClearRemindList()
	{
		this.remindDataList.Clear();
	}
}
