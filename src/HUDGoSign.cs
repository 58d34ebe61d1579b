/*
 * Draws a HUD arrow that points from the battle player toward a target, plus a button that
 * switches automatic movement toward that target on and off. The HUDGoArrowLogic instance holds
 * the target and issues or stops movement; this component initialises it with itself in Awake,
 * ticks it every Update, and exposes UpateArrow to rotate the arrow. Two flags track state:
 * m_isPlayingArrow says whether the arrow is shown, and m_isGoMoving says whether auto-move is
 * active. An optional guide id puts a guide mask over the button, and the first click clears it.
 */
using UnityEngine;
using System;

public class HUDGoSign : MonoBehaviour
{
    public UIPanel rootPanel;
    /// <summary>
    /// Pivot rotated around Z to point at the target; it is shown and hidden together with the
    /// arrow.
    /// </summary>
    public GameObject posGo;
    public GameObject arrowGo;
    public UIButton btn;
    /// <summary>
    /// Inner arrow that is counter-rotated while it is parented under posGo.
    /// </summary>
    public Transform goTf;
    /// <summary>
    /// Effect that is active only while auto-move is on; Awake moves its whole hierarchy onto the
    /// NGUI layer.
    /// </summary>
    public GameObject fx;

    public UIToggle toggle;

    /// <summary>
    /// Guard flag that makes ShowGoArrow and HideGoArrow no-ops when the arrow is already in the
    /// requested state.
    /// </summary>
    private bool m_isPlayingArrow;
    private bool m_isGoMoving = false;
    /// <summary>
    /// Non-null while a guide mask opened by SetGoArea is pending; the first click on the button
    /// clears it.
    /// </summary>
    private string m_guideId;
    private HUDGoArrowLogic m_logic = new HUDGoArrowLogic();

    private Camera mGameCamera;
    private Camera mUICamera;

    /// <summary>
    /// Needs both flags, so auto-move running while the arrow is hidden still reports false.
    /// </summary>
    public bool IsGoMoving()
    {
        if (m_isPlayingArrow && m_isGoMoving)
            return true;
        return false;
    }

