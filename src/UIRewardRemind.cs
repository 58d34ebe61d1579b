/*
 * Animates one reward reminder. InitData writes its text and places it at the start position given
 * by UIMainCityRemind.instance. Update fades the tishi panel in, then moves it toward
 * canNextPosition while fading it out, and retargets to targetPosition on arrival. Arriving at
 * canNextPosition in a scene whose sceneType is 0 lets the main city start the next reminder.
 * Arriving at targetPosition deactivates the object so it can be reused.
 */
using System;
using UnityEngine;
using JALVIVO;

public class UIRewardRemind : MonoBehaviour
{
	private Vector3 canNextPosition;

	private Vector3 targetPosition;

	public GameObject tishi;

	public NGUISymbolText html;

	public float alphaAppearSpeed;

	public float moveUpSpeed;

	public float alphaDisappearSpeed;

	private bool isDisAppear;

	private bool isMove;

	private Vector3 nowTargetPosition;

	private void Update()
	{
		if (!this.isDisAppear)
		{
			UIPanel tishiPanel = this.tishi.GetComponent<UIPanel>();
			tishiPanel.alpha += this.alphaAppearSpeed * Time.deltaTime;
			// Movement starts only once alpha reads exactly 1.
			if (this.tishi.GetComponent<UIPanel>().alpha == 1f)
			{
				this.isMove = true;
			}
		}
		if (this.isMove)
		{
			// Setting isDisAppear stops the fade-in branch from running again while the reminder
			// moves and fades out.
			this.isDisAppear = true;
			base.transform.localPosition = Vector3.MoveTowards(base.transform.localPosition, this.nowTargetPosition, this.moveUpSpeed * Time.deltaTime);
			UIPanel tishiPanel = this.tishi.GetComponent<UIPanel>();
			tishiPanel.alpha -= this.alphaDisappearSpeed * Time.deltaTime;
			// MoveTowards returns the target itself once it lies within one step, so this
			// comparison succeeds on arrival.
			if (base.transform.localPosition == this.canNextPosition)
			{
				if (MainThread.instance.roomManager.GetCurrentRoom().mMapLevelInfo.sceneType == 0)
				{
					UIMainCityRemind.instance.isNextAppear = true;
				}
				this.nowTargetPosition = this.targetPosition;
			}
			if (base.transform.localPosition == this.targetPosition)
			{
				// Resetting both flags means the next InitData on this reused object starts again
				// with a fade-in.
				base.gameObject.SetActive(false);
				this.isDisAppear = false;
				this.isMove = false;
			}
		}
	}

	public void InitData(UIRewardRemindManager.RemindData remindData)
	{
		this.html.Clear();
		if (remindData.textType == UIRewardRemindManager.RemindData.TextType.normal)
		{
			string itemId = remindData.itemId;
			string countText = remindData.num.ToString();
			string itemName = MainThread.instance.itemManager.GetItemName(itemId, false);
			string remindText = string.Empty;
			// These two item ids get their own text, and a zero count returns early, leaving html
			// cleared and the object's position and state untouched.
			if (itemId == "30000")
			{
				if (remindData.num == 0)
				{
					return;
				}
				remindText = StrUtil.GetStr("获得经验  {0}", new object[]
				{
					countText
				});
			}
			else if (itemId == "30001")
			{
				if (remindData.num == 0)
				{
					return;
				}
				remindText = StrUtil.GetStr("获得金币  {0}", new object[]
				{
					countText
				});
			}
			else
			{
				// Item names with a leading "[colour]" tag are converted to "#c" colour markup. An
				// empty name would throw on itemName[0].
				if (itemName[0] == '[')
				{
					// Example: "[ff0000]Sword" becomes "#cff0000Sword"; every bracket is removed,
					// not only the first pair.
					int tagEnd = itemName.IndexOf(']');
					if (tagEnd != -1)
					{
						itemName = itemName.Replace("[", string.Empty).Replace("]", string.Empty);
						itemName = "#c" + itemName;
					}
				}
				remindText = StrUtil.GetStr("获得道具  {0}  #W{1}", new object[]
				{
					itemName,
					countText
				});
			}
			this.html.Append(remindText);
		}
		else
		{
			string customText = string.Empty;
			customText = remindData.customText;
			this.html.Append(customText);
		}
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		// Scale and start position are reset on every call, because the object may be a reused one
		// that finished its previous move elsewhere.
		base.transform.localScale = new Vector3(1f, 1f, 1f);
		base.transform.localPosition = UIMainCityRemind.instance.remindFirstPosition;
		this.canNextPosition = UIMainCityRemind.instance.canNextPosition;
		this.targetPosition = UIMainCityRemind.instance.targetPosition;
		// The first leg always heads for canNextPosition; Update switches to targetPosition on
		// arrival.
		this.nowTargetPosition = this.canNextPosition;
	}
}
