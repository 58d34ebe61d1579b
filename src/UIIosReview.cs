/*
 * Shows the store-review prompt. UpdatePanel takes an IosScore config id and fills the text from
 * that row. For hero rows it also shows the half-length picture of the strongest unlocked role.
 * Each opening is counted in local storage, and the never-show button appears from the third
 * opening onward. Both rating and never-show set the iosReviewIsNerverShow flag. Rating hands
 * callbacks to LMRate, and those callbacks close the panel or show a hint and then unsubscribe
 * themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIIosReview : UIPanelBase
{
    public UIItemEx showEx;
    public UIClipSprite showImage;
    public UILabel des;
    public UIButton button_waitNext;
    public UIButton button_neverShow;
    public UIButton button_reviewStar;

    public static void Open(object parms)
    {
        UIPanelBase.Show<UIIosReview>(parms, false);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        isLayerOne = false;
        mainThread = thread;
    }

    public override void UpdatePanel(object parms)
    {
        // The count is saved at the end even when parms is not an int. For example, a stored value
        // of 2 gives a count of 3, which shows the never-show button.
        int count = LocalDataGlobal.instance.GetInt("openIosReviewTime", 0) + 1;
        if (parms is int)
        {
            int configId = (int)parms;
            IosReviewConfig config = IosReviewConfigLoad.Get(configId);
            des.text = config.reviewText;
            if (config.reviewType == IosReviewConfig.ReviewType.hero)
            {
                showEx.SetState(1);
                ShowHeroImage();
            }
            else
            {
                showEx.SetState(0);
            }

            if (count >= 3)
                button_neverShow.gameObject.SetActive(true);
            else
                button_neverShow.gameObject.SetActive(false);
        }
        LocalDataGlobal.instance.SetInt("openIosReviewTime", count);
    }

    void Awake()
    {
        EventDelegate.Set(button_waitNext.onClick, ClosePanel);
        EventDelegate.Set(button_neverShow.onClick, NeverShow);
        EventDelegate.Set(button_reviewStar.onClick, ReviewStar);
    }

    void ShowHeroImage()
    {
        RoleData targetData = null;
		// Keeps the unlocked role with the highest GetRoleCapacity. On a tie, the current battle
		// role wins if the kept role is in the battle group. Otherwise a battle-group member
		// replaces a kept role that is not in the group.
		foreach (RoleData role in GameData.instance.summoner.roleDataList.Values)
		{
			if (role.m_isLock)
				continue;
			// The first unlocked role is kept without comparison.
			if (targetData == null)
			{
			    targetData = role;
			    continue;
			}
			int rolePw = role.m_attriAgent.GetRoleCapacity();

			int targetPw = targetData.m_attriAgent.GetRoleCapacity();
			if (rolePw > targetPw)
			{
			    targetData = role;
				continue;
			}
			else if(rolePw <targetPw)
			{
				continue;
			}
	
			RoleData battleRole = GameData.instance.summoner.roleData;
			List<RoleData> battleGroup = GameData.instance.summoner.GetBattleRoleData();
			if (battleGroup.Contains(targetData))
			{
				if(role == battleRole)
					targetData = role;
			}
			else if (battleGroup.Contains(role))
			{
				targetData = role;
			}	
		}
        UIHelper.SetItemIcon(showImage, targetData.m_rolePrototype.halfPicture);
    }

    void NeverShow()
    {
        ClosePanel();
        LocalDataGlobal.instance.SetBool("iosReviewIsNerverShow", true);
    }

    void ReviewStar()
    {
        // CancelEventCallBack later removes these same two methods from LMRate's OnOpenRatePage
        // and OnRateFailed events.
        LMRate.Instance.ReadyForOpenRatePage(OnOpenReviewPage, OnReviewFailed);
        LocalDataGlobal.instance.SetBool("iosReviewIsNerverShow", true);
        ClosePanel();
    }

    /// <summary>
    /// Closes the panel and unsubscribes, then reports true to LMRate.
    /// </summary>
    bool OnOpenReviewPage()
    {
        ClosePanel();
        CancelEventCallBack();
        return true;
    }

    void OnReviewFailed(LMRate.RateError rateError)
    {
        // Any error not listed leaves tips empty, and ShowHint ignores empty text, so no hint
        // appears.
        string tips = string.Empty;
        switch(rateError)
        {
            case LMRate.RateError.AppNotFoundOnAppStore:
                tips = StrUtil.GetStr("没有在AppStore上找到对应的游戏商品");
                break;
            case LMRate.RateError.BundleIdDoesNotMatchAppStore:
                tips = StrUtil.GetStr("BundleId和AppStore上的不匹配");
                break;
            case LMRate.RateError.NetworkError:
                tips = StrUtil.GetStr("网络连接超时...");
                break;
            case LMRate.RateError.NotTheLastVersion:
                tips = StrUtil.GetStr("评价版本有误");
                break;
        }
        mainThread.nguiManager.hintPanel.ShowHint(tips);
        CancelEventCallBack();
    }

    private void CancelEventCallBack()
    {
        LMRate.Instance.OnOpenRatePage -= OnOpenReviewPage;
        LMRate.Instance.OnRateFailed -= OnReviewFailed;
    }


    public override void ClosePanel()
    {
        base.ClosePanel();
    }
}