    /// <summary>
    /// Walks the object and every descendant, moving each onto the NGUI layer and adding a
    /// UIRenderQueue one step above rootPanel, so the effect's renderers draw just over the panel.
    /// </summary>
    private void SetRenderer(GameObject goChild)
    {
        NGUITools.SetLayer(goChild, LayerMask.NameToLayer("NGUI"));
        UIRenderQueue uIRenderQueue = goChild.AddComponent<UIRenderQueue>();
        uIRenderQueue.panel = this.rootPanel;
        uIRenderQueue.type = UIRenderQueue.Type.Relatively;
        uIRenderQueue.renderQueue = 1;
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


    void Awake()
    {
        // Order matters here: m_isPlayingArrow is forced true before HideGoArrow, because
        // HideGoArrow returns early when the flag is false; this makes sure posGo really starts
        // inactive.
        SetStopMove();
        this.SetRenderer(fx);
        EventDelegate.Add(this.btn.onClick, OnGoArrowClick);
        m_isPlayingArrow = true;
        this.HideGoArrow();
        m_logic.Init(this);
    }

    void OnEnable()
    {
        // Starts fully transparent and tweens to opaque over 0.3 s each time the HUD is enabled.
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        if (panel != null)
            panel.alpha = 0f;

        TweenAlpha.Begin(this.gameObject, 0.3f, 1f);

    }

    void Update()
    {
        m_logic.Update();
    }

    /// <summary>
    /// 设置箭头的目标
    /// </summary>
    /// <param name="areaId"></param>
    public void SetGoArea(string areaId, bool checkOnCenter = true, string guideId = null, bool showForever = false)
    {
        // The target goes to the logic object; guideId must be a GuideEnum member name for the
        // guide branch to find its table row.
        m_logic.SetGoArea(areaId, checkOnCenter, showForever);

        m_guideId = guideId;

        if (!string.IsNullOrEmpty(this.m_guideId))
        {
            object obj = Enum.Parse(typeof(GuideEnum), this.m_guideId);
            if (obj is GuideEnum)
            {
                GuideTable.GuideInfo info = GuideTable.GetInfo((GuideEnum)((int)obj), 1);
                if (info != null)
                {
                    TalkTable.TalkInfo tinfo = TalkTable.Get(info.talkId);
                    // Masks everything except the button, and while the guide shows puts a live
                    // battle player into its looping idle animation.
                    HudManager.ShowGuideMask(this.btn.gameObject, info.talkId, info.maskAlpha, true, true, false);
                    Role lplayer = MainThread.instance.roleManager.battlePlayer;
                    if (lplayer != null && lplayer.afterCreateAndAlive)
                    {
                        lplayer.baseController.AniPlayDaijiLoop(true);
                    }
                }
                else
                {
                    Debuger.LogError("GetInfo为空:" + this.m_guideId);
                }
            }
            else
            {
                Debuger.LogError("配表里没有此引导ID:" + this.m_guideId);
            }
        }

        // Movement is re-issued only if auto-move is already running, so a new area redirects the
        // player without another click; if SetRoleMoveTo fails, the state stays unchanged.
        if (m_isGoMoving)
            if (m_logic.SetRoleMoveTo())
            {
                m_isGoMoving = true;
                SetArrowActive(true);
            }
    }

    /// <summary>
    /// 设置箭头的目标
    /// </summary>
    /// <param name="refreshId"></param>
    public void SetGoRefreshRole(string refreshId)
    {
        m_logic.SetGoRefreshRole(refreshId);
    }

    /// <summary>
    /// 显示箭头
    /// </summary>
    public void ShowGoArrow()
    {
        if (m_isPlayingArrow)
            return;

        m_isPlayingArrow = true;
        posGo.SetActive(true);
        // Re-showing the arrow while not moving keeps the toggle and the effect switched off.
        if (!m_isGoMoving)
        {
            SetArrowActive(false);
        }
    }

    /// <summary>
    /// 隐藏箭头
    /// </summary>
    public void HideGoArrow()
    {
        if (!m_isPlayingArrow)
            return;

        m_isPlayingArrow = false;
        posGo.SetActive(false);
    }

    /// <summary>
    /// Arrow angle on screen = (180 - yaw of player-to-target) + camera yaw. For example, a target
    /// straight along +X gives a yaw of 90, and with camera yaw 0 that is z = 90; turning the
    /// camera to yaw 90 makes it 180.
    /// </summary>
    public void UpateArrow(Vector3 targetPos)
    {
        if(!m_isPlayingArrow)
            return;
        BaseRole bp = MainThread.instance.roleManager.battlePlayer;
        if (bp == null)
            return;
        mGameCamera = MainThread.instance.m_cameraCtrl.currentCamera;
        mUICamera = NGUITools.FindCameraForLayer(gameObject.layer);
        Vector3 posV = targetPos - bp.transform.position;
        Quaternion quaternion = Quaternion.LookRotation(posV.normalized);
        float angle = quaternion.eulerAngles.y;
        if (mGameCamera != null)
        {
            var gameCameraAngleY = mGameCamera.transform.eulerAngles.y;

            Vector3 locPos = posGo.transform.localEulerAngles;
            locPos.z = (180 - angle) + gameCameraAngleY;
            posGo.transform.localEulerAngles = locPos;

            // Rotates the child by the negative of the pivot's angle, so its net rotation stays
            // zero and it keeps pointing up.
            if (goTf.parent == posGo.transform)
            {
                // 设置小箭头，让箭头永远朝上
                locPos = goTf.transform.localEulerAngles;
                locPos.z = -((180 - angle) + gameCameraAngleY);
                goTf.localEulerAngles = locPos;
            }
            else
            {
                goTf.localEulerAngles = Vector3.zero;
            }

        }
    }

    /// <summary>
    /// Only clears the flag and the visuals; it does not stop the role, which is why OnGoArrowClick
    /// calls StopRoleMoving first.
    /// </summary>
    public void SetStopMove()
    {
        m_isGoMoving = false;

        this.SetArrowActive(false);
    }

    void SetArrowActive(bool active)
    {
        // The toggle and the effect are always switched together.
        toggle.value = active;
        fx.SetActive(active);
    }

    /// <summary>
    /// Clicking while moving stops movement and returns. Otherwise it first closes any pending
    /// guide and fires spirit_talk_end, then tries to start moving. If that fails, a toggle left on
    /// is turned back off.
    /// </summary>
    void OnGoArrowClick()
    {
        if (m_isGoMoving)
        {
            m_logic.StopRoleMoving();
            SetStopMove();
            return;
        }

        if (m_guideId != null)
        {
            m_guideId = null;
            HudManager.HideGuideMask();

            CE.EventArgs e = new CE.EventArgs();
            CE.GlobalEventSet.FireEvent(CE.eEventType.spirit_talk_end, e);
        }

        if (m_logic.SetRoleMoveTo())
        {
            m_isGoMoving = true;

            SetArrowActive(true);
        }
        else if (this.toggle.value)
        {
            SetArrowActive(false);
        }
    }
}
