/*
 * Shows a power percentage as up to three digit sprites and moves an add sprite left by the digit
 * count. On a value change it pulses scale; while HUDQteScreen reports touching and dragging it
 * runs a ping-pong scale. Awake resets two HUDQteScreen statics and shows 0. lastTimeValue is
 * static and so shared by every instance.
 */
using UnityEngine;

public class HUDQtePower : MonoBehaviour
{
	private TweenScale scale;
	static int lastTimeValue = 0;
	public static bool isdraging;
	public UISprite[] numSpArr;
	public UISprite addSp;

	void Awake ()
	{
		scale = gameObject.GetComponent<TweenScale>();
		HUDQteScreen.autoGoldPercent = 0;
		HUDQteScreen.qteByinput = 0;
		SetPower(0);
	}

	public void SetPower (int per)
	{
		if (per == 0)
		{
			for (int i = 0; i < 3; i++)
			{
				UISprite sp = numSpArr[i];
				if (i == 0)
				{
					sp.gameObject.SetActive(true);
					string spriteName = "war/atlas_war:ui_zhandou_zhandou0";
					UIHelper.SetUISpriteAtlas(sp, spriteName, true);
				}
				else
				{
					sp.gameObject.SetActive(false);
				}
			}

			addSp.transform.localPosition = new Vector3((float)(24), 0.0f, 0.0f);
		}
		else
		{
			int n = 0;
			int val;
			int tempVal;
			System.Collections.Generic.List<int> numList = new System.Collections.Generic.List<int>();
			if (per >= 100)
				val = 100;
			else
				val = per;

			n = 0;
			// Collects digits least significant first; 57 gives [7, 5] with n = 2, so numSpArr[0]
			// shows 7.
			while (val != 0)
			{
				tempVal = val % 10;
				numList.Add(tempVal);
				val = val / 10;
				n = n + 1;
			}

			for (int i = 0; i < 3; i++)
			{
				UISprite sp = numSpArr[i];
				if (i < n)
				{
					sp.gameObject.SetActive(true);
					string spriteName = "war/atlas_war:ui_zhandou_zhandou" + numList[i];
					UIHelper.SetUISpriteAtlas(sp, spriteName, true);
				}
				else
				{
					sp.gameObject.SetActive(false);
				}
			}

			// Gives 24 for one digit, -19 for two and -62 for three, matching the 24 used for
			// zero.
			addSp.transform.localPosition = new Vector3((float)(-62 + (3 - n) * 43), 0.0f, 0.0f);
		}

		// Pulses only on a new value below 100 while the screen is not being touched.
		if (lastTimeValue != per && per < 100 && !HUDQteScreen.isTouching)
		{
			lastTimeValue = per;
			GoAnimationA();   
		}
	}

	private void GoAnimationA()
	{
		TweenScale scaleTween = TweenScale.Begin(gameObject, 0.07f, new Vector3(1.3f, 1.3f, 1.3f));
		scaleTween.style = UITweener.Style.Once;
		// Chains a 0.07 s scale-up to a 0.07 s scale-back to 1.
		scaleTween.SetOnFinished(new EventDelegate.Callback(GoAnimationB));
	}

	private void GoAnimationB()
	{
		TweenScale.Begin(gameObject, 0.07f, new Vector3(1f, 1f, 1f));
	}

	void Update()
	{
		if (HUDQteScreen.isTouching == true && isdraging == true)
		{
			PlayAutoTween();

		}
		if (HUDQteScreen.isTouching == false && isdraging == false)
		{
			StopTween();
		}

	}
	private void PlayAutoTween()
	{
		// Clearing the flag makes Update start the ping-pong once per drag signal, not every
		// frame.
		isdraging = false;
		scale.duration = 0.07f;
		scale.style = UITweener.Style.PingPong;
		scale.from = new Vector3(1, 1, 1);
		scale.to = new Vector3(1.3f, 1.3f, 1.3f);
		scale.PlayForward();
	}
	private void StopTween()
	{
		// Switching to Once lets the running ping-pong finish its current pass and stop.
		scale.style = UITweener.Style.Once;
	}

}
