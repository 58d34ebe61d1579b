/*
 * Shows queued reward reminders in the main city one at a time, reusing an inactive reminder
 * object before it clones the prefab. Awake registers with the manager and publishes the static
 * instance, and Start then takes the reminders queued while the player was elsewhere. Update shows
 * the head of remindList only while isNextAppear is true, then clears the flag. UIRewardRemind
 * sets it again once its reminder has moved far enough.
 */
using PackTool;
using System.Collections.Generic;
using UnityEngine;

public class UIMainCityRemind : MonoBehaviour
{
	public static UIMainCityRemind instance;

	private List<UIRewardRemind> rewardRemindList = new List<UIRewardRemind>();

	public bool isNextAppear = true;

	[Pack]
	public UIRewardRemind rewardRemind;

	public UIRewardRemindManager RrManagerAgent;

	public Vector3 remindFirstPosition;

	public Vector3 canNextPosition;

	public Vector3 targetPosition;

	public List<UIRewardRemindManager.RemindData> remindList = new List<UIRewardRemindManager.RemindData>();

	private void Awake()
	{
		this.RrManagerAgent = MainThread.instance.nguiManager.RrManagerAgent;
		this.RrManagerAgent.InitMainCityRemindObj(this);
		UIMainCityRemind.instance = this;
		this.isNextAppear = true;
	}

	private void Start()
	{
		this.remindList.AddRange(this.RrManagerAgent.GetRemindList());
		this.RrManagerAgent.ClearRemindList();
	}

	private void Update()
	{
		if (this.remindList.Count > 0 && this.isNextAppear)
		{
			bool reused = false;
			// Reuses the first inactive reminder found; InitData reactivates it.
			for (int i = 0; i < this.rewardRemindList.Count; i++)
			{
				if (!this.rewardRemindList[i].gameObject.activeSelf)
				{
					this.rewardRemindList[i].InitData(this.remindList[0]);
					reused = true;
					this.remindList.RemoveAt(0);
					break;
                }
			}
			// A new clone is created only when every existing reminder is busy, and it is kept in
			// rewardRemindList for later reuse.
			if (!reused && this.rewardRemind != null)
			{
				GameObject gameObject = NGUITools.AddChild(this.gameObject, this.rewardRemind.gameObject);
				gameObject.transform.parent = base.transform;
				UIRewardRemind component = gameObject.GetComponent<UIRewardRemind>();
				component.InitData(this.remindList[0]);
				this.rewardRemindList.Add(component);
				this.remindList.RemoveAt(0);
			}
			// Cleared after each attempt, so at most one reminder starts per isNextAppear cycle.
			this.isNextAppear = false;
		}
	}

	public void AddRemind(UIRewardRemindManager.RemindData remindData)
	{
		this.remindList.Add(remindData);
	}
}
