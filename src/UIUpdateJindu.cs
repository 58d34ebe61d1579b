/*
 * Shows update progress as a shrinking sprite and a truncated percent label. With jindu_size_x
 * 300, SetData(0.5) gives a width of 150 and "50%"; from 0.95 up the sprite is disabled.
 */
using UnityEngine;

public class UIUpdateJindu : MonoBehaviour
{
	public UILabel jinduPercent;

	public UISprite jinduGo;

	public float jindu_size_x;

	private void OnEnable()
	{
		jinduGo.localSize.Set(jindu_size_x, jinduGo.localSize.y);
	}

	public void SetData(float data)
	{
		base.gameObject.SetActive(true);
		float width = jindu_size_x * (1f - data);
		jinduGo.width = (int)width;
		jinduPercent.text = (int)(data * 100f) + "%";
		if (data >= 0.95f)
		{
			jinduGo.enabled = false;
		}
		else
		{
			jinduGo.enabled = true;
		}
	}
}
