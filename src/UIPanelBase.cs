/*
 * Base behaviour for NGUI panels, which drives each panel through a fixed life cycle. InitOnce
 * runs first: it stretches the bk and frame backgrounds, finds the root UIPanel, creates the
 * PanelDepth that every later depth call relies on, calls the subclass's InitImp, and then wires
 * the close and back buttons. ShowPanel is a coroutine that activates the panel, raises its depth
 * and fills it through UpdatePanel. It keeps the panel invisible until UIHelper reports loading
 * done, then ends in ShowPanelImmediate, either directly or after an open animation. ClosePanel
 * mirrors this through CloseCheck, an optional close animation and ClosePanelImmediate, which
 * deactivates the object and reports to NGUIManager. The isshowing flag is paired with one
 * LoadingMgr reference, and the two animation flags make close requests return early while any
 * animation runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class UIPanelBase : MonoBehaviour
{
    /// <summary>
    /// BackPanel reopens the previous panel through this reference's nguiManager.
    /// </summary>
    [HideInInspector]
    public MainThread mainThread;
    /// <summary>
    /// When left unset, InitDefaultBtn looks for a child button by name and assigns it here.
    /// </summary>
    public UIButton closeButton;
    public UIButton backButton;
    /// <summary>
    /// Any nonzero value makes the panel fixed-depth: InitOnce passes it to the panel depth,
    /// ShowPanel skips MoveToFront, and GetMaxDepthPanel leaves the panel out. As an sbyte it
    /// ranges from -128 to 127.
    /// </summary>
    public sbyte defaultDepth = 0;
    /// <summary>
    /// Handed to NGUIManager.PlayOpenAni by ShowPanel; a false result there means the panel
    /// finishes opening at once.
    /// </summary>
    public string openAniName;
    /// <summary>
    /// Also handed to PlayOpenAni, this time by ClosePanel. The exact value panel_ani_small_close
    /// routes the close through a 0.3 second delay that first disables the BoxCollider, and any
    /// non-empty value makes ClosePanelImmediate shrink bk and frame.
    /// </summary>
    public string closeAniName;

    /// <summary>
    /// Set while an open animation, or an immediate open, is still waiting to reach
    /// ShowPanelImmediate; ClearAniFlag resets it.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public bool isAniOpening = false;
    /// <summary>
    /// Set while a close animation or the 0.3 second small-close delay is still pending;
    /// ClearAniFlag resets it.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public bool isAniClosing = false;
    /// <summary>
    /// Defaults to NONE, the enum's zero value, in which case BackPanel only closes; SetLastPanel
    /// fills this field and lastPanelParms.
    /// </summary>
    [HideInInspector]
    protected UIPanelName.PanelNameType lastPanelName;
    [HideInInspector]
    protected object lastPanelParms;
    /// <summary>
    /// Opening disables the main camera, and closing enables it again, only when both this and
    /// shouldHideMainCam are true.
    /// </summary>
    [HideInInspector]
    public bool isLayerOne = true;
    [HideInInspector]
    public bool shouldHideMainCam = true;
    /// <summary>
    /// Lets ClosePanel call UIPanelSkipDepthControl.ActiveTheLastPanel; when false, that call is
    /// never made.
    /// </summary>
    public bool isCanActiveLast = true;
    [HideInInspector]
    protected PanelDepth panelDepth;
    /// <summary>
    /// UIPanel on this object, found in InitOnce. When it is null, ShowPanel hides and reveals
    /// every panel reached through panelDepth instead.
    /// </summary>
    protected UIPanel root_panel;

    public bool isFixedDepth
    {
        get
        {
            return defaultDepth != 0;
        }
    }

    /// <summary>
    /// Counts ShowPanel calls that got past the isshowing guard. From the second one on, a panel
    /// that is still active keeps its depth.
    /// </summary>
    int showPanelCount = 0;
    /// <summary>
    /// Limits Dispose to a single run when it is called directly and then again from OnDestroy.
    /// </summary>
    bool isDispose = false;
    /// <summary>
    /// Fills in missing buttons from all children, inactive ones included, taking the first whose
    /// lowercased name contains close or back. A button named exactly Background is skipped for
    /// back, though BackgroundBack would still match. The close button always gets ClosePanel,
    /// while the back button gets BackPanel only when closeButton or its onClick is null.
    /// </summary>
    protected void InitDefaultBtn()
    {
        if (closeButton == null || backButton == null)
        {
            UIButton[] allBtn = gameObject.GetComponentsInChildren<UIButton>(true);
            if (closeButton == null)
            {
                foreach (var btn in allBtn)
                {
                    if (btn.name.ToLower().Contains("close"))
                    {
                        closeButton = btn;
                        break;
                    }
                }
            }

            if (backButton == null)
            {
                foreach (var btn in allBtn)
                {
                    if (btn.name.ToLower() != "background" && btn.name.ToLower().Contains("back"))
                    {
                        backButton = btn;
                        break;
                    }
                }
            }
        }

        if (closeButton != null)
        {
            EventDelegate.Add(closeButton.onClick, ClosePanel);
        }

        if (backButton != null)
        {
            if (closeButton == null || closeButton.onClick == null)
            {
                EventDelegate.Add(backButton.onClick, BackPanel);
            }
        }
    }
        
    /// <summary>
    /// Anchors go's widget, which is added when missing, to targetObject's edges pushed outward by
    /// outOff on every side, with free aspect and anchors refreshed on each update. For outOff 10
    /// the widget ends up 20 units wider and 20 units taller than the target.
    /// </summary>
    public static void ResetBackgroundSize(GameObject go, GameObject targetObject, int outOff)
    {
        UIWidget w = go.GetComponent<UIWidget>();
        if (w == null)
        {
            w = go.AddComponent<UIWidget>();
        }
        w.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        w.updateAnchors = UIRect.AnchorUpdate.OnUpdate;

        w.SetAnchor(targetObject);
        w.leftAnchor.Set(0, -outOff);
        w.rightAnchor.Set(1, outOff);
        w.bottomAnchor.Set(0, -outOff);
        w.topAnchor.Set(1, outOff);
        w.UpdateAnchors();
    }
    /// <summary>
    /// Does nothing unless both bk and frame are direct children. bk is stretched exactly over go;
    /// then every other widget under bk, at any depth and inactive ones included, is anchored to bk
    /// itself with a 100 unit margin on each side. frame is only checked, not changed.
    /// </summary>
    public static void ResetBackgroundSize(GameObject go)
    {
        var bkTrans = go.transform.FindChild("bk");
        var frameTrans = go.transform.FindChild("frame");
        if (bkTrans == null || frameTrans == null)
        {
            return;
        }
        Transform bk = bkTrans;
        var widget = bk.GetComponent<UIWidget>();
        if (widget == null)
        {
            widget = bk.gameObject.AddComponent<UIWidget>();
        }
        widget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        widget.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
        widget.SetAnchor(go.transform);
        widget.leftAnchor.Set(0, 0);
        widget.rightAnchor.Set(1, 0);
        widget.bottomAnchor.Set(0, 0);
        widget.topAnchor.Set(1, 0);
        widget.UpdateAnchors();

        var allWidgets = bk.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < allWidgets.Length; i++)
        {
            // GetComponentsInChildren includes bk's own widget, which was anchored above and must
            // not be anchored to itself.
            if (allWidgets[i].transform.name == "bk")
            {
                continue;
            }
            allWidgets[i].keepAspectRatio = UIWidget.AspectRatioSource.Free;
            allWidgets[i].updateAnchors = UIRect.AnchorUpdate.OnUpdate;

            allWidgets[i].SetAnchor(bk);
            allWidgets[i].leftAnchor.Set(0, -100);
            allWidgets[i].rightAnchor.Set(1, 100);
            allWidgets[i].bottomAnchor.Set(0, -100);
            allWidgets[i].topAnchor.Set(1, 100);
            allWidgets[i].UpdateAnchors();
        }
    }

    /// <summary>
    /// Shared scratch list for MoveToFront and IsTop. Each clears it before filling it, so neither
    /// may run while the other is using it.
    /// </summary>
    static List<UIPanelBase> TempList = new List<UIPanelBase>();
    /// <summary>
    /// Lifts this panel above the non-fixed panels tied at the highest depth D, as GetMaxDepthPanel
    /// leaves them. If this panel shares D with another, it gets D plus PanelDelta. If it holds D
    /// alone, it is raised to DefaultInitStepDepth plus PanelDelta only when D is not above
    /// DefaultInitStepDepth. If it is not among them, it gets D plus PanelDelta, or
    /// DefaultInitStepDepth plus PanelDelta when no panel was found.
    /// </summary>
    public void MoveToFront()
    {
        TempList.Clear();
        GetMaxDepthPanel(TempList);

        if (TempList.Contains(this))
        {
            if (TempList.Count >= 2)
            {
                AddDepth(TempList[0].current_depth + Const.DepthController.PanelDelta);
            }
            else
            {
                if (TempList[0].current_depth <= Const.DepthController.DefaultInitStepDepth)
                {
                    //不是最底层的弹窗
                    AddDepth(Const.DepthController.DefaultInitStepDepth + Const.DepthController.PanelDelta);
                }
            }
        }
        else
        {
            if (TempList.Count == 0)
            {
                AddDepth(Const.DepthController.DefaultInitStepDepth + Const.DepthController.PanelDelta);
            }
            else
            {
                AddDepth(TempList[0].current_depth + Const.DepthController.PanelDelta);
            }
        }
    }

    protected void MoveToFrontByGlobal()
    {
        // Sets sortingOrder to 3 on every UIPanel held by panelDepth, without touching depths.
        panelDepth.EachPanel((p) => {
            p.sortingOrder = 3;
        });
    }

    public float current_depth
    {
        get
        {
            return panelDepth.current_depth;
        }
    }

    public void AddDepth(float depth)
    {
        panelDepth.AddDepth(depth);
    }

    public void DefaultDepth()
    {
        AddDepth(0);
    }

    /// <summary>
    /// InitOnce calls this after the PanelDepth exists and before default depths, button wiring and
    /// defaultDepth are applied, so buttons assigned here are used instead of searched for.
    /// </summary>
    protected abstract void InitImp(MainThread thread, object parms);
    /// <summary>
    /// Fills the panel with parms. ShowPanel calls it on each show before waiting for loading, and
    /// Update&lt;T&gt; calls it directly on a panel that is already active.
    /// </summary>
    public abstract void UpdatePanel(object parms);

    /// <summary>
    /// Must run before any show, close or depth call, since those use panelDepth, which is created
    /// here. A missing root UIPanel is only logged; ShowPanel then falls back to panelDepth for
    /// visibility.
    /// </summary>
    public void InitOnce(MainThread thread, object parms)
    {
        isshowing = false;
        ResetBackgroundSize(gameObject);
        root_panel = GetComponent<UIPanel>();
        if (root_panel == null)
        {
            Debuger.ErrorLog("panel:{0} root_panel == null", name);
        }
        panelDepth = new PanelDepth();
        InitImp(thread, parms);
        panelDepth.InitDefaultDepth(gameObject, true);
        InitDefaultBtn();
        // Applied after InitDefaultDepth, so the fixed depth is passed on top of the default
        // setup.
        if (isFixedDepth)
        {
            panelDepth.AddDepth(defaultDepth);
        }
    }

    /// <summary>
    /// Runs the OnDispose hook and reports to UIPanelDestroy once; isDispose is set only after both
    /// have returned.
    /// </summary>
    public void Dispose()
    {
        if (!isDispose)
        {
            OnDispose();
            UIPanelDestroy.OnDestroy(this);
            isDispose = true;
        }
    }

    void OnDestroy()
    {
        Dispose();
    }

    protected virtual void OnDispose()
    {

    }

    /// <summary>
    /// 关闭处理
    /// </summary>
    public void CloseCheck()
    {
        // Does nothing while an animation runs, which leaves the blur, camera and main city state
        // untouched.
        if (isAniClosing || isAniOpening)
        {
            return;
        }

        var tmpMainCityPanel = NGUIManager.instance.mainCityAgent != null ? NGUIManager.instance.mainCityAgent.lastPanel : null;

        var tmpCam = (MainThread.instance != null && MainThread.instance.m_cameraCtrl != null && MainThread.instance.m_cameraCtrl.CurCam != null) ? MainThread.instance.m_cameraCtrl.CurCam : null;
        // With both the main city panel and a current camera present, IsTop(this) asks whether the
        // main city would be on top once this panel is ignored. If so, the blur capture ends and
        // the hidden HUD is restored; otherwise a running capture is restarted.
        if (tmpMainCityPanel != null && tmpCam != null)
        {
            var blurCtrl = BlurToTexture.Get(tmpCam);
            if (tmpMainCityPanel.IsTop(this))
            {
                if (blurCtrl.IsDoing)
                {
                    blurCtrl.EndCapture();
                    HUDRoot.ClearHide();
                }
            }
            else
            {
                if (blurCtrl.IsDoing)
                {
                    blurCtrl.EndCapture();
                    blurCtrl.BeginCapture();
                }
            }
        }

        // Layer-one panels that hid the main camera enable it again here, before any animation
        // runs, and ClosePanelImmediate repeats the call.
        if (isLayerOne && shouldHideMainCam && MainThread.instance != null && MainThread.instance.m_cameraCtrl != null)
            MainThread.instance.m_cameraCtrl.DisableCamera(false);

        //对主城做特殊处理
        if (tmpMainCityPanel != null && tmpMainCityPanel.IsTop(this))
        {
            // Main city handling is skipped while UIPanelSkipDepthControl still lists panels.
            if (UIPanelSkipDepthControl.panelBaseList.Count > 0)
            {
                return;
            }
            tmpMainCityPanel.TopCheck(false);
            // A main city left at a scale other than one is rebound and plays its close animation
            // on unscaled time. The callback given to OneHandle.Do then disables the Animator and
            // restores scale one.
            if (tmpMainCityPanel.transform.localScale != Vector3.one)
            {
                var maincityAni = tmpMainCityPanel.GetComponent<Animator>();
                maincityAni.enabled = true;
                maincityAni.Rebind();
                maincityAni.updateMode = AnimatorUpdateMode.UnscaledTime;
                maincityAni.Play("panel_ani_maincity_close");
                OneHandle.Do(maincityAni.gameObject, (p) => {
                    var tmp = p as Animator;
                    if (tmp != null)
                    {
                        tmp.enabled = false;
                    }
                    maincityAni.transform.localScale = Vector3.one;
                }, maincityAni);
            }
        }
    }
    public virtual void ClosePanel()
    {
        if (isAniClosing || isAniOpening || !gameObject.activeSelf)
        {
            //正在播放动画,或者已经关闭了,就不响应,就直接return
            return;
        }
        CloseCheck();
        // When PlayOpenAni reports true for closeAniName, the close is animated unless
        // ActiveTheLastPanel succeeds. With isCanActiveLast false, that call is skipped by
        // short-circuit and the close is always animated.
        if (NGUIManager.PlayOpenAni(gameObject, closeAniName))
        {
            if (!isCanActiveLast || !UIPanelSkipDepthControl.ActiveTheLastPanel())
            {
                isAniClosing = true;
                OnCloseAni();
                // The small close waits 0.3 seconds in CheckCloseBoxcollider before handing off;
                // other animations hand off to ClosePanelImmediate through OneHandle.Do.
                if (closeAniName == "panel_ani_small_close")
                {
                    OneDelay.Do(gameObject, CheckCloseBoxcollider, null, 0.3f);
                }
                else
                {
                    OneHandle.Do(gameObject, ClosePanelImmediate);
                }
            }
            else
            {
                
                ClosePanelImmediate();
            }
        }
        else
        {
            // Without a close animation, the previous panel is activated when allowed and this one
            // closes at once.
            if (isCanActiveLast)
            {
                UIPanelSkipDepthControl.ActiveTheLastPanel();
            }
            ClosePanelImmediate();
        }
    }

    /// <summary>
    /// 刚开始的时候要保证碰撞体是激活的
    /// </summary>
    public void CheckOpenBoxcollider()
    {
        // ShowPanel calls this after loading finishes, undoing the disable done by
        // CheckCloseBoxcollider on an earlier small close.
        var tmp = GetComponent<BoxCollider>();
        if (tmp != null)
        {
            tmp.enabled = true;
        }
    }

    /// <summary>
    /// Callback for the 0.3 second OneDelay of the small close; parms is unused. The collider is
    /// turned off first so the panel stops taking input before ClosePanelImmediate runs.
    /// </summary>
    public void CheckCloseBoxcollider(object parms)
    {
        var tmp = GetComponent<BoxCollider>();
        if (tmp != null)
        {
            tmp.enabled = false;
        }
        OneHandle.Do(gameObject, ClosePanelImmediate);
    }

    /// <summary>
    /// True from the start of ShowPanel until ShowPanelImmediate finishes, and while either
    /// animation flag is set.
    /// </summary>
    public bool IsHandleing()
    {
        return isshowing || isAniClosing || isAniOpening;
    }

    /// <summary>
    /// Completes a close from any state. If a show was still pending, its LoadingMgr reference is
    /// released here, which keeps AddRef and SubRef balanced.
    /// </summary>
    public void ClosePanelImmediate(object parms = null)
    {
        if (isshowing)
        {
            Singleton<LoadingMgr>.Instance.SubRef();
            isshowing = false;
        }
        ClearAniFlag();
        if (isLayerOne && shouldHideMainCam && MainThread.instance != null && MainThread.instance.m_cameraCtrl != null)
            MainThread.instance.m_cameraCtrl.DisableCamera(false);

        if (gameObject != null)
        {
            // With a close animation name set, bk is left nearly transparent and frame at 0.01
            // scale while the panel is inactive.
            if (!string.IsNullOrEmpty(closeAniName))
            {
                if (this != null)
                {
                    var transform = this.transform;
                    var bkTrans = transform.Find("bk");
                    var frameTrans = transform.Find("frame");

                    if (bkTrans != null)
                    {
                        Transform bk = bkTrans;
                        var bk_w = bk.GetComponent<UIWidget>();
                        if (bk_w != null)
                        {
                            bk_w.color = new Color(1, 1, 1, 0.01f);
                        }
                    }

                    if (frameTrans != null)
                    {
                        Transform frame = frameTrans;
                        frame.localScale = 0.01f * Vector3.one;
                    }
                }
            }
            // The Animator is disabled before deactivation so that it stays disabled when the
            // object is activated again.
            var ani = gameObject.GetComponent<Animator>();
            if (ani != null)
            {
                ani.enabled = false;
            }
            gameObject.SetActive(false);
        }
        
        // Back in the main city, with no guide mask and at most one active panel left, the main
        // city shows its mission hand tips and guidance is checked.
        if (
            LevelLogicManage.instance.IsMainCity()
            && NGUIManager.instance.mainCityAgent.lastPanel != null
            && !HudManager.HasGuideMask()
            &&NGUIManager.instance.GetActivePanelCnt() <= 1
            )
        {
            MainThread.instance.nguiManager.mainCityAgent.lastPanel.ShowMissionHandTips();
            UIGuideMgr.CheckGuideStart();
        }
        // The subclass hook runs before NGUIManager is told of the close.
        OnClosePanel();
        NGUIManager.instance.OnClose(this);
    }

    public virtual void OnClosePanel()
    {

    }

    public virtual void OnOpenAni()
    {

    }

    public virtual void OnOpenAniEnd()
    {

    }

    public virtual void OnCloseAni()
    {

    }

    void ClearAniFlag()
    {
        isAniOpening = false;
        isAniClosing = false;
    }
    /// <summary>
    /// Set at the start of ShowPanel together with one LoadingMgr AddRef. It is cleared by
    /// ShowPanelImmediate or ClosePanelImmediate, each of which releases that reference first.
    /// </summary>
    public bool isshowing { get; protected set; }
    public virtual IEnumerator ShowPanel(object parms, bool immediate, Action action)
    {
        if (isshowing)
        {
            //面板正在展示，不允许二次呼出
            yield break;
        }
        showPanelCount++;
        Singleton<LoadingMgr>.Instance.AddRef();
        isshowing = true;
        // Non-fixed panels move to the front, except on a repeat show of a panel that is still
        // active. First show: moved. Shown again while open: depth kept. Shown again after
        // closing: moved, since the object was inactive.
        bool isMoveToFront = !isFixedDepth;
        if (isMoveToFront && showPanelCount >= 2 && gameObject.activeSelf)
        {
            isMoveToFront = false;
        }
        gameObject.SetActive(true);
        if (isMoveToFront)
        {
            MoveToFront();
        }
        // UpdatePanel runs while the panel is still hidden, so content set here appears only after
        // loading ends.
        UpdatePanel(parms);
        if (root_panel != null)
        {
            root_panel.visible = false;
        }
        else
        {
            panelDepth.EachPanel((p) => {
                p.visible = false;
            });
        }
        // Waits one frame at a time until UIHelper.isLoadEnd is true.
        while (!UIHelper.isLoadEnd)
            yield return 0;

        if (root_panel != null)
        {
            root_panel.visible = true;
        }
        else
        {
            panelDepth.EachPanel((p) => {
                p.visible = true;
            });
        }


        // action runs once the panel is visible, before the collider is re-enabled and before any
        // animation starts.
        if (action != null)
        {
            action();
        }

        CheckOpenBoxcollider();

        // An immediate show skips the OnOpenAni hook but still defers ShowPanelImmediate through
        // OneHandle.Do, with isAniOpening set so that close requests wait.
        if (immediate)
        {
            isAniOpening = true;
            NGUIManager.CheckPlayImmediate(gameObject, true);    //去除掉不播动画的特效动画
            UIPanelSkipDepthControl.CheckDealPanel(); //检查将要处理的界面是否是有重载关系
            OneHandle.Do(gameObject, (p) =>
            {
                ShowPanelImmediate();
            });
        }
        else
        {
            if (NGUIManager.PlayOpenAni(gameObject, openAniName))
            {
                isAniOpening = true;
                OnOpenAni();
                OneHandle.Do(gameObject, (p) =>
                {
                    ShowPanelImmediate();
                });
            }
            else
            {
                // No open animation was played, so the show completes in this frame.
                ShowPanelImmediate();
            }
        }
    }

    /// <summary>
    /// Releases the loading reference when a show is pending and clears the animation flags. It
    /// then disables the Animator, runs OnOpenAniEnd and hides the main camera for layer-one
    /// panels. Only on the first completion does it report to UIPanelDestroy.OnInit.
    /// </summary>
    protected void ShowPanelImmediate()
    {
        if (isshowing)
        {
            Singleton<LoadingMgr>.Instance.SubRef();
        }
        ClearAniFlag();

        var tmp = GetComponent<Animator>();
        if (tmp != null)
        {
            tmp.enabled = false;
        }

        OnOpenAniEnd();
        CheckDisableCamera(null);
        isshowing = false;
        if (!isInitEnd)
        {
            isInitEnd = true;
            UIPanelDestroy.OnInit(this);
        }
    }

    //为什么要打开的时候关闭？因为在此框体内部发生一些播放动画等，要确认做完了才关闭之前的场景内容
    //老是导致闪现的问题
    public void CheckDisableCamera(object parms)
    {
        // The activeInHierarchy check keeps a panel that was closed before its show finished from
        // hiding the main camera.
        if (MainThread.instance != null && this.gameObject.activeInHierarchy && isLayerOne && shouldHideMainCam)
            MainThread.instance.m_cameraCtrl.DisableCamera(true);
    }

    /// <summary>
    /// Set by the first ShowPanelImmediate so that UIPanelDestroy.OnInit runs once per panel.
    /// </summary>
    private bool isInitEnd = false;

    /// <summary>
    /// Closes first, then asks nguiManager to show lastPanelName with lastPanelParms; with no
    /// previous panel recorded, it only closes.
    /// </summary>
    public virtual void BackPanel()
    {
        if (lastPanelName != UIPanelName.PanelNameType.NONE)
        {
            ClosePanel();
            mainThread.nguiManager.ShowPanel(lastPanelName, lastPanelParms, UIPanelName.PanelNameType.NONE);
        }
        else
        {
            ClosePanel();
        }
    }

    public void SetLastPanel(UIPanelName.PanelNameType panelName, object parms)
    {
        lastPanelName = panelName;
        lastPanelParms = parms;
    }

    /// <summary>
    /// 是否运行状态置顶显示
    /// </summary>
    /// <returns></returns>
    public bool IsTop(UIPanelBase except = null)
    {
        // An active confirm dialog in the hint panel makes every panel report that it is not on
        // top.
        UIPanelHint hintPanel = NGUIManager.instance.hintPanel;
        if (hintPanel.comfirmManager.gameObject.activeInHierarchy)
        {
            return false;
        }

        //找最大值，看看是否是和自己相同
        bool foundMe = false;
        // Only other panels compete, and only those that are not closing, are not the except panel
        // and sit below depth 100; this panel's depth must be strictly greater. Example: this
        // panel at 5 with others at 3 and 150 gives a max of 3, so the result is true; a tie at 5
        // gives false.
        float maxPanelDepth = -100;
        float thisDepth = 0;
        TempList.Clear();
        GetShowAll(TempList);
        foreach (var p in TempList)
        {
            if (p == this)
            {
                foundMe = true;
                thisDepth = p.current_depth;
            }
            else if (p != except)
            {
                if (!p.isAniClosing)
                {
                    if (p.current_depth < 100)
                    {
                        if (p.current_depth > maxPanelDepth)
                        {
                            maxPanelDepth = p.current_depth;
                        }
                    }
                }
            }
        }
        TempList.Clear();
        // A panel missing from the list is never on top.
        if (!foundMe)
        {
            return false;
        }

        return thisDepth > maxPanelDepth;
    }

    /// <summary>
    /// Panels are keyed by the class name of T, so each subclass name must match its NGUIManager
    /// entry.
    /// </summary>
    public static void Show<T>() where T : UIPanelBase
    {
        NGUIManager.instance.ShowPanel(typeof(T).Name, null);
    }

    public static void Close<T>() where T : UIPanelBase
    {
        var t = Get<T>();
        if (t != null)
        {
            t.ClosePanel();
        }
    }

    /// <summary>
    /// Opens the panel when it is missing or inactive; otherwise it only refreshes it through
    /// UpdatePanel, without touching depth or animation.
    /// </summary>
    public static void Update<T>(object args = null, bool immediate = false) where T : UIPanelBase
    {
        var t = Get<T>();
        if (t == null || !t.gameObject.activeSelf)
        {
            NGUIManager.instance.ShowPanel(typeof(T).Name, args, immediate);
        }
        else
        {
            t.UpdatePanel(args);
        }
    }

    public static void Show<T>(object args, bool immediate = false) where T : UIPanelBase
    {
        NGUIManager.instance.ShowPanel(typeof(T).Name, args, immediate);
    }

    /// <summary>
    /// Returns null when no panel has that name or when the panel is not a T.
    /// </summary>
    public static T Get<T>() where T : UIPanelBase
    {
        return (NGUIManager.instance.GetPanel(typeof(T).Name) as T);
    }

    /// <summary>
    /// Collects the UIPanelBase components under NGUIManager's object into panels.
    /// </summary>
    public static void GetShowAll(List<UIPanelBase> panels)
    {
        NGUIManager.instance.gameObject.GetComponentsInChildren<UIPanelBase>(panels);
    }

    /// <summary>
    /// Keeps only the non-fixed panels tied at the highest depth. The comparer takes its arguments
    /// as y, x, so the sort is descending; depths 8, 8 and 5 leave the two panels at 8. Ties use
    /// exact float equality, and an empty or single-entry result is left as it is.
    /// </summary>
    public static void GetMaxDepthPanel(List<UIPanelBase> panels)
    {
        GetShowAll(panels);
        panels.RemoveAll((p) =>  {
            return p.isFixedDepth;
        });
        panels.Sort((UIPanelBase y, UIPanelBase x) => {
            return x.current_depth.CompareTo(y.current_depth);
        });
        if (panels.Count <= 1)
        {
            //只有一个
            return;
        }
        float maxDepth = panels[0].current_depth;

        for (int i = 1; i < panels.Count; i++)
        {
            if (maxDepth != panels[i].current_depth)
            {
                panels.RemoveRange(i, panels.Count - i);
                break;
            }
        }
    }
}
