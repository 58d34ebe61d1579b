/*
 * Front component for the hint layer. It forwards short hints, prop hints, confirm dialogs,
 * scrolling notices and attribute and capacity change hints to manager components assigned in the
 * inspector. Awake creates its PanelDepth from the object's default depth and then adds 101.
 */
using UnityEngine;
using System;

public class UIPanelHint : MonoBehaviour
{
	public enum HintType
	{
		Hint,
		Push,	
		Comfirm,
		Notice,
	}

	public enum ComfirmType
	{
		OK,
		OKAndCancel,
		OKAndClose,
	}

	public enum NoticeType : byte
	{
		NORMAL,
		INPORTANT,
	}

	public enum PushType
	{
		None,
		Email,
		FriendRequst,
		TeamRequst,
		Award,
		TimeActive,
		QianDao,
	}

	[HideInInspector] public PanelDepth panelDepth { get; protected set; }

	void Awake()
	{
		panelDepth = new PanelDepth();
		panelDepth.InitDefaultDepth(gameObject);
		panelDepth.AddDepth(101);
	}

	public UIHintManager hintManager;
	public UINoticeManager noticeManager;
	public UIComfirmManager comfirmManager;
	public UIAttributeHintManager attributeHintManager;
	public UICapacityHintManager capacityHintManager;
	public GameObject uiGuide;

	public void ShowHint(string text, float stayDuration = 0)
	{
		// Null or empty text shows nothing.
		if (string.IsNullOrEmpty(text))
			return;

		hintManager.AddHint(text, stayDuration);
	}

	public void ShowPropHint(string text)
	{
		if (string.IsNullOrEmpty(text))
			return;

		// Same queue as ShowHint but tagged as a prop hint, with a stay duration of 0.
		hintManager.AddHint(text, 0, UIHintManager.HintType.Prop);
	}


	/// <summary>
	/// Convenience overload that passes a null cancel callback.
	/// </summary>
	public UIComfirmManager.ComfirmItem ShowComfirm(string text, ComfirmType type, Action OKCallback = null, string okText = "")
	{
		return ShowComfirm(text, type, OKCallback, null, okText);
	}

	public UIComfirmManager.ComfirmItem ShowComfirm(string text, ComfirmType type, Action OKCallback, Action CancelCallback, string okText = "", string cancelText = "")
	{
		return comfirmManager.ShowComfirm(text, type, OKCallback, CancelCallback, okText, cancelText);
	}

	public void SetNoticeActive(bool active)
	{
		// SetShield takes the opposite flag, so active true turns shielding off.
		noticeManager.SetShield(!active);
	}

	public void ShowNotice(string text)
	{
		noticeManager.AddNotice(text);
	}

	public void AddGameNotice(JSONObject jObj)
	{
		noticeManager.AddGameNotice(jObj);
	}

	public void SetServerNotice(JSONObject jObj)
	{
		noticeManager.SetServerNotice(jObj);
	}

	public void ShutdownServerNotice()
	{
		noticeManager.ShutdownServerNotice();
	}

	public void SetLocalNotice(string content, int interval, DateTime endDate)
	{
		noticeManager.SetLocalNotice(content, interval, endDate);		
	}

	public void ShutdownLocalNotice()
	{
		noticeManager.ShutdownLocalNotice();
	}

	public void ShowAttributeHint(int attributeId, float fVal)
	{
		attributeHintManager.AddHint(attributeId, fVal);
	}

    public void ShowCapacityHint(int oldCapacity, int endCapacity)
    {
        capacityHintManager.AddHint(oldCapacity, endCapacity);
    }
}
