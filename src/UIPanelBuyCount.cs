/*
 * A quantity picker dialog. Init wires the buttons once. Open sets the titles, price and bounds,
 * sets the starting count, stores the callbacks and plays the open animation. SetCount clamps the
 * count, shows the total price and sets the step buttons. Ok and cancel play the close animation,
 * then hide the dialog and call their callback; the closing flag ignores further clicks until
 * then.
 */
using System;
using UnityEngine;
public class UIPanelBuyCount : MonoBehaviour
{
    public UIButton mBtnTouchClose;
    public UIButton mBtnOk;
    public UIButton mBtnCancel;

    public UIButton mBtnAdd;
    public UIButton mBtnSub;

    public UIButton mBtnAdd10;
    public UIButton mBtnSub10;

    public UILabel mLabelCount;
    public UILabel mTotalCount;
    public UILabel mTitle;
    public UILabel mTitle2;
    private int mPrice;
    private int mCount;
    private int mMinCount;
    private int mMaxCount;
    private Action<int> mOnOk;
    private Action mOnCancel;
    private bool mInit = false;
    private bool closing = false;

    public void Init()
    {
        if (mInit)
            return;
        mInit = true;
        EventDelegate.Add(mBtnTouchClose.onClick, OnClickCancel);
        EventDelegate.Add(mBtnCancel.onClick, OnClickCancel);
        EventDelegate.Add(mBtnOk.onClick, OnClickOk);
        EventDelegate.Add(mBtnAdd.onClick, () => SetCount(mCount + 1));
        EventDelegate.Add(mBtnSub.onClick, () => SetCount(mCount - 1));
        EventDelegate.Add(mBtnAdd10.onClick, () => SetCount(mCount + 10));
        EventDelegate.Add(mBtnSub10.onClick, () => SetCount(mCount - 10));
    }

    public void Open(string title, string title2, int price, int count, int minCount, int maxCount, Action<int> onOk, Action onCancel = null)
    {
        // Clearing closing lets the dialog reopen even if a previous close had not finished.
        closing = false;
        Init();
        mTitle.text = title;
        mTitle2.text = title2;
        mPrice = price;
        mMinCount = minCount;
        mMaxCount = maxCount;
        // The price and bounds must be set before this, because SetCount reads them.
        SetCount(count);
        mOnOk = onOk;
        mOnCancel = onCancel;
        gameObject.SetActive(true);
        NGUIManager.PlayOpenAni(gameObject, "panel_ani_small_open");
    }

    public void SetCount(int count)
    {
        // For example, bounds 1 to 20 turn 25 into 20; the ±10 buttons rely on this clamp.
        mCount = Mathf.Clamp(count, mMinCount, mMaxCount);
        mLabelCount.text = mCount.ToString();
        // The total turns red when money of id 1 is below price times count.
        if (GameData.instance.summoner.money.GetById(1) < mPrice * mCount)
            mTotalCount.text = StrUtil.GetStr("总计:[ff0000]{0}", mPrice * mCount);
        else
            mTotalCount.text = StrUtil.GetStr("总计:{0}", mPrice * mCount);
        // The ±10 buttons share the ±1 state: with count 15 and max 20, +10 stays enabled and its
        // click clamps to 20.
        mBtnSub.isEnabled = mBtnSub10.isEnabled = mCount - 1 >= mMinCount;
        mBtnAdd.isEnabled = mBtnAdd10.isEnabled = mCount + 1 <= mMaxCount;
    }

    private void OnClickCancel()
    {
        if (closing)
            return;
        closing = true;

        NGUIManager.PlayOpenAni(gameObject, "panel_ani_small_close");
        OneHandle.Do(gameObject, (param) =>
        {
            closing = false;
            gameObject.SetActive(false);
            if (mOnCancel != null)
                mOnCancel();
        }, null);
    }

    private void OnClickOk()
    {
        if (closing)
            return;
        closing = true;

        NGUIManager.PlayOpenAni(gameObject, "panel_ani_small_close");
        OneHandle.Do(gameObject, (param) =>
        {
            closing = false;
            gameObject.SetActive(false);
            // The callback gets the count as it is when the close completes.
            mOnOk(mCount);
        }, null);
    }
}
