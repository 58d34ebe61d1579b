/*
 * Runs two dodge tutorials. SetHedgeDouble asks for a double-click on a marker placed over a world
 * target, and SetDedgeSkill asks for a swipe from one world point toward another. Each mode places
 * its marker by projecting world points through the game camera's viewport into the UI camera,
 * pauses the game, shows a talk bubble and waits for input. Accepted input plays the matching
 * skill on the battle player and runs the caller's callback. Finish, guarded by m_finish so it
 * runs once, then destroys the HUD, resumes the game and clears the HUD.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class HUDHedge : MonoBehaviour
{
    public Transform hedgePos;
    public Transform handPos;

    /// <summary>
    /// Target handed to the double-click or sliding skill when the guide completes.
    /// </summary>
    private Vector3 m_targetPos;
    public UIPanel rootPanel;
    public GameObject handGo;
    public GameObject doubleClickObj;
    public GameObject hedgeSkillObj;
    /// <summary>
    /// First child of doubleClickObj; only double-clicks on this object are accepted.
    /// </summary>
    private GameObject m_doubleClickBtnObj;
    private Action HedgeDoubleClickCallback;
    /// <summary>
    /// Expected swipe direction in whole degrees, in the same +90-shifted atan2 convention that
    /// OnSwipe uses.
    /// </summary>
    private float m_dedgeSkillAngle;
    private Action DedgeSkillCallback;
    /// <summary>
    /// Stays false for the first second of a swipe guide; SetCanDedge sets it.
    /// </summary>
    private bool m_canDedge;
    /// <summary>
    /// Set by Finish; blocks late input and timers from completing a guide a second time.
    /// </summary>
    private bool m_finish;
	void Awake()
	{
        this.m_doubleClickBtnObj = doubleClickObj.transform.GetChild(0).gameObject;
        this.SetRenderer(handGo);
    }

    /// <summary>
    /// Same layer and render-queue setup as elsewhere, but 10 queue steps above rootPanel, applied
    /// to the hand and all its children.
    /// </summary>
    private void SetRenderer(GameObject goChild)
    {
        NGUITools.SetLayer(goChild, LayerMask.NameToLayer("NGUI"));
        UIRenderQueue uIRenderQueue = goChild.AddComponent<UIRenderQueue>();
        uIRenderQueue.panel = this.rootPanel;
        uIRenderQueue.type = UIRenderQueue.Type.Relatively;
        uIRenderQueue.renderQueue = 10;
        int childNum = goChild.transform.childCount;
        if (childNum > 0)
        {
            for (int i = 0; i < childNum; i++)
            {
                GameObject goc = goChild.transform.GetChild(i).gameObject;
                this.SetRenderer(goc);
            }
        }
    }
    /// <summary>
    /// 躲闪双击指引
    /// </summary>
    /// <param name="targetPos"></param>
    /// <param name="actionFun"></param>
    public void SetHedgeDouble(Vector3 targetPos, Action actionFun)
    {
        m_finish = false;

        doubleClickObj.SetActive(true);
        hedgeSkillObj.SetActive(false);

        this.m_targetPos = targetPos;
        this.HedgeDoubleClickCallback = actionFun;

        // The subscription is removed when a double-click is accepted.
        UICamera.onDoubleClick += this.OnDoubleClick;
        Camera gameCamera = MainThread.instance.m_cameraCtrl.currentCamera;
        Camera uiCamera = NGUITools.FindCameraForLayer(base.gameObject.layer);
        if (gameCamera != null && uiCamera != null)
        {
            HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);

            if (!MainTime.instance.IsGamePause())
            {
                // The double-click guide uses a full pause, while the swipe guide uses
                // SetGamePauseButAni.
                MainTime.instance.SetGamePause();
            }

            // World to viewport through the game camera, then viewport to world through the UI
            // camera, then local position rounded to whole units with z set to 0. A target at
            // viewport (0.5, 0.5) lands at the UI camera's centre.
            Vector3 localPos = gameCamera.WorldToViewportPoint(targetPos);
            doubleClickObj.transform.position = uiCamera.ViewportToWorldPoint(localPos);
            localPos = doubleClickObj.transform.localPosition;
            localPos.x = Mathf.RoundToInt(localPos.x);
            localPos.y = Mathf.RoundToInt(localPos.y);
            localPos.z = 0;
            doubleClickObj.transform.localPosition = localPos;

            TalkTable.TalkInfo info = TalkTable.Get("9900012");
            if (info != null)
            {
                HudManager.ShowBigSpiritTalk(info, doubleClickObj.transform);
            }
            else
            {
                Debuger.LogError("躲闪引导找不到说话提示内容：9900012");
            }
        }
        // Five-second fallback that completes the guide even without a double-click; it starts
        // even if the cameras were missing.
        StartCoroutine("BreakSwipe");
        if (AutoPlayManage.instance.m_isTestRobot)
        {
            StopCoroutine("AutoEndDoubleClick");
            StartCoroutine("AutoEndDoubleClick");
        }
    }

    System.Collections.IEnumerator AutoEndDoubleClick()
    {
        yield return new WaitForSeconds(2f);

        // Passes the button object itself so the go check in OnDoubleClick accepts it.
        OnDoubleClick(this.m_doubleClickBtnObj);

    }
    private void OnDoubleClick(GameObject go)
    {
        if (m_finish)
            return;
        if (go != this.m_doubleClickBtnObj)
            return;

        // Marks the guide as played before the skill and callback run.
        HasPlayHedgeGuide = true;
        StopCoroutine("BreakSwipe");

        MainThread.instance.roleManager.battlePlayer.skillAgent.extraSkillImpl.PlayDoubleClick(m_targetPos);
        if (this.HedgeDoubleClickCallback != null)
            this.HedgeDoubleClickCallback();
        UICamera.onDoubleClick -= this.OnDoubleClick;
        Finish();

        // Runs on RoomRoot because Finish destroys this object, and a coroutine stops when its
        // object is destroyed.
        RoomRoot.instance.StartCoroutine(PlayMpAni("1012", 1f));
    }

    /// <summary>
    /// Per instance, so each instance shows its tips at most once.
    /// </summary>
    bool isShowSign = true;
    System.Collections.IEnumerator PlayMpAni(string guideId, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        if (isShowSign)
        {
            isShowSign = false;
            HudManager.ShowGuideMaskTips(guideId, 1, -1, string.Empty);
        }
    }

    /// <summary>
    /// 打破滑动技能
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator BreakSwipe()
    {
        // If no double-click arrives within 5 s, the guide still counts as played and completes.
        // OnDoubleClick stops this timer.
        yield return new WaitForSeconds(5f);
        HasPlayHedgeGuide = true;
        if (this.HedgeDoubleClickCallback != null)
            this.HedgeDoubleClickCallback();
        Finish();
    }
    /// <summary>
    /// 躲闪滑动指引
    /// </summary>
    /// <param name="oriPos"></param>
    /// <param name="targetPos"></param>
    /// <param name="actionFun"></param>
    public void SetDedgeSkill(Vector3 oriPos, Vector3 targetPos, Action actionFun)
    {
        m_finish = false;

        this.gameObject.SetActive(true);
        doubleClickObj.SetActive(false);
        hedgeSkillObj.SetActive(true);

        this.DedgeSkillCallback = actionFun;
        this.m_targetPos = targetPos;
        Camera gameCamera = MainThread.instance.m_cameraCtrl.currentCamera;
        Camera uiCamera = NGUITools.FindCameraForLayer(base.gameObject.layer);
        if (gameCamera != null && uiCamera != null)
        {
            HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
            // Swipe gestures are sent to this object, which is how OnSwipe gets called.
            HUDRoot.swipeRecognizer.EventMessageTarget = this.gameObject;
            if (!MainTime.instance.IsGamePause())
            {
                MainTime.instance.SetGamePauseButAni();
            }

            // hedgeSkillObj is used as a scratch transform: it is moved to each projected point to
            // read back local UI coordinates, then reset to zero afterwards.
            Vector3 localPos = gameCamera.WorldToViewportPoint(targetPos);
            hedgeSkillObj.transform.position = uiCamera.ViewportToWorldPoint(localPos);
            localPos = hedgeSkillObj.transform.localPosition;
            localPos.x = Mathf.RoundToInt(localPos.x);
            localPos.y = Mathf.RoundToInt(localPos.y);
            localPos.z = 0;

            Vector3 oriPos1 = gameCamera.WorldToViewportPoint(oriPos);
            hedgeSkillObj.transform.position = uiCamera.ViewportToWorldPoint(oriPos1);
            oriPos1 = hedgeSkillObj.transform.localPosition;
            oriPos1.x = Mathf.RoundToInt(oriPos1.x);
            oriPos1.y = Mathf.RoundToInt(oriPos1.y);
            oriPos1.z = 0;

            Vector3 dir = localPos - oriPos1;
            dir.Normalize();
            // atan2 plus 90, so a target straight right of the origin gives 90, straight up gives
            // 180, left gives 270, and down gives 0.
            float angle = Mathf.Rad2Deg * Mathf.Atan2(dir.y, dir.x) + 90;
            m_dedgeSkillAngle = Mathf.Round(angle);

            hedgeSkillObj.transform.localPosition = Vector3.zero;
            // The marker is turned around Z so that it points along the required swipe.
            hedgeSkillObj.transform.localEulerAngles = Vector3.forward * m_dedgeSkillAngle;

            TalkTable.TalkInfo info = TalkTable.Get("9900205");
            if (info != null)
            {
                HudManager.ShowBigSpiritTalk(info, hedgeSkillObj.transform);
            }
            else
            {
                Debuger.LogError("滑动技能找不到说话提示内容：9900205");
            }
        }

        // Each call restarts the one-second lockout, so a swipe that began before the guide
        // appeared cannot complete it.
        m_canDedge = false;
        StopCoroutine("SetCanDedge");
        StartCoroutine("SetCanDedge");
        if (AutoPlayManage.instance.m_isTestRobot)
        {
            StopCoroutine("AutoEndDedgeSkill");
            StartCoroutine("AutoEndDedgeSkill");
        }
    }

    System.Collections.IEnumerator SetCanDedge()
    {
        yield return new WaitForSeconds(1f);
        m_canDedge = true;
    }
    
    System.Collections.IEnumerator AutoEndDedgeSkill()
    {
        yield return new WaitForSeconds(2f);
        this.DoDedgeSkill();
    }


    void DoDedgeSkill()
    {
        if (m_finish)
            return;

        //1s后才会判定是水平方向的，类似可以认为滑动是无效的输入
        if (!m_canDedge)
        {
            return;
        }

        // Uses the target that SetDedgeSkill stored, not the swipe position.
        MainThread.instance.roleManager.battlePlayer.skillAgent.extraSkillImpl.PlaySlidingSkill(m_targetPos);

        NGUIManager.instance.uiGuideAgent.SendGuideFinishedRecord("102");
        if (this.DedgeSkillCallback != null)
            this.DedgeSkillCallback();
        Finish();
        // Tips are shown through RoomRoot after 2 s, because this object is destroyed by Finish.
        RoomRoot.instance.StartCoroutine(PlayMpAni("112", 2f));
    }

    /// <summary>
    /// The swipe angle is computed with the same +90 atan2 formula and rounded. It is accepted only
    /// within 10 degrees inclusive, so with 90 expected, 100 passes and 101 fails.
    /// </summary>
    public void OnSwipe(SwipeGesture gesture)
    {
        Vector3 dir = (Vector3)gesture.Move.normalized;
        float angle = Mathf.Rad2Deg * Mathf.Atan2(dir.y, dir.x) + 90;
        angle = Mathf.Round(angle);
        if (angle > m_dedgeSkillAngle + 10)
        {
            return;
        }
        else if (angle < m_dedgeSkillAngle - 10)
        {
            return;
        }


        DoDedgeSkill();
    }



    /// <summary>
    /// Maps the eight swipe directions to degrees counter-clockwise from right, in 45-degree steps;
    /// any other value gives 0.
    /// </summary>
    private float GetAngleValue(FingerGestures.SwipeDirection dir)
    {
        switch (dir)
        {
            case FingerGestures.SwipeDirection.Right:
                return 0;
            case FingerGestures.SwipeDirection.UpperRightDiagonal:
                return 45;
            case FingerGestures.SwipeDirection.Up:
                return 90;
            case FingerGestures.SwipeDirection.UpperLeftDiagonal:
                return 135; ;
            case FingerGestures.SwipeDirection.Left:
                return 180;
            case FingerGestures.SwipeDirection.LowerLeftDiagonal:
                return 225;
            case FingerGestures.SwipeDirection.Down:
                return 270;
            case FingerGestures.SwipeDirection.LowerRightDiagonal:
                return 315;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Runs once: it destroys the object, lifts the pause and clears the HUD.
    /// </summary>
    private void Finish()
    {
        if (m_finish)
            return;
        m_finish = true;
        SetDestroy();
        //恢复暂停
        if (MainTime.instance.IsGamePause())
        {
            MainTime.instance.ResumeGamePause();
        }
        HudManager.ClearHud();
    }

    /// <summary>
    /// Closes the screen mask and clears HudManager's reference before destroying the object.
    /// </summary>
    public void SetDestroy()
    {
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
        HudManager.SkillHedgeObject = null;
        if (this.gameObject != null)
            UnityEngine.Object.Destroy(this.gameObject);
    }


    /// <summary>
    /// Also cancels any plot, resets the time scale and closes the mask, so destruction by any path
    /// leaves time and input restored.
    /// </summary>
    void OnDestroy()
    {
        PlotManager.CancelPlot();
        MainTime.instance.ResetTimeScale();
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
    }


    /// <summary>
    /// Static, so it stays set across instances once the double-click guide has completed or timed
    /// out.
    /// </summary>
    public static bool HasPlayHedgeGuide = false;
}
