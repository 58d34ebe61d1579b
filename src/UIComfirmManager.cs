/*
 * Shows confirm dialogs one at a time on a single reusable panel and queues any that arrive while
 * one is open. ShowComfirm builds a ComfirmItem and either shows it at once through UpdatePanel or
 * appends it to comfirmCacheList. UpdatePanel sets the labels, lays out the buttons, rewires their
 * click handlers and activates the panel. Every button ends in CloseComfirm, which hides the panel
 * and marks the item as handled. CloseComfirm then schedules the next queued item after delayTime
 * and, when the main city panel is on top, ends a running blur capture and plays the main city
 * close animation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIComfirmManager : MonoBehaviour
{
    /// <summary>
    /// One dialog request. The caller gets the same instance back from ShowComfirm, so it can read
    /// isOp later.
    /// </summary>
    public class ComfirmItem
    {
        public string text = string.Empty;               //提示文本
        public string okText = string.Empty;               //确定文本
        public string cancelText = string.Empty;           //取消文本

        /// <summary>
        /// Set to true by CloseComfirm when this item's dialog is dismissed by any of the three
        /// buttons.
        /// </summary>
        public bool isOp = false;
        public UIPanelHint.ComfirmType type;           //提示类型

        public Action OKCallback;         //确定事件回调
        public Action CancelCallback;      //取消事件回调
        /// <summary>
        /// Both button labels get their localized defaults from StrUtil.GetStr.
        /// </summary>
        public ComfirmItem(string text, UIPanelHint.ComfirmType type, Action OKCallback, Action CancelCallback)
        {
            this.text = text;
            this.okText = StrUtil.GetStr("确 定");
            this.cancelText = StrUtil.GetStr("取 消");
            this.type = type;
            this.OKCallback = OKCallback;
            this.CancelCallback = CancelCallback;
        }

        /// <summary>
        /// A null or empty okText or cancelText falls back to the same localized default the
        /// shorter constructor uses.
        /// </summary>
        public ComfirmItem(string text, UIPanelHint.ComfirmType type, Action OKCallback, Action CancelCallback, string okText, string cancelText)
        {
            this.text = text;
            this.okText = okText;
            if (string.IsNullOrEmpty(okText))
            {
                this.okText = StrUtil.GetStr("确 定");
            }
            this.cancelText = cancelText;
            if (string.IsNullOrEmpty(cancelText))
            {
                this.cancelText = StrUtil.GetStr("取 消");
            }
            this.type = type;
            this.OKCallback = OKCallback;
            this.CancelCallback = CancelCallback;
        }
    }
    public UILabel mText;
    public UILabel m_okText;
    public UILabel m_cancelText;
    public UIButton mButton_OK;
    public UIButton mButton_Cancel;
    public UIButton mButton_close;

    /// <summary>
    /// Local positions for the OK button: centred when it is the only choice, on the right when
    /// Cancel is shown beside it.
    /// </summary>
    public UnityEngine.Vector3 mOKButtonCenter;
    public UnityEngine.Vector3 mOKButtonRight;


    /// <summary>
    /// Decides whether ShowComfirm displays at once or queues. CloseComfirm keeps it true while
    /// items are still waiting, so new requests join the end of the queue instead of cutting in.
    /// </summary>
    private bool mAlreadyShow = false;

    private ComfirmItem currentItem;

    /// <summary>
    /// First-in, first-out: ShowNextComfirm always takes index 0.
    /// </summary>
    private List<ComfirmItem> comfirmCacheList = new List<ComfirmItem>();

    /// <summary>
    /// Seconds between closing one dialog and showing the next queued one.
    /// </summary>
    public float delayTime = 0.5f;

    /// <summary>
    /// Returns the item whether it is shown now or queued.
    /// </summary>
    public ComfirmItem ShowComfirm(string text, UIPanelHint.ComfirmType type, Action OKCallback, Action CancelCallback)
    {
        ComfirmItem item = new ComfirmItem(text, type, OKCallback, CancelCallback);
        if (mAlreadyShow)
            comfirmCacheList.Add(item);
        else
            UpdatePanel(item);
        return item;
    }
    public ComfirmItem ShowComfirm(string text, UIPanelHint.ComfirmType type, Action OKCallback, Action CancelCallback, string okText, string cancelText)
    {
        ComfirmItem item = new ComfirmItem(text, type, OKCallback, CancelCallback, okText, cancelText);
        if (mAlreadyShow)
            comfirmCacheList.Add(item);
        else
            UpdatePanel(item);
        return item;
    }

    /// <summary>
    /// Always call through ShowComfirm or ShowNextComfirm, which decide whether the panel is free
    /// before this overwrites currentItem.
    /// </summary>
    private void UpdatePanel(ComfirmItem item)
    {
        currentItem = item;
        mAlreadyShow = true;
        UpdateButtonState(item.type);
        mText.text = item.text;
        m_okText.text = item.okText;
        m_cancelText.text = item.cancelText;
        // The same three buttons serve every item, so their lists are cleared first. Otherwise
        // callbacks from earlier dialogs would fire again.
        mButton_Cancel.onClick.Clear();
        mButton_OK.onClick.Clear();
        mButton_close.onClick.Clear();
        // The user callback goes into each list before CloseComfirm, so it runs first when the
        // button is clicked.
        if (item.OKCallback != null)
            mButton_OK.onClick.Add(new EventDelegate(new EventDelegate.Callback(item.OKCallback)));
        if (item.CancelCallback != null)
            mButton_Cancel.onClick.Add(new EventDelegate(new EventDelegate.Callback(item.CancelCallback)));
        // The close button gets no user callback: it only dismisses the dialog.
        mButton_close.onClick.Add(new EventDelegate(new EventDelegate.Callback(CloseComfirm)));
        mButton_OK.onClick.Add(new EventDelegate(new EventDelegate.Callback(CloseComfirm)));
        mButton_Cancel.onClick.Add(new EventDelegate(new EventDelegate.Callback(CloseComfirm)));
        this.gameObject.SetActive(true);
    }
    /// <summary>
    /// OK shows only OK, centred. OKAndCancel adds Cancel and moves OK to the right. OKAndClose
    /// shows the close button with OK centred. Any other type keeps the layout from the previous
    /// dialog.
    /// </summary>
    private void UpdateButtonState(UIPanelHint.ComfirmType type)
    {
        switch (type)
        {
            case UIPanelHint.ComfirmType.OK:
                {
                    mButton_close.gameObject.SetActive(false);
                    mButton_Cancel.gameObject.SetActive(false);
                    mButton_OK.transform.localPosition = mOKButtonCenter;
                    break;
                }
            case UIPanelHint.ComfirmType.OKAndCancel:
                {
                    mButton_close.gameObject.SetActive(false);
                    mButton_Cancel.gameObject.SetActive(true);
                    mButton_OK.transform.localPosition = mOKButtonRight;
                    break;
                }
            case UIPanelHint.ComfirmType.OKAndClose:
                {
                    mButton_close.gameObject.SetActive(true);
                    mButton_Cancel.gameObject.SetActive(false);
                    mButton_OK.transform.localPosition = mOKButtonCenter;
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Runs for every button; clears mAlreadyShow only when nothing is queued, so the next ShowComfirm
    /// call can display immediately if the queue is empty.
    /// </summary>
    private void CloseComfirm()
    {

        // The panel is hidden first. The flag and item are updated before the next dialog is
        // scheduled.
        SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
        this.gameObject.SetActive(false);
        mAlreadyShow = comfirmCacheList.Count > 0;

        // currentItem is not cleared here; it is replaced when the next item is shown.
        if (currentItem != null)
        {
            currentItem.isOp = true;
        }

        // Invoke looks the method up by its name string, so renaming ShowNextComfirm breaks the
        // queue with no compile error.
        if (comfirmCacheList.Count > 0)
            Invoke("ShowNextComfirm", delayTime);

        // Each link in these chains is null-checked, so closing works with no main city panel and
        // no active camera.
        UIPanelMainCity mainCity = (NGUIManager.instance.mainCityAgent != null)
            ? NGUIManager.instance.mainCityAgent.lastPanel : null;
        Camera current = (MainThread.instance != null 
            && MainThread.instance.m_cameraCtrl != null
            && MainThread.instance.m_cameraCtrl.CurCam != null)? 
            MainThread.instance.m_cameraCtrl.CurCam:null;
        if (mainCity != null && mainCity.IsTop(null)
            && current != null)
        {
            // Only when a blur capture is in progress on the current camera: it is ended and the
            // HUD hide state is cleared.
            BlurToTexture mBlurToTexture = BlurToTexture.Get(current);
            if (mBlurToTexture.IsDoing)
            {
                mBlurToTexture.EndCapture();
                HUDRoot.ClearHide();
            }
        }

        if (mainCity != null && mainCity.IsTop(null))
        {
            mainCity.TopCheck(false);
            // The close animation plays only when the main city panel's scale is not one. The
            // animator is rebound and set to unscaled time so it plays even at a time scale of
            // zero. The callback passed to OneHandle.Do disables the animator and sets the scale
            // back to one.
            if (mainCity.transform.localScale != Vector3.one)
            {
                Animator maincityAni = mainCity.GetComponent<Animator>();
                maincityAni.enabled = true;
                maincityAni.Rebind();
                maincityAni.updateMode = AnimatorUpdateMode.UnscaledTime;
                maincityAni.Play("panel_ani_maincity_close");
                OneHandle.Do(maincityAni.gameObject, (p) =>
                {
                    Animator ams = (Animator)p;
                    if (ams != null)
                    {
                        ams.enabled = false;
                    }
                    maincityAni.transform.localScale = Vector3.one;
                }, maincityAni);
            }
        }
    }
    /// <summary>
    /// UpdatePanel runs before RemoveAt(0). A null entry is removed without being shown.
    /// </summary>
    private void ShowNextComfirm()
    {
        if (comfirmCacheList.Count == 0)
            return;
        ComfirmItem item = comfirmCacheList[0];
        if (item != null)
            UpdatePanel(item);
        comfirmCacheList.RemoveAt(0);
    }
}
