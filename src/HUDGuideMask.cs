/*
 * Shows a tutorial overlay: a hand on a target UI object, an optional dimming mask, and an
 * optional talk bubble, keeping the game paused except animations while it is active. SetGuideGo
 * sets all of this up. OnTap, reached through the tap recognizer or a test-robot timer, advances
 * the guide, resumes the game and calls Del. Del removes the temporary panel, hands the object to
 * ObjectPool.Destroy and fires spirit_talk_end if a bubble was shown. For a forced guide, the
 * target is lifted above the mask by giving it its own high-depth UIPanel.
 */
using UnityEngine;

public class HUDGuideMask : MonoBehaviour
{
    public UIPanel rootPanel;
    public GameObject handGo;
    public GameObject mask;
    public Transform goParent;

    private GameObject m_guideGo;
    /// <summary>
    /// Panel added to the target for forced guides; Del destroys it.
    /// </summary>
    private UIPanel hightPanelTemp;

    /// <summary>
    /// Set once a talk bubble is shown, so that Del fires spirit_talk_end for it exactly once.
    /// </summary>
    private bool isTalkSign;

    /// <summary>
    /// One-shot callback: OnTap invokes it after Del and then clears it.
    /// </summary>
    System.Action OnScreenClick;//由点击屏幕引起的触发

    void Awake()
    {
        UIHelper.ShowUIEffect(rootPanel, "Fx_Ui_xinshouzhiyin", false, 1, null);
    }

    void Update()
    {
        // Re-applies the pause every frame while active, so the game stays paused even if time is
        // resumed elsewhere.
        if (!this.gameObject.activeSelf)
            return;
        if (!MainTime.instance.IsGamePause())
            MainTime.instance.SetGamePauseButAni();
    }
    /// <summary>
    /// 设置引导
    /// </summary>
    /// <param name="p_go">指引的对象</param>
    /// <param name="isForce">是否遮罩</param>
    /// <param name="isHand">是否显示小手</param>
    /// <param name="p_OnScreenClick">屏幕点击回调</param>
    public void SetGuideGo(GameObject p_go, string talkID, bool isForce = true, bool isHand = true, System.Action p_OnScreenClick = null, float alpha = 0.5f)
    {
        this.gameObject.SetActive(true);
        UISpriteEx sprMask = mask.GetComponent<UISpriteEx>();
        // Mask alpha is clamped to the range 0.1 to 0.5, so 0 or -1 becomes 0.1, 0.8 becomes 0.5,
        // and 0.3 stays 0.3.
        if (alpha <= 0)
            alpha = 0.1f;
        if (alpha >= 0.5f)
            alpha = 0.5f;
        sprMask.alpha = alpha;
        OnScreenClick = p_OnScreenClick;
        m_guideGo = p_go;

        if (isHand && m_guideGo != null)
        {
            handGo.SetActive(true);
            handGo.transform.position = m_guideGo.transform.position;
            if (!m_guideGo.activeSelf)
            {
                Debuger.LogError("引导的对象是隐藏的，异常无法操作，对话id：" + talkID);
            }
        }
        else
        {
            handGo.SetActive(false);
        }

        mask.SetActive(isForce);

        //说话
        this.isCanClick = true;
        this.isTalkSign = false;
        if (!string.IsNullOrEmpty(talkID))
        {
            TalkTable.TalkInfo info = TalkTable.Get(talkID);
            if (info == null)
            {
                Debuger.LogError("没有该对话内容id: " + talkID);
            }
            else
            {
                Transform headPos = null;
                if (m_guideGo != null)
                    headPos = m_guideGo.transform;
                HudManager.ShowBigSpiritTalk(info, headPos);
                this.isCanClick = false;
                // Taps are ignored for 0.3 s after the bubble appears; ResetCanClick then
                // re-enables them.
                this.Invoke("ResetCanClick", 0.3f);

                this.isTalkSign = true;
            }
        }



        if (m_guideGo != null)
        {
            if (isForce)
            {
                // Depth 10100 places the target's own panel above the mask. Its widgets are
                // removed from their old panel so they re-register with the new one.
                hightPanelTemp = m_guideGo.AddComponent<UIPanel>();
                hightPanelTemp.depth = 10100;
                UIWidget[] widgetA = m_guideGo.GetComponentsInChildren<UIWidget>();
                foreach (UIWidget widget in widgetA)
                {
                    widget.RemoveFromPanel();
                }

                //控制暂停，特效继续播放
                if (!MainTime.instance.IsGamePause())
                    MainTime.instance.SetGamePauseButAni();
            }
            if (!m_guideGo.activeSelf)
            {
                Debuger.LogError("传进来的物体不能不显示：" + m_guideGo.name);
            }
        }
        else
        {
            // With no target, a full-screen mask is opened and taps are routed to this object so
            // that OnTap receives them.
            HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
            HUDRoot.tapRecognizer.EventMessageTarget = this.gameObject;
        }

        if (AutoPlayManage.instance.m_isTestRobot)
        {
            // In test-robot mode, a tap is simulated after 2 s; cancelling first keeps only one
            // pending call.
            CancelInvoke("AutoEndClick");
            Invoke("AutoEndClick", 2f);
        }
    }

    void AutoEndClick()
    {
        OnTap(null);
    }

    bool isCanClick = true;
    void ResetCanClick()
    {
        this.isCanClick = true;
    }
    /// <summary>
    /// Order: the mask closes, the guide step advances, tap routing is cleared, the pause is
    /// lifted, Del runs, and finally the callback fires once.
    /// </summary>
    public void OnTap(TapGesture gesture = null)
    {
        if (!isCanClick)
            return;

        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
        GuideManager.GoStepWhitGuideEnum();

        HUDRoot.tapRecognizer.EventMessageTarget = null;

        //恢复暂停
        if (MainTime.instance.IsGamePause())
        {
            MainTime.instance.ResumeGamePause();
        }

        Del();
        if (this.OnScreenClick != null)
        {
            this.OnScreenClick();
            this.OnScreenClick = null;
        }
    }

    public void Del()
    {
        // Only a forced guide with a target has added a panel, so that is the only case with one
        // to remove.
        if (m_guideGo != null && this.hightPanelTemp != null)
        {
            AssetsUnLoadLite.Destroy(this.hightPanelTemp);
        }

        CancelInvoke("AutoEndClick");

        ObjectPool.Destroy(this.gameObject);

        if (MainTime.instance.IsGamePause())
            MainTime.instance.ResumeGamePause();


        // Reported only when a bubble was actually shown, and the flag is reset so that a second
        // Del does not report it again.
        if (isTalkSign)
        {
            CE.EventArgs e = new CE.EventArgs();
            CE.GlobalEventSet.FireEvent(CE.eEventType.spirit_talk_end, e);
            this.isTalkSign = false;
        }

    }
}
