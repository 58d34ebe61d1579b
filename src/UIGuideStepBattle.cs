/*
 * Battle variant of the guide step runner, with the same load, coroutine and finish flow.
 * StartGuideStep opens the game screen mask; for forced steps it also pauses the game and calls
 * ForceMeDaiji on the battle player when afterCreateAndAlive is set. Both finish paths stop the
 * mask's coroutine, resume any pause and close the screen mask. Only FinishGuideStep raises the
 * end callback, and both finish methods return early once the step is no longer playing, so the
 * first trigger wins. Forced types 0 and 1 and indicator types 1 and 2 are handled here.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIGuideStepBattle
{
    //是否有引导正在播放
    public bool m_isGuideStepPlaying = false;

    //当前引导步骤数查询接口
    private UIGuideStepPrototype m_guideStep;

    //战斗态新手指导界面
    private UIGuideMask m_guideStepUI;
    //引导结束的事件
    private Action GuideEndEvent;

    private string m_endParam = null;
    private int m_endType = -1;

    private SceneLogic.Refresh m_refresh = null;
    private SceneLogic.RoomArea m_roomArea = null;

    //计时结束
    private bool m_updateTimeActive = false;

    //引导开始时间
    private float m_guideStartTime;
    //持续时间
    private float m_durationTime;

    private UIButton m_stepBtn = null;

    //启动新手引导步骤
    public void StartGuideStep(UIGuideStepPrototype guideStepInfo,
            int type, string param, Action endFun = null)
    {
        m_guideStep = guideStepInfo;
        GuideEndEvent = endFun;
        // Set before the load so the finish guards accept calls from the failed-load branch.
        m_isGuideStepPlaying = true;

        m_updateTimeActive = false;
        m_stepBtn = null;

        //打开一个mask屏蔽其它操作（需要遮住其他操作，因为战斗时用的NGUI是战斗进度界面，并非在最前面的）
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);

        if (m_guideStep.m_strongOpt == 0)
        {
            // The pause is undone by FinishGuideStep, by FinishGuideWithError or by the
            // failed-load branch below.
            MainTime.instance.SetGamePauseButAni();
            Role theRole = MainThread.instance.roleManager.battlePlayer;
            if (theRole != null && theRole.afterCreateAndAlive)
            {
                theRole.baseController.controller.ForceMeDaiji();
            }
        }

        //加载新手指导框
        ObjectPool.LoadPrefab(UIGuideMask.PREFAB_NAME, LoadGuideStepUIEnd);

    }

    private void LoadGuideStepUIEnd(GameObject go, object para)
    {
        if (go == null)
        {
            // The pause from StartGuideStep is undone here; the step is then finished so the mask
            // is removed and the end callback runs.
            if (m_guideStep.m_strongOpt == 0 && MainTime.instance.IsGamePause())
            {
                MainTime.instance.ResumeGamePause();
            }

            Debuger.LogError("没有找到UI：" + UIGuideMask.PREFAB_NAME + "中断当前引导，引导id：" + m_guideStep.m_id);
            FinishGuideStep();
            return;
        }
        if (m_guideStepUI != null)
        {
            m_guideStepUI.CloseGuideMask();
        }
        HudManager.AddHudRoot(go, HUDRoot.guide);

        m_guideStepUI = go.GetComponent<UIGuideMask>();
        m_guideStepUI.ShowGuideMask(UpdateGuideStep);

        // Runs the coroutine on the mask after stopping any earlier one there, so the
        // StopAllCoroutines call in either finish method can end it.
        m_guideStepUI.StopAllCoroutines();
        m_guideStepUI.StartCoroutine(ShowGuideMaskUI());
    }

    private IEnumerator ShowGuideMaskUI()
    {
        yield return new WaitForSeconds(0.05f);
        GameObject findObject = null;
        // Stays 0 without a path, so the 0.5 s wait and the step delay below are then measured
        // from startup instead of from the search.
        float findBeginTime = 0f;

        string objPath = m_guideStep.m_optObjPath;
        if (string.IsNullOrEmpty(objPath) == false)
        {
            findBeginTime = Time.realtimeSinceStartup;
            
            // Polls once per frame for up to 5 s of real time. A missing or inactive object
            // afterwards ends the step through FinishGuideWithError, so no end callback runs.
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
                FinishGuideWithError();

                Debuger.LogError("没有找到引导对象或对象不激活，路径：" + objPath + ", 引导步骤id:" + m_guideStep.m_id);

                yield break;
            }
        }
        if(findObject != null)
        {
            m_guideStepUI.SetGuideObject(findObject, false);
        }
            

        float nowTime = Time.realtimeSinceStartup;
        while (nowTime < findBeginTime + 0.5f)
        {
            yield return 0;
            nowTime = Time.realtimeSinceStartup;
        }

        //强引导
        if (m_guideStep.m_strongOpt == 0)
        {
            m_guideStepUI.SetMaskAlpha(m_guideStep.m_maskAlpha);

            // Type 0 needs no setup until the delay has passed; type 1 re-targets with changePanel
            // true and aborts if that fails.
            if (m_guideStep.m_strongOptType == 1)
            {
                if (findObject != null && !m_guideStepUI.SetGuideObject(findObject, true))
                {
                    FinishGuideWithError();
                    yield break;
                }
            }
        }
        else//弱引导，可以须知
        {
            // Optional steps close the global tap and the screen mask opened in StartGuideStep;
            // type 1 without a target reopens the mask and ends on any tap.
            m_guideStepUI.CloseGlobalTap();
            HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);

            if(m_guideStep.m_unStrongType == 0)
            {
                // Only optional type 0 arms the timer here; in the non-battle runner, forced steps
                // use it too.
                m_updateTimeActive = true;
                m_guideStartTime = Time.realtimeSinceStartup;
                m_durationTime = m_guideStep.m_unStrongTime;
            }
            else if(m_guideStep.m_unStrongType == 1)
            {
                if (findObject != null)
                {
                    // The target must carry a UIButton; its click finishes the step.
                    m_stepBtn = findObject.GetComponent<UIButton>();
                    if (m_stepBtn == null)
                    {
                        Debuger.LogError("引导对象的没有按钮点击事件，路径：" + m_guideStep.m_optObjPath + ", 引导步骤id:" +
                            m_guideStep.m_id);
                        FinishGuideWithError();
                        yield break;
                    }

                    m_guideStepUI.SetGuideButton(m_stepBtn, FinishGuideStep);
                }
                else
                {
                    //战斗时用的NGUI是战斗进度界面，并非在最前面的，所以过程中打开全屏遮罩
                    HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);

                    m_guideStepUI.SetGlobalTap(FinishGuideStep);
                }
            }
        }

        //引导对象指示
        switch (m_guideStep.m_optObjType)
        {
            case 1://显示手的位置
                if(findObject == null)
                {
                    Debuger.LogError("设置手指位置的引导路径，引导id:" + m_guideStep.m_id + ", 步骤：" + m_guideStep.m_step);
                }
                else
                {
                    m_guideStepUI.SetHand(findObject.transform);
                }
                break;

            case 2://方向箭头
                if(findObject == null)
                {
                    Debuger.LogError("设置手指位置的引导路径，引导id:" + m_guideStep.m_id + ", 步骤：" + m_guideStep.m_step);
                }
                else
                {
                    m_guideStepUI.SetArrow(findObject.transform, m_guideStep.m_optObjParam);
                }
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
        // The delay counts from the search start: a search begun at 30 s with a 1.5 s delay arms
        // the ending hook at 31.5 s.
        while(nowTime < findBeginTime + m_guideStep.m_strongOptDelayTime)
        {
            yield return 0;
            nowTime = Time.realtimeSinceStartup;
        }

        if(m_guideStep.m_strongOpt == 0)
        {
            if(m_guideStep.m_strongOptType == 0)
            {
                m_guideStepUI.SetGlobalTap(FinishGuideStep);
            }
            else if (m_guideStep.m_strongOptType == 1)
            {
                m_stepBtn = findObject != null ? findObject.GetComponent<UIButton>() : null;
                if (m_stepBtn == null)
                {
                    Debuger.LogError("引导对象的没有按钮点击事件，路径：" + m_guideStep.m_optObjPath + ", 引导步骤id:" +
                        m_guideStep.m_id);
                    FinishGuideWithError();
                    yield break;
                }

                m_guideStepUI.SetGuideButton(m_stepBtn, FinishGuideStep);
            }
        }
    }

    //每帧更新引导步骤
    private void UpdateGuideStep()
    {
        if (m_updateTimeActive)
        {
            // The playing check keeps a timer left over from a finished step from firing.
            if(m_isGuideStepPlaying ==true && Time.realtimeSinceStartup > m_guideStartTime + m_durationTime)
            {
                m_updateTimeActive = false;
                if (m_guideStep.m_strongOpt == 0 && m_stepBtn != null)
                    EventDelegate.Execute(m_stepBtn.onClick);
                else
                    FinishGuideStep();
            }
        }
    }

    //结束引导步骤
    private void FinishGuideStep()
    {
        // Tap, button and timer can all reach this method; the guard lets only the first one close
        // the mask and raise GuideEndEvent.
        if(!m_isGuideStepPlaying)
        {
            return;
        }

        if(m_guideStepUI != null)
        {
            m_guideStepUI.StopAllCoroutines();
            m_guideStepUI.CloseGlobalTap();
            m_guideStepUI.CloseGuideMask(true);
        }

        // Resumes whenever the game is paused, whether or not this step paused it.
        if (MainTime.instance.IsGamePause())
        {
            MainTime.instance.ResumeGamePause();
        }
        m_isGuideStepPlaying = false;

        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);


        // Raised last, after all state is cleared.
        if (GuideEndEvent != null)
            GuideEndEvent();
    }

    //引导出现错误直接结束
    public void FinishGuideWithError()
    {
        if (!m_isGuideStepPlaying)
        {
            return;
        }

        if (m_guideStepUI != null)
        {
            m_guideStepUI.StopAllCoroutines();
            m_guideStepUI.CloseGlobalTap();
            m_guideStepUI.CloseGuideMask();
        }

        if (MainTime.instance.IsGamePause())
        {
            MainTime.instance.ResumeGamePause();
        }
        m_isGuideStepPlaying = false;

        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
    }

    public string GetGuideStepId()
    {
        // Returns an empty string while no step is playing.
        if (m_isGuideStepPlaying && m_guideStep != null)
            return m_guideStep.m_id;
        else
            return string.Empty;
    }
}
