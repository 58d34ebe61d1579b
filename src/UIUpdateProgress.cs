/*
 * Shows update progress with a filled sprite, a slider and two labels. SetJinduThumb sets the fill
 * and the slider value from a fraction between 0 and 1, while SetUpdateData expects a value
 * already in percent.
 */
using UnityEngine;

public class UIUpdateProgress : MonoBehaviour
{
	public UISprite jindutiao;

	public UILabel updateTipText;

	public UILabel updateData;

	public static UIUpdateProgress instance;

	public UISlider jddController;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetJinduThumb(float data)
	{
		jindutiao.fillAmount = data;
		jddController.value = data;
		// The slider object is shown only between 0.014 and 0.986 and is hidden near either end.
		if (jddController.value >= 0.014 && jddController.value <= 0.986)
		{
			if (!jddController.gameObject.activeSelf)
			{
				jddController.gameObject.SetActive(true);
			}
		}
		else if (jddController.gameObject.activeSelf)
		{
			jddController.gameObject.SetActive(false);
		}
	}

	public void SetUpdateTipText(string text)
	{
		updateTipText.text = text;
	}

	public void SetUpdateData(float data)
	{
		// Formats the value with two decimals in parentheses: 12.5 becomes "(12.50%)".
		updateData.text = "(" + data.ToString("0.00") + "%)";
	}
}
