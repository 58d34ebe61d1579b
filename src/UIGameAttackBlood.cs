/*
 * Animates a blood bar sprite down toward a target fill over progressTime seconds. SetBloodData
 * computes a per-second speed from the current fill to the target. Update applies that speed while
 * the timer runs, then snaps the fill to the exact target.
 */
using UnityEngine;

public class UIGameAttackBlood : MonoBehaviour {

	public UISprite bloodIcon;
	public float progressTime;
	bool isGet = false;
	float moveSpeed = 0.0f;
	float targetfillData = 0.0f;
	bool isGetSpeed = false;
	float nowTime = 0.0f;
	
	void Awake () {
		
	}
	
	// Update is called once per frame
	void Update () {
		nowTime -= Time.deltaTime;
		if(nowTime > 0.0f)
		{	
			bloodIcon.fillAmount = bloodIcon.fillAmount - moveSpeed * Time.deltaTime;
			isGet = true;
		}
		else if(isGet == true)
		{	
			if(bloodIcon.fillAmount != targetfillData)
			{
				bloodIcon.fillAmount = targetfillData;
			}	
			isGet = false;
		}
		
	}
	public void Init()
	{
	}


	public void SetBloodData(float data)
	{
		if(bloodIcon.gameObject.activeSelf == false)
		{
			bloodIcon.gameObject.SetActive(true);
			if(data == 1.0f)
			{
				bloodIcon.fillAmount = data;
			}
			else
			{
				bloodIcon.fillAmount = targetfillData;
			}
		}

		targetfillData = data;

		// For example, a fill of 1.0, a target of 0.4 and a progressTime of 0.5 give a speed of
		// 1.2 per second. A rising target gives a negative speed, so the fill grows.
		moveSpeed = (bloodIcon.fillAmount - targetfillData) / progressTime;
		nowTime = progressTime;
		
	}


}
