/*
 * Shows an enemy icon and HP bar, and passes the same HP fraction to attackBlood.
 */
using UnityEngine;

public class UIGameEnemy : MonoBehaviour
{
	public UISprite blood;

	public UISprite image;

    public UIGameAttackBlood attackBlood;

    /// <summary>
    /// Starts at 1, so a first call at full HP changes nothing.
    /// </summary>
    float nowfillAmount = 1;
	public void SetIcon(string iconName)
	{
        UIHelper.SetUISpriteTexture(image, iconName);
		
	}

	public void SetHp(float cur,float max)
	{
        
		float targetFillAmount = cur / max;
		if(nowfillAmount != targetFillAmount)
		{
			nowfillAmount = targetFillAmount;
			blood.fillAmount = nowfillAmount;
            attackBlood.SetBloodData(cur / max);
		}
		
	}
}
