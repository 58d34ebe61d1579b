/*
 * Runs one guide step outside battle. StartGuideStep stores the step data and its two callbacks,
 * then loads the mask prefab asynchronously; LoadGuideStepUIEnd attaches the mask and runs
 * ShowGuideMaskUI on it. That coroutine finds the target object by path, sets up the forced
 * (m_strongOpt 0) or optional branch, shows the hand, arrow, sound and tips, and after the step's
 * delay arms the tap or button that ends the step. UpdateGuideStep is handed to the mask and
 * drives timeouts and the walk-to-battle check. Success goes through FinishGuideStep to the end
 * callback and aborts go through FinishGuide to the error callback; both clear
 * m_isGuideStepPlaying.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIGuideStep
{
    //是否有引导正在播放
    public bool m_isGuideStepPlaying = false;

    //当前引导步骤数查询接口
    private UIGuideStepPrototype m_guideStep;

    //当前引导使用的UI对象
    private UIGuideMask m_guideStepUI;
    //引导结束的事件
    private Action GuideStepEnd;
    /// <summary>
    /// Called by FinishGuide when the step is aborted, and directly when the mask prefab fails to
    /// load.
    /// </summary>
    private Action GuideStepError;

    //计时结束
    private bool m_updateTimeActive = false;
    //引导开始时间
    private float m_guideStartTime;
    //持续时间
    private float m_durationTime;

    /// <summary>
    /// Target button of the step. When it is set and a forced step's timer runs out,
    /// UpdateGuideStep executes its onClick instead of finishing directly.
    /// </summary>
    private UIButton m_stepBtn;

    /// <summary>
    /// Set by StartGotoBattle; while true, UpdateGuideStep checks for the map panel on each call.
    /// </summary>
    private bool m_isGotoBattle = false;

    /// <summary>
    /// Model loaded for forced type 2; it outlives the step and is destroyed when the next step
    /// starts.
    /// </summary>
    private GameObject m_tempGuideObject;

    //启动新手引导步骤
    public void StartGuideStep(UIGuideStepPrototype guideStepInfo,
            Action stepEnd, Action stepError)
    {
        m_guideStep = guideStepInfo;
        GuideStepEnd = stepEnd;
        GuideStepError = stepError;
        m_isGuideStepPlaying = true;

        // Per-step state is reset so a timer, button or walk check left over from the previous
        // step cannot end this one.
        m_updateTimeActive = false;
        m_isGotoBattle = false;
        m_stepBtn = null;

        //如果有参考对象，需要先销毁，重新创建。
        if (m_tempGuideObject != null)
        {
            AssetsUnLoadLite.Destroy(m_tempGuideObject);
        }

        //加载新手指导框
        ObjectPool.LoadPrefab(UIGuideMask.PREFAB_NAME, LoadGuideStepUIEnd, new object[] { m_guideStep }, false);
    }

    private void LoadGuideStepUIEnd(GameObject go, object para)
    {
        // A step interrupted during loading destroys the new mask instead of showing it.
        if (m_isGuideStepPlaying == false)
        {
            if (go != null)
            {
                AssetsUnLoadLite.Destroy(go);
            }
            return;
        }

        if (go == null)
        {
            Debuger.LogError("没有找到UI：" + UIGuideMask.PREFAB_NAME + "中断当前引导，引导id：" + m_guideStep.m_id);
            GuideStepError();
            return;
        }

        if (m_guideStepUI != null)
        {
            m_guideStepUI.CloseGuideMask();
        }

        HudManager.AddHudRoot(go, HUDRoot.guide);
        object[] paraArr = para as object[];

        m_guideStepUI = go.GetComponent<UIGuideMask>();
        m_guideStepUI.ShowGuideMask(UpdateGuideStep);

        // UIGuideStep is not a MonoBehaviour, so the coroutine runs on the mask. Stopping first
        // ends any earlier ShowGuideMaskUI there, and InterruptGuideStep later stops it the same
        // way.
        m_guideStepUI.StopAllCoroutines();
        m_guideStepUI.StartCoroutine(ShowGuideMaskUI());
    }

    public IEnumerator ShowGuideMaskUI()
    {
        yield return new WaitForSeconds(0.05f);
        GameObject findObject = null;
        // Stays 0 when the step has no path, so the 0.5 s wait and the step delay below are then
        // measured from startup rather than from the search.
        float findBeginTime = 0f;

        string objPath = m_guideStep.m_optObjPath;
        if (!string.IsNullOrEmpty(objPath))
        {
            findBeginTime = Time.realtimeSinceStartup;
            // Polls GameObject.Find once per frame until it returns an active object or 5 s of
            // real time pass. The timeout only breaks out of the loop; the check after the loop
            // aborts the step.
            while (findObject == null || !findObject.activeSelf)
            {
                if (Time.realtimeSinceStartup > findBeginTime + 5f)
                {
                    Debuger.LogError("查找引导对象超时，路径：" + objPath + ", 引导步骤id:" + m_guideStep.m_id);
                    break;
                }

                yield return 0;
                findObject = GameObject.Find(objPath);
            }

            if (findObject == null || findObject.activeSelf == false)
            {
                FinishGuide();

                Debuger.LogError("没有找到引导对象或对象不激活，路径：" + objPath + ", 引导步骤id:" + m_guideStep.m_id);

                yield break;
            }
        }
        
        if(findObject != null)
        {
            UIGuideUtil_HotImp.CheckAndCloseMainCityOtherPanel(objPath);

            // Highlights the target without changing its panel; forced type 1 calls this again
            // with changePanel true and aborts if that returns false.
            m_guideStepUI.SetGuideObject(findObject, false);

            if(UIGuideUtil_HotImp.IsOnScrollViewPath(objPath))
            {
                UIScrollView scroView = UIGuideUtil_HotImp.GetScrollView(findObject.transform);
                if(scroView != null)
                    UIHelper.ScrollVisible(scroView, findObject.GetComponent<UIWidget>(), false);
            }
        }
            
        float nowTime = Time.realtimeSinceStartup;
        // Guarantees at least 0.5 s from the start of the search. If the search began at 12.0 s
        // and found the object at 12.2 s, this waits until 12.5 s; a search longer than 0.5 s adds
        // no wait.
        while (nowTime < findBeginTime + 0.5f)
        {
            yield return 0;
            nowTime = Time.realtimeSinceStartup;
        }

        //强引导
        if (m_guideStep.m_strongOpt == 0)
        {
            m_guideStepUI.SetMaskAlpha(m_guideStep.m_maskAlpha);
            // Forced steps also arm the timer, so UpdateGuideStep ends them after m_unStrongTime
            // seconds even without input.
            m_updateTimeActive = true;
            m_guideStartTime = Time.realtimeSinceStartup;
            m_durationTime = m_guideStep.m_unStrongTime;

            if (m_guideStep.m_strongOptType == 0) //点击全屏任意位置
            {
            }
            else if (m_guideStep.m_strongOptType == 1) //点击引导对象
            {
                if (findObject != null)
                {
                    if (!m_guideStepUI.SetGuideObject(findObject, true))
                    {
                        FinishGuide();
                        yield break;
                    }
                }
            }
            else if (m_guideStep.m_strongOptType == 2) //点击移动到战场
            {
                UIGuideUtil_HotImp.CloseMainCityOtherPanel();

                // With touch input the player must press the mask's own button to start walking.
                // Otherwise walking starts at once and the coroutine ends, leaving UpdateGuideStep
                // to finish the step when the map panel is open.
                if (RoleInput.IsTouchInput)
                {
                    ObjectPool.LoadPrefab("mod_jiantou_rootB", (go, para) => {
                        if (go != null)
                        {
                            m_tempGuideObject = go;
                            go.transform.localPosition = new Vector3(57f, 4f, 101f);
                        }
                    }, null, true);

                    m_guideStepUI.SetSelfButton(StartGotoBattle);
                    m_guideStepUI.SetGuideObject(m_guideStepUI.m_selfBtnObj, false);
                }
                else
                {
                    StartGotoBattle();
                    yield break;
                }
            }
            else if (m_guideStep.m_strongOptType == 3) //召唤师引导
            {
                // SummonnerGuild receives FinishGuideStep as its completion. Its start waits up to
                // 10 s of real time for hallAgentNew.uiData and aborts the step if that is still
                // null.
                SummonnerGuild.SetIsGuide(FinishGuideStep);

                float time = Time.realtimeSinceStartup;
                while (NGUIManager.instance.hallAgentNew.uiData == null)
                {
                    if (Time.realtimeSinceStartup - time > 10)
                        break;

                    yield return 0;
                }
                if (NGUIManager.instance.hallAgentNew.uiData != null)
                {
                    SummonnerGuild.BeginGuild(NGUIManager.instance.hallAgentNew.uiData);
                }
                else
                {
                    Debuger.LogError("召唤师引导出错，NGUIManager.instance.hallAgentNew.uiData==null, 引导步骤id:" + m_guideStep.m_id);
                    FinishGuide();
                    yield break;
                }
            }
            else if (m_guideStep.m_strongOptType == 4) //普通主城面板引导
            {
                UIPanelMainCity mainCityItem = NGUIManager.instance.mainCityAgent.lastPanel;
                mainCityItem.StartOpenPlus(FinishGuideStep);
            }
            else
            {
                Debuger.LogError("引导步骤没有定义该强制类型：" + m_guideStep.m_strongOpt);
                FinishGuide();
                yield break;
            }
        }
        else//弱引导，可以须知
        {
            m_guideStepUI.CloseGlobalTap();
            HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);

            // Optional steps end either by timer (m_unStrongType 0) or by a click on the target's
            // UIButton (type 1); any other type aborts the step.
            if (m_guideStep.m_unStrongType == 0)
            {
                m_updateTimeActive = true;
                m_guideStartTime = Time.realtimeSinceStartup;
                m_durationTime = m_guideStep.m_unStrongTime;
            }
            else if (m_guideStep.m_unStrongType == 1)
            {
                if (findObject != null)
                {
                    m_stepBtn = findObject.GetComponent<UIButton>();
                    if (m_stepBtn == null)
                    {
                        Debuger.LogError("引导对象的没有按钮点击事件，路径：" + m_guideStep.m_optObjPath + ", 引导步骤id:" +
                            m_guideStep.m_id);
                        FinishGuide();
                        yield break;
                    }

                    m_guideStepUI.SetGuideButton(m_stepBtn, FinishGuideStep);
                }
                else
                {
                    Debuger.LogError("没有引导对象，引导对象找不到，路径：" + m_guideStep.m_optObjPath + ", 引导步骤id:" +
                       m_guideStep.m_id);
                }
            }
            else
            {
                Debuger.LogError("未定义的结束类型");
                FinishGuide();
                yield break;
            }
        }

        //引导对象指示
        switch (m_guideStep.m_optObjType)
        {
            case 1://显示手的位置
                if (findObject == null)
                {
                    Debuger.LogError("设置手指位置的引导路径，引导id:" + m_guideStep.m_id + ", 步骤：" + m_guideStep.m_step);
                }
                else
                {
                    m_guideStepUI.SetHand(findObject.transform);
                }
                break;

            case 2://方向箭头
                if (findObject == null)
                {
                    Debuger.LogError("设置手指位置的引导路径，引导id:" + m_guideStep.m_id + ", 步骤：" + m_guideStep.m_step);
                }
                else
                {
                    m_guideStepUI.SetArrow(findObject.transform, m_guideStep.m_optObjParam);
                }
                break;

            case 3://手势位置
                // Expects "x|y": "120|-40" puts the hand at (120, -40, 0). A part that does not
                // parse becomes 0, and a wrong part count logs an error and leaves the hand at the
                // origin.
                string[] posList = m_guideStep.m_optObjParam.Split('|');
                Vector3 handPos = Vector3.zero;

                if (posList.Length == 2)
                {
                    float posX = 0;
                    float.TryParse(posList[0], out posX);
                    float posY = 0;
                    float.TryParse(posList[1], out posY);

                    handPos = new Vector3(posX, posY, 0);
                }
                else
                {
                    Debuger.LogError("手指位置参数不正确，参数：" + m_guideStep.m_optObjParam + "，引导id:" + m_guideStep.m_id + ", 步骤：" + m_guideStep.m_step);
                }
                m_guideStepUI.SetHand(handPos);
                break;
        }

        if (string.IsNullOrEmpty(m_guideStep.m_sndId) == false)
        {
            SndManage.PlayTalkSnd(m_guideStep.m_sndId);
        }
        
        if (string.IsNullOrEmpty(m_guideStep.m_talkID) == false)
        {
            m_guideStepUI.SetTips(m_guideStep.m_talkID);
        }

        yield return 0;

        //设置延迟时间
        nowTime = Time.realtimeSinceStartup;
        // The delay counts from the start of the search: with the search begun at 20 s and a delay
        // of 2 s, the ending tap or button is armed at 22 s.
        while(nowTime < findBeginTime + m_guideStep.m_strongOptDelayTime)
        {
            yield return 0;
            nowTime = Time.realtimeSinceStartup;
        }

        if (m_guideStep.m_strongOpt == 0)
        {
            if (m_guideStep.m_strongOptType == 0) //点击全屏任意位置
            {
                m_guideStepUI.SetGlobalTap(FinishGuideStep);
            }
            else if (m_guideStep.m_strongOptType == 1) //点击引导对象
            {
                // The target must carry a UIButton here; its click ends the step successfully.
                m_stepBtn = findObject != null ? findObject.GetComponent<UIButton>() : null;
                if (m_stepBtn == null)
                {
                    Debuger.LogError("引导对象的没有按钮点击事件，路径：" + m_guideStep.m_optObjPath + ", 引导步骤id:" +
                        m_guideStep.m_id);
                    FinishGuide();
                    yield break;
                }

                m_guideStepUI.SetGuideButton(m_stepBtn, FinishGuideStep);
            }
        }
    }

    private void StartGotoBattle()
    {
        Role player = MainThread.instance.roleManager.battlePlayer;
        Vector3 npcPos = Vector3.zero;

        Room curRoom = MainThread.instance.roomManager.GetCurrentRoom();
        SceneLogic.Refresh refreshInfo = curRoom.mSceneLogic.GetRefreshByID("chuansongmen_npc");
        // Walks to the first NPC of that refresh entry; if the list is empty or its first entry is
        // null, the target stays at the origin.
        if (refreshInfo.npcList.Count > 0 && refreshInfo.npcList[0] != null)
        {
            npcPos = refreshInfo.npcList[0].transform.position;
        }

        MainThread.instance.roleManager.battlePlayer.baseController.SetMoveTarget(npcPos);
        //关闭已经显示mask面板
        m_guideStepUI.DisableSelfObjects();
        m_isGotoBattle = true;
    }

    //每帧更新引导步骤
    private void UpdateGuideStep()
    {
        if(m_isGotoBattle)
        {
            UpdateGotoBattle();
        }

        if (m_updateTimeActive)
        {
            // The check is strictly later: a step started at 10.0 s with a 3 s duration fires on
            // the first call after 13.0 s.
            if(Time.realtimeSinceStartup> m_guideStartTime+ m_durationTime)
            {
                // Cleared before firing so the timeout acts only once.
                m_updateTimeActive = false;

                if (m_guideStep.m_strongOpt == 0 && m_stepBtn != null)
                    EventDelegate.Execute(m_stepBtn.onClick);
                else
                    FinishGuideStep();
            }
        }
    }

    private void UpdateGotoBattle()
    {
        UIPanelBase panelMap = NGUIManager.instance.GetPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_MAP));
        if (panelMap != null && panelMap.gameObject.activeSelf)
        {
            FinishGuideStep();
        }
    }

    //中断引导步骤
    public void InterruptGuideStep()
    {
        if (m_isGuideStepPlaying == false)
        {
            return;
        }

        if (m_guideStepUI != null)
        {
            // Interrupting stops the coroutine and closes the mask but calls neither callback.
            m_guideStepUI.StopAllCoroutines();
            m_guideStepUI.CloseGlobalTap();
            m_guideStepUI.CloseGuideMask();
        }
        
        m_isGuideStepPlaying = false;
    }

    //结束引导步骤
    private void FinishGuideStep()
    {
        if (m_guideStepUI != null)
        {
            m_guideStepUI.CloseGlobalTap();
            // Passing true marks a normal finish; FinishGuide closes with the default false.
            m_guideStepUI.CloseGuideMask(true);
        }
        m_isGuideStepPlaying = false;

        // The callback runs after the flag is cleared, so it can start the next step, which sets
        // the flag again.
        if (GuideStepEnd != null)
            GuideStepEnd();
    }

    private void FinishGuide()
    {
        if (m_guideStepUI != null)
        {
            m_guideStepUI.CloseGlobalTap();
            m_guideStepUI.CloseGuideMask();
        }

        m_isGuideStepPlaying = false;

        if (GuideStepError != null)
            GuideStepError();
    }
}
