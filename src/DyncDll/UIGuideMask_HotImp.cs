using System;
using UnityEngine;

/// <summary>
/// Script of the guide's mask (hot-update script; UIGuideMask's forwarder UIGuideMask_HotImp hands
/// each call to it): the mask over the screen, the guided object raised above it with the hand or
/// the arrow at it, the guide's words, and the tap, the button or the own button that ends the step.
/// </summary>
public class UIGuideMask_HotImp
{
    /// <summary>
    /// The step's end by a tap anywhere on the screen.
    /// </summary>
    public Action FinishFun;

    /// <summary>
    /// Run each frame while the mask shows (the step's timer).
    /// </summary>
    public Action UpdateFun;

    UIGuideMask m_mask;
    GameObject m_guideObj;
    UIPanel m_raisedPanel;
    UIButton m_guideBtn;
    EventDelegate.Callback m_guideBtnEvent;
    EventDelegate.Callback m_selfBtnEvent;
    bool m_hasTips;

    public UIGuideMask_HotImp(UIGuideMask mask)
    {
        m_mask = mask;
    }

    public void OnAwake()
    {
        EventDelegate.Add(m_mask.m_selfBtn.onClick, OnSelfButton);
        DisableSelfObjects();
    }

    public void OnDestroy()
    {
        CloseGlobalTap();
    }

    public void OnUpdate()
    {
        if (UpdateFun != null)
            UpdateFun();
    }

    public void ShowGuideMask(Action updateFun)
    {
        UpdateFun = updateFun;
        m_mask.gameObject.SetActive(true);
        m_mask.m_maskObj.SetActive(true);
    }

    public void SetMaskAlpha(float alpha)
    {
        UIWidget widget = m_mask.m_maskObj.GetComponent<UIWidget>();
        if (widget != null)
            widget.alpha = alpha;
    }

    /// <summary>
    /// The object the step guides to; with changePanel it is raised above the mask (a panel of the
    /// guide's depth takes its widgets). False when it is not on the screen.
    /// </summary>
    public bool SetGuideObject(GameObject guideObj, bool changePanel)
    {
        m_guideObj = guideObj;
        if (guideObj == null || !guideObj.activeInHierarchy)
            return false;
        if (changePanel && m_raisedPanel == null && guideObj.GetComponent<UIPanel>() == null)
        {
            m_raisedPanel = guideObj.AddComponent<UIPanel>();
            m_raisedPanel.depth = UIGuideMask.GUIDE_PANEL_DEPTH;
            foreach (UIWidget widget in guideObj.GetComponentsInChildren<UIWidget>())
                widget.RemoveFromPanel();
        }
        return true;
    }

    /// <summary>
    /// A tap anywhere ends the step.
    /// </summary>
    public void SetGlobalTap(Action finishFun)
    {
        FinishFun = finishFun;
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
        HUDRoot.tapRecognizer.EventMessageTarget = m_mask.gameObject;
    }

    public void CloseGlobalTap()
    {
        FinishFun = null;
        if (HUDRoot.tapRecognizer != null && HUDRoot.tapRecognizer.EventMessageTarget == m_mask.gameObject)
            HUDRoot.tapRecognizer.EventMessageTarget = null;
    }

    public void OnTap(TapGesture gesture)
    {
        Action finish = FinishFun;
        CloseGlobalTap();
        if (finish != null)
            finish();
    }

    /// <summary>
    /// The guide's words (a line of the talk table), shown by the guide spirit at the guided object.
    /// </summary>
    public bool SetTips(string talkId)
    {
        TalkTable.TalkInfo info = TalkTable.Get(talkId);
        if (info == null)
        {
            Debuger.LogError("没有该对话内容id: " + talkId);
            return false;
        }
        HudManager.ShowBigSpiritTalk(info, m_guideObj != null ? m_guideObj.transform : null);
        m_hasTips = true;
        return true;
    }

    public void SetHand(Transform posObj)
    {
        m_mask.m_handObj.SetActive(true);
        m_mask.m_handObj.transform.position = posObj.position;
    }

    public void SetHand(Vector3 pos)
    {
        m_mask.m_handObj.SetActive(true);
        m_mask.m_handObj.transform.localPosition = pos;
    }

    /// <summary>
    /// The arrow at the object; the parameter is "distance from the centre|offset|angle".
    /// </summary>
    public void SetArrow(Transform posObj, string paramStr)
    {
        m_mask.m_arrowObj.SetActive(true);
        m_mask.m_arrowObj.transform.position = posObj.position;
        string[] values = (paramStr ?? string.Empty).Split('|');
        UIGuideArrow arrow = m_mask.m_arrowObj.GetComponent<UIGuideArrow>();
        if (arrow != null && values.Length == 3)
            arrow.SetArrow(Csv.Util.FloatParse(values[0]), Csv.Util.FloatParse(values[1]), Csv.Util.FloatParse(values[2]));
    }

    /// <summary>
    /// The mask's own button ends the step.
    /// </summary>
    public void SetSelfButton(EventDelegate.Callback clickEvent)
    {
        m_selfBtnEvent = clickEvent;
        m_mask.m_selfBtnObj.SetActive(true);
    }

    void OnSelfButton()
    {
        EventDelegate.Callback click = m_selfBtnEvent;
        m_selfBtnEvent = null;
        if (click != null)
            click();
    }

    public void AutoEndSelfBtnClick()
    {
        OnSelfButton();
    }

    /// <summary>
    /// A tap on the guided button (which does its own work too) ends the step.
    /// </summary>
    public void SetGuideButton(UIButton btn, EventDelegate.Callback clickEvent)
    {
        m_guideBtn = btn;
        m_guideBtnEvent = clickEvent;
        EventDelegate.Add(btn.onClick, OnGuideButton, true);
    }

    void OnGuideButton()
    {
        EventDelegate.Callback click = m_guideBtnEvent;
        m_guideBtnEvent = null;
        m_guideBtn = null;
        if (click != null)
            click();
    }

    public void AutoEndBtnClick()
    {
        if (m_guideBtn != null)
            EventDelegate.Execute(m_guideBtn.onClick);
    }

    public void DisableSelfObjects()
    {
        m_mask.m_maskObj.SetActive(false);
        m_mask.m_handObj.SetActive(false);
        m_mask.m_arrowObj.SetActive(false);
        m_mask.m_selfBtnObj.SetActive(false);
    }

    /// <summary>
    /// The step's end: the guided object back in its own panel, the words gone and the mask put away.
    /// </summary>
    public void CloseGuideMask(bool normalFinished)
    {
        CloseGlobalTap();
        if (m_guideBtn != null)
            EventDelegate.Remove(m_guideBtn.onClick, OnGuideButton);
        m_guideBtn = null;
        m_guideBtnEvent = null;
        m_selfBtnEvent = null;
        UpdateFun = null;
        if (m_raisedPanel != null)
            AssetsUnLoadLite.Destroy(m_raisedPanel);
        m_raisedPanel = null;
        m_guideObj = null;
        if (m_hasTips)
        {
            m_hasTips = false;
            CE.GlobalEventSet.FireEvent(CE.eEventType.spirit_talk_end, new CE.EventArgs());
        }
        DisableSelfObjects();
        if (m_mask.gameObject.activeSelf)
            ObjectPool.Destroy(m_mask.gameObject);
    }
}
