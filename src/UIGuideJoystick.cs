/*
 * Plays the four-step control tutorial in battle. Play checks the index and the battle state,
 * pauses the game, and either loads the prefab asynchronously or reuses the existing instance.
 * Steps 1 and 2 show the touch and joystick demos and finish on their own after 2 s, forcing the
 * matching input type. Step 3 waits for the player to choose a mode, and the choice removes the
 * guide. Step 4 shows a movement hint that stays until the first drag. Close undoes the pause and
 * the screen mask; Del and CheckDel also clear the shared static references.
 */
using UnityEngine;
using System.Collections;
using PackTool;

public class UIGuideJoystick : MonoBehaviour 
{
    public static class PlayType { public const int Touch = 1, Joystick = 2, Selection = 3, JoyStick2Scene = 4; } // the steps of PlayJoystickStep
    /// <summary>
    /// Set together with s_joystickGuideObject once the load finishes, and cleared together with
    /// it.
    /// </summary>
    static UIGuideJoystick s_guideJoystick = null;
    public static void Play(int index)
    {
        // Invalid indexes are rejected before the game is paused, so they leave nothing to resume.
        if (index < 1 || index > 4)
        {
            return;
        }

        //只在战斗中才出现新手引导
        if (!LevelLogicManage.instance.IsBattleState())
        {
            return;
        }

        MainTime.instance.SetGamePauseButAni();//引导暂停

        // On the first call the index travels as the load callback's parameter; later calls replay
        // a step on the loaded instance.
        if (s_joystickGuideObject == null)
        {
            var p = index;
            PrefabLoad.Load("UIGuideJoystick", LoadUIGuideJoystickEnd, p, true, false);
        }
        else
        {
            s_guideJoystick.PlayJoystickStep(index);
        }
    }

    public static void CheckDel()
    {
        if (s_joystickGuideObject != null)
        {
            AssetsUnLoadLite.Destroy(s_joystickGuideObject);
            s_joystickGuideObject = null;

            s_guideJoystick = null;
        }
    }

    static GameObject s_joystickGuideObject = null;

    static void LoadUIGuideJoystickEnd(GameObject go, object para)
    {
        // A failed load must undo the pause set in Play, since no step will run to call Close.
        if (go == null)
        {
            MainTime.instance.ResumeGamePause();

            return;
        }
        s_joystickGuideObject = go;

        HudManager.AddHudRoot(go, HUDRoot.guide);

        s_guideJoystick = go.GetComponent<UIGuideJoystick>();
        s_guideJoystick.PlayJoystickStep((int) para);
    }

    #region 1.模式选择
    public GameObject m_touchModeObject;
    public GameObject m_joystickModeObject;
    public GameObject m_modeSelectionObject;
    public GameObject m_joystickGuideObject;


    public UIButton m_touchModeBtn;
    public UIButton m_joystickModeBtn;
    #endregion


    void Start()
    {
        EventDelegate.Add(m_touchModeBtn.onClick, OnTouchMode);
        EventDelegate.Add(m_joystickModeBtn.onClick, OnJoystickMode);
    }

    void Update()
    {
    }

    public void PlayJoystickStep(int index)
    {
        // Each step starts with the collider disabled; only step 4 turns it back on.
        if (this.collider != null)
        {
            this.collider.enabled = false;
        }

        // Cancels a pending auto-finish from an earlier step. It must be stopped by name because
        // it was started by name.
        StopCoroutine("AutoFinishStep");
        switch (index)
        {
            case 1: //展示触屏
                m_touchModeObject.SetActive(false);
                m_joystickModeObject.SetActive(false);
                m_modeSelectionObject.SetActive(false);
                m_joystickGuideObject.SetActive(false);

                m_touchModeObject.SetActive(true);
                HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);

                // After 2 s, AutoFinishStep switches to touch input and closes the guide.
                StartCoroutine("AutoFinishStep", index);
                break;
            case 2: //展示摇杆
                m_touchModeObject.SetActive(false);
                m_joystickModeObject.SetActive(true);
                HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);

                StartCoroutine("AutoFinishStep", index);
                break;

