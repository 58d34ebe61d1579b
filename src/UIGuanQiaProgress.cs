/*
 * Drives the loading-screen bar and tip text. While enabled, Update polls the room manager's
 * progress each frame, and SetProgress turns it into a bar width and a percent label. OnEnable
 * picks the tip behavior from the static type, which Awake and SetEnterLevelId both set to
 * NORMALLEVEL. For normal levels a coroutine keeps swapping in random tips from
 * UIGuanQiaProgressText, which must be loaded first or the text is left as it is.
 */
using System.Collections;
using UnityEngine;

public class UIGuanQiaProgress : MonoBehaviour
{
	public enum LevelWaitType
	{
		ZHUCHENG,
		NORMALLEVEL,
		NONE
	}

	public static string enterLevelId = string.Empty;

	public static LevelWaitType type = LevelWaitType.NONE;

	public UISprite jindu;

	public UILabel waitText;

	public UILabel waitPercentText;

	public float jindu_size_x;

	private UIGuanQiaProgressAgent agent;

	private void Awake()
	{
		type = LevelWaitType.NORMALLEVEL;
	}

	private void OnEnable()
	{
		SetWaitText(type);
		SetProgress(0f);
		jindu.gameObject.SetActive(true);
	}

	private void OnDisable()
	{
		if (jindu != null)
		{
			jindu.localSize.Set(jindu_size_x, jindu.localSize.y);
		}
		jindu.gameObject.SetActive(true);
		SetProgress(0f);
	}

	private void Update()
	{
		if (MainThread.instance == null)
		{
			return;
		}
		// Falls back to 0 when there is no room manager, so the bar reads as empty.
		float progress = 0f;
		RoomManager roomManager = MainThread.instance.roomManager;
		if (roomManager != null)
		{
			progress = roomManager.progress;
		}
		SetProgress(progress);
	}

	private void SetProgress(float progress)
	{
		// The sprite shrinks as progress grows: with jindu_size_x 400 and progress 0.25 the width
		// is 300 and the label reads "25%". At or below the sprite's minimum width it is hidden.
		float width = jindu_size_x * (1f - progress);
		if (jindu != null)
		{
			jindu.width = (int)width;
			if (jindu.width <= jindu.minWidth)
			{
				jindu.cachedGameObject.SetActive(false);
			}
			else
			{
				jindu.cachedGameObject.SetActive(true);
			}
		}
		if (waitPercentText != null)
		{
			// The cast truncates, so 0.999 shows as "99%".
			waitPercentText.text = (int)(progress * 100f) + "%";
		}
	}

	public static void SetEnterLevelId(string id)
	{
		type = LevelWaitType.NORMALLEVEL;
	}

	private void SetWaitText(LevelWaitType waitType)
	{
		if (!UIGuanQiaProgressText.isInitialization)
		{
			return;
		}
		switch (waitType)
		{
		case LevelWaitType.ZHUCHENG:
			waitText.text = UIGuanQiaProgressText.GetTiShiTextById("2");
			break;
		case LevelWaitType.NORMALLEVEL:
			StartCoroutine(ChangeWaitText());
			break;
		case LevelWaitType.NONE:
			break;
		}
	}

	private IEnumerator ChangeWaitText()
	{
		int min = UIGuanQiaProgressText.minRandomIdNum;
		int max = UIGuanQiaProgressText.maxRandomIdNum;
		int lastData = -1;
		// Random.Range with integers excludes max, so ids run from min to max minus 1.
		waitText.text = UIGuanQiaProgressText.GetTiShiTextById(Random.Range(min, max).ToString());
		while (true)
		{
			yield return new WaitForSeconds(ConfigBattleLocal.instance.LoadSceneTipChangeTime);
			int data = Random.Range(min, max);
			if (lastData == -1)
			{
				waitText.text = UIGuanQiaProgressText.GetTiShiTextById(data.ToString());
			}
			else
			{
				// Re-draws only when at least two ids are possible, since with a single id the
				// loop would never find a different one. Example: min 3 and max 5 give 3 or 4, and
				// a repeat of 4 is drawn again.
				if (max - min > 1)
				{
					while (data == lastData)
					{
						data = Random.Range(min, max);
					}
				}
				waitText.text = UIGuanQiaProgressText.GetTiShiTextById(data.ToString());
			}
			lastData = data;
		}
	}
}
