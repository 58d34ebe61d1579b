/*
 * Runs a claim confirmation popup. Its enter button plays the close animation and enables
 * colliderObj. It then hands DelayEnter to OneHandle.Do. DelayEnter updates the shared sign-in
 * count, marks the tile claimed, hides the popup and fires the guide callback.
 */
using UnityEngine;
using System;

public class UISignInRewardGet : MonoBehaviour {

	public UISprite iconKuang_slave;
	public UITexture image_slave;
	public UIItemIcon itemIcon;
	public UILabel infmsText;
	public UIButton button_enter;
	public GameObject colliderObj;
    public GameObject doubleTag;

    UISignInPanel signInPanel;
    UISignInAgent signInAgent;
    UISignInRewardData signInRewardData;


	public System.Action FinishSignGuide;

    #region private function
	private void Enter()
    {
        NGUIManager.PlayOpenAni(gameObject, "panel_ani_small_close");
		colliderObj.SetActive(true);
		OneHandle.Do(gameObject, (object p) => {
			DelayEnter();
		});

    }
    private void DelayEnter()
    {
        // Applies the same state change as the tile's own DelayEnter, then also hides this popup.
        UISignInAgent.loginCount++;
        signInAgent.ableGetPrize = false;
        signInPanel.signInNum.text = StrUtil.GetStr("本月已累积签到[ffe4ae]{0}[ffffff]次",UISignInAgent.loginCount.ToString());
        signInRewardData.ChangeToGeted();
		gameObject.SetActive (false);

		if (FinishSignGuide != null){
			FinishSignGuide ();
		}
    }
    #endregion
	void Awake () {
        EventDelegate.Set(button_enter.onClick, Enter);
    }
}
