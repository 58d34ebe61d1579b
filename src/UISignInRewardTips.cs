/*
 * Holds the sign-in reward tip widgets. hidePanel plays the small close animation and hands
 * ClosePanel, which deactivates this object, to OneHandle.Do.
 */
using UnityEngine;

public class UISignInRewardTips : MonoBehaviour {

	public GameObject tipsObj;
	public UISprite iconKuang_slave;
	public UITexture image_slave;
	public GameObject slaveObj;
	public UIItemIcon itemIcon;
	public UILabel itemName;
	public UILabel introduction;
	public UIButton shade;

    private void hidePanel()
    {
		NGUIManager.PlayOpenAni(gameObject,"panel_ani_small_close");
		OneHandle.Do (gameObject, (object p) => {
			ClosePanel();
		});
    }

	private void ClosePanel()
	{
		gameObject.SetActive (false);
	}
		
}
