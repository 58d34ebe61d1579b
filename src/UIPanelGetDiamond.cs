/*
 * Shows how many diamonds the player received. The static open method packs a close callback and
 * the amount into a private HintType and asks NGUIManager to show the panel. UpdatePanel first
 * fires any callback left from an earlier showing, then stores the new one. If both tweens are
 * present it counts up from 0 and hides the close button until the tween finishes; otherwise it
 * writes the amount into the label. Each stored callback is fired only by excuteCloseCallback,
 * which clears it after calling it.
 */
using UnityEngine;

public class UIPanelGetDiamond : UIPanelBase {

	public UILabel m_lblDiamondNumber = null;
	public UIPlayTween m_playTween = null;
	public UITweenExNum m_numTween = null;
	public System.Action onCloseCallback = null;

	class HintType{
		public System.Action onCloseCallback;
		public int nDiamondNumber;
	}

	protected override void InitImp(MainThread thread, object parms){
		this.shouldHideMainCam = false;
		this.isLayerOne = false;
		this.mainThread = thread;
		this.onCloseCallback = null;
	}
	
	public override void UpdatePanel(object parms)
	{
		// A callback still pending from a previous showing fires here, before it is replaced.
		excuteCloseCallback();
		// Any other parms value skips the setup, but the delayed sound still plays.
		if(parms != null && parms is UIPanelGetDiamond.HintType)
		{
			SndManage.PlayUISnd(SndManage.UISndType.ui_gear_lp);
			UIPanelGetDiamond.HintType _hintType = (UIPanelGetDiamond.HintType)parms;

			this.onCloseCallback = _hintType.onCloseCallback;
			if(this.m_numTween != null && this.m_playTween != null)
			{
				this.m_playTween.Play(true);
				this.m_numTween.from = 0;
				this.m_numTween.to = _hintType.nDiamondNumber;
				// Set replaces any existing onFinished delegates, so showing the panel again does
				// not stack them.
				EventDelegate.Set(m_playTween.onFinished, enableCloseButton);
				if(this.closeButton != null)
				{
					this.closeButton.gameObject.SetActive(false);
				}
			}
			else if(this.m_lblDiamondNumber != null)
			{
				this.m_lblDiamondNumber.text = _hintType.nDiamondNumber.ToString();
			}
		}
		//播放音效
		Invoke("PlaySound", 0.1f);
	}

	private void PlaySound(){
		SndManage.PlayUISnd(SndManage.UISndType.ui_mission_complete);
	}

	public override void OnClosePanel(){
		excuteCloseCallback();
	}

	private void excuteCloseCallback()
	{
		if(this.onCloseCallback != null)
		{
			// The callback is cleared after it runs, so closing and showing again cannot fire it
			// twice.
			this.onCloseCallback.Invoke();
			this.onCloseCallback = null;
		}
	}

	private void enableCloseButton()
	{
		if(this.closeButton != null)
		{
			this.closeButton.gameObject.SetActive(true);
		}
	}

	public static void open(System.Action closeCallback, int diamondNumber){
		UIPanelGetDiamond.HintType hintType = new UIPanelGetDiamond.HintType();
		hintType.onCloseCallback = closeCallback;
		hintType.nDiamondNumber = diamondNumber;
		NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GET_DIAMOND), hintType, false);
	}
}
