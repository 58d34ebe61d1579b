/*
 * Maps a percentage to the sprite's fill amount, clamping to 0 below zero and to 1 from 100 up.
 */
using UnityEngine;

public class HUDQteAnger : MonoBehaviour
{
	public UISprite valueSp;

	private float[] perArr = new float[]{0.0f, 0.28f, 0.6f, 1.0f};

	public void SetAnger (int per)
	{
		if (per <= 0)
			valueSp.fillAmount = 0.0f;
		else if(per >= 100)
			valueSp.fillAmount = 1.0f;
		else
		{
			float x = per* 0.01f;
			valueSp.fillAmount = x;
		}
	}
}
