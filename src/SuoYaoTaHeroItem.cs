/*
 * Fills one hero slot: with a role it shows the combat power and the half portrait, and with null
 * it hides both.
 */
using UnityEngine;

public class SuoYaoTaHeroItem : MonoBehaviour
{
	public GameObject mFightObj;
	public UILabel mFightNum;
	public UISprite mHeroLogo;

	public void SetData(RoleData role)
	{
		if (role == null)
		{
			mFightObj.SetActive(false);
			mHeroLogo.gameObject.SetActive(false);
		}
		else
		{
			mFightObj.SetActive(true);
			mHeroLogo.gameObject.SetActive(true);
			mFightNum.text = role.m_attriAgent.GetRoleCapacity().ToString();
			UIHelper.SetUISpriteTexture(mHeroLogo, role.m_rolePrototype.halfPicture);
		}
	}
}