            // No auto-finish here: the game stays paused until a mode button runs Del, which calls
            // Close.
            case 3: // 切换模式
                m_joystickModeObject.SetActive(false);
                m_modeSelectionObject.SetActive(true);
                HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);

                SetModeBtnsHigher();

                break;
            case 4: // 摇杆移动
                m_joystickGuideObject.SetActive(true);
                HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);

                if (this.collider != null)
                {
                    this.collider.enabled = true;
                }
                // Step 4 closes the pause after 1 s but keeps the hint visible until the first
                // drag.
                StartCoroutine("SetOnTap");
                break;
            default:
                // An unknown index undoes the pause that Play already applied.
                Debuger.LogError("摇杆引导没有定义该类型：" + index);
                MainTime.instance.ResumeGamePause();
                break;
        }

    }

    /// <summary>
    /// Loads the small tips prefab, parents it under this guide, fills it from talk entry 9108003
    /// and leaves it hidden. If that entry is missing, the instance is destroyed.
    /// </summary>
    void LoadSprite()
    {
        PrefabLoad.Load("UIGuideSmallTips", (obj, p)=>{
            if (obj != null)
            {
                m_spriteTipsObject = Object.Instantiate(obj) as GameObject;
                m_spriteTipsObject.transform.parent = this.transform;
                m_spriteTipsObject.transform.localScale = Vector3.one;

                TalkTable.TalkInfo tableData = TalkTable.Get("9108003");
                if (tableData == null)
                {
                    AssetsUnLoadLite.Destroy(m_spriteTipsObject);
                    m_spriteTipsObject = null;
                    Debuger.LogError("没有找到小精灵提示说话内容！9108003");
                    return;
                }
                UIGuideSmallTips tipsScript = m_spriteTipsObject.GetComponent<UIGuideSmallTips>();
                tipsScript.ShowTips(tableData.content);
                tipsScript.SetPosition(null, tableData.posIndex, tableData.offPos);

                m_spriteTipsObject.SetActive(false);
            }
        }, null, false, false);
    }
    GameObject m_spriteTipsObject;



    //设置选择的按钮为高级差显示
    void SetModeBtnsHigher()
    {
        // Each button gets its own panel at depth 10100, and its widgets are detached from their
        // old panel so NGUI moves them onto the new one, drawn above the screen mask.
        m_touchModeHigherPanel = m_touchModeBtn.gameObject.AddComponent<UIPanel>();
        m_touchModeHigherPanel.depth = 10100;
        var arr = m_touchModeBtn.gameObject.GetComponentsInChildren<UIWidget>();
        foreach(var v in arr)
        {
            v.RemoveFromPanel();
        }

        

        m_joystickModeHigherPanel = m_joystickModeBtn.gameObject.AddComponent<UIPanel>();
        m_joystickModeHigherPanel.depth = 10100;
        arr = m_joystickModeBtn.gameObject.GetComponentsInChildren<UIWidget>();
        foreach (var v in arr)
        {
            v.RemoveFromPanel();
        }


        // The test robot picks a mode automatically.
        if (AutoPlayManage.instance.m_isTestRobot)
        {
            StartCoroutine(AutoSelectMode());
        }
    }

    IEnumerator AutoSelectMode()
    {
        yield return new WaitForSeconds(1f);
        // Each mode is chosen with even odds, by running the button's own click handlers.
        if (Random.value > 0.5f)
        {
            EventDelegate.Execute(m_touchModeBtn.onClick);
        }
        else
        {
            EventDelegate.Execute(m_joystickModeBtn.onClick);
        }
    }

    IEnumerator SetOnTap()
    {
        yield return new WaitForSeconds(1f);
        // Close resumes the game first; the hint object is hidden later by OnUIClick or
        // AutoClickOnTap.
        Close();

        UICamera.onDragStart += OnUIClick;



        if (AutoPlayManage.instance.m_isTestRobot)
        {
            StartCoroutine(AutoClickOnTap());
        }
    }

    /// <summary>
    /// For the test robot, removes the drag hook and the hint after another second without real
    /// input.
    /// </summary>
    IEnumerator AutoClickOnTap()
    {
        yield return new WaitForSeconds(1f);
        UICamera.onDragStart -= OnUIClick;
        m_joystickGuideObject.SetActive(false);
    }

    void OnUIClick(GameObject go)
    {
        // The handler unsubscribes itself so that only the first drag on an object hides the hint.
        if (go != null)
        {
            UICamera.onDragStart -= OnUIClick;
            m_joystickGuideObject.SetActive(false);
        }
    }

    IEnumerator AutoFinishStep(int index)
    {
        yield return new WaitForSeconds(2f);

        // ChangeInputType toggles the mode, so it is called only when the current mode differs
        // from the step's mode: step 1 needs touch, step 2 needs joystick.
        if (index == 1 && !RoleInput.IsTouchInput)
        {
            RoleInput.ChangeInputType();
            NGUIManager.instance.battleAgent.GLPanel.ClosePlayerSkills(false);
        }
        else if (index == 2 && RoleInput.IsTouchInput)
        {
            RoleInput.ChangeInputType();
            NGUIManager.instance.battleAgent.GLPanel.ClosePlayerSkills(false);
        }

        Close();
    }

    public void OnTap(TapGesture gesture)
    {
        m_joystickGuideObject.SetActive(false);
        Close();
    }

    public void Close()
    {
        if (this.collider != null)
        {
            this.collider.enabled = false;
        }

        MainTime.instance.ResumeGamePause();
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);

        // Clears the swipe recognizer's message target so swipes stop reaching the guide.
        HUDRoot.swipeRecognizer.EventMessageTarget = null;
    }

    /// <summary>
    /// Clearing the static references makes the next Play load a new prefab.
    /// </summary>
    public void Del()
    {
        Close();
        AssetsUnLoadLite.Destroy(this.gameObject);
        s_joystickGuideObject = null;

        s_guideJoystick = null;
    }

    public void OnTouchMode()
    {
        // The check is needed because ChangeInputType toggles; OnJoystickMode uses the same
        // pattern the other way.
        if (!RoleInput.IsTouchInput)
        {
            RoleInput.ChangeInputType();
            NGUIManager.instance.battleAgent.GLPanel.ClosePlayerSkills(false);
        }

        Del();

    }

    public void OnJoystickMode()
    {
        if (RoleInput.IsTouchInput)
        {
            RoleInput.ChangeInputType();
            NGUIManager.instance.battleAgent.GLPanel.ClosePlayerSkills(false);
        }

        Del();
    }

    UIPanel m_touchModeHigherPanel;
    UIPanel m_joystickModeHigherPanel;
}
