/*
 * Runs one guide as numbered steps, from step 1 (or the minimum step) up to m_maxStep. Each step
 * is handed to UIGuideStep, with FinishGuideStep called to advance and FinishGuide called to end.
 * Completion is sent to the server at most once per start, at the first key step or at the end.
 * After the last step, FinishGuide chains to the next guide in m_nextGuideId, or runs the end
 * callbacks when there is none. StopGuide and ContinueGuide pause and resume step starts.
 */
using UnityEngine;
using System;
using PackTool;

public class UIGuideLogic
{
    private UIGuideStep m_guideStepLogic = new UIGuideStep();

    public bool m_isGuidePlaying;
    private UIGuideInfo guideInfo;
    /// <summary>
    /// One-based step number; only FinishGuideStep and the plus-entry insertion change it during a
    /// run.
    /// </summary>
    private int m_stepNum = 1;

    private System.Action GuideEnd;
    private System.Action GuideEndEx;

    /// <summary>
    /// Reset on every start; it keeps SendGuideFinishedRecord from being sent twice for the same
    /// run.
    /// </summary>
    private bool hasRecordCurrentGuide;

    /// <summary>
    /// While true, StartGuideStep does nothing; only ContinueGuide, FinishGuide or InterruptGuide
    /// clear it.
    /// </summary>
    public bool m_isGuideStop;

    private UIGuideStepPrototype m_guideStepInfo;

    //开始引导
    public void StartGuide(UIGuideInfo guideInfo, System.Action endFun, System.Action endExFun = null)
    {
        this.guideInfo = guideInfo;
        this.GuideEnd = endFun;
        this.GuideEndEx = endExFun;


        //先看是不是引导已经完成了，如果是则直接跳过该引导
        if (!UIGuideCheckFinish.IsUnfinishGuide(guideInfo.m_id))
            return;

        hasRecordCurrentGuide = false;
        m_stepNum = 1;

        //改变步数：如果有接续引导，直接引导到最小继续步，比如原来在成就中断，那么跳过到成就
        if (NGUIManager.instance.uiGuideAgent.HasUnfinishFollowGuide())
        {
            m_stepNum = this.guideInfo.m_minStep;
        }

        m_isGuidePlaying = false;
        m_isGuideStop = false;

        Debuger.LogWarning("-->>开始引导：" + this.guideInfo.m_id);

        if (!UIGuideCheckFinish.IsCanStartGuide(this.guideInfo.m_id))//检查是不是适合继续引导
        {
            // FinishGuide still records the guide and chains to the next one.
            FinishGuide();
            return;
        }


        if (NGUIManager.instance.mainCityAgent != null && NGUIManager.instance.mainCityAgent.lastPanel != null)
        {
            MainThread.instance.nguiManager.mainCityAgent.lastPanel.HideMissionHandTips();
        }

        StartGuideStep();
    }

    //开始引导:不检查直接引导
    public void StartGuideWithoutCheck(UIGuideInfo guideInfo, System.Action endFun, System.Action endExFun = null)
    {
        this.guideInfo = guideInfo;
        this.GuideEnd = endFun;
        this.GuideEndEx = endExFun;


        hasRecordCurrentGuide = false;
        m_stepNum = 1;
        m_isGuidePlaying = false;
        m_isGuideStop = false;

        Debuger.LogWarning("-->>开始引导：" + this.guideInfo.m_id);


        if (NGUIManager.instance.mainCityAgent != null && NGUIManager.instance.mainCityAgent.lastPanel != null)
        {
            MainThread.instance.nguiManager.mainCityAgent.lastPanel.HideMissionHandTips();
        }
        StartGuideStep();
    }

    //开始引导:引导测试用
    public void StartGuideTesting(UIGuideInfo guideInfo)
    {
        this.guideInfo = guideInfo;
        this.GuideEnd = null;

        hasRecordCurrentGuide = false;
        m_stepNum = 1;
        m_isGuidePlaying = false;
        m_isGuideStop = false;

        Debuger.LogWarning("-->>开始引导：" + this.guideInfo.m_id);

        //检查是不是适合继续引导
        if (!UIGuideCheckFinish.IsCanStartGuide(this.guideInfo.m_id))
        {
            Debuger.LogWarning("引导的关键操作已经达成了就没必要出引导");
            FinishGuide();
            return;
        }

        StartGuideStep();
    }



    //开始引导步骤
    private void StartGuideStep()
    {

        if (m_isGuideStop == true)
            return;



        m_guideStepInfo = this.guideInfo.GetStep(m_stepNum);
        if (m_guideStepInfo == null)
        {
            FinishGuide();
            return;
        }


        //要打开的引导路径
        if (UIGuideUtil_HotImp.IsPlusSysPath(m_guideStepInfo.m_optObjPath) == true && NGUIManager.instance.mainCityAgent != null && NGUIManager.instance.mainCityAgent.lastPanel != null && NGUIManager.instance.mainCityAgent.lastPanel.IsPlusOpened() == false)
        {//检查所指路径，如果指的plus模块功能，如果plus的开关没有打开，那么出10099问问题
            UIGuideStepPrototype plus = UIGuideConfig.GetGuideStep("90099", 1);
            if (plus != null)
            {
                m_stepNum--;
                m_guideStepInfo = plus;
                Debuger.LogWarning("-->>执行Plus入口展开引导步骤，修改步骤：" + m_stepNum);
            }
            else
            {
                Debuger.LogError("没有找到特殊步骤：90099（特殊处理，如果在主界面右下角的入口没展开，插入打开引导步骤）");
                FinishGuide();
                return;
            }
        }



        Debuger.LogWarning("-->>引导步骤：" + m_stepNum);
        m_isGuidePlaying = true;
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, true);
        m_guideStepLogic.StartGuideStep(m_guideStepInfo, FinishGuideStep, FinishGuide);
    }

    //引导步骤成功结束：会跳到下1个引导步骤
    private void FinishGuideStep()
    {
        //向后台发送完成了该底层引导信息
        if (!hasRecordCurrentGuide && m_guideStepInfo.m_isKey)
        {
            hasRecordCurrentGuide = true;
            Debuger.LogWarning("==同步服务器，结束引导：" + guideInfo.m_id);
            NGUIManager.instance.uiGuideAgent.SendGuideFinishedRecord(guideInfo.m_id);
        }


        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);

        m_stepNum++;
        GotoNextGuideStep();
    }

    //异常结束（不该到的步骤）
    private void FinishGudieWithError()
    {
        //中断的时候，不用修改状态
        m_isGuidePlaying = false;
        m_isGuideStop = false;
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);

        //如果没走到最后一步：完成最后一步才算完成引导
        if (m_stepNum >= this.guideInfo.m_maxStep && !hasRecordCurrentGuide)
        {
            hasRecordCurrentGuide = true;
            Debuger.LogWarning("==同步服务器，结束引导：" + guideInfo.m_id);
            NGUIManager.instance.uiGuideAgent.SendGuideFinishedRecord(guideInfo.m_id);
        }
    }

    //前往下一个引导步骤
    private void GotoNextGuideStep()
    {
        // Past the last step the guide ends; otherwise the next step starts.
        if (m_stepNum > this.guideInfo.m_maxStep)
        {
            FinishGuide();
            return;
        }

        StartGuideStep();
    }

    public void InsertGuideStep()
    {

    }

    #region 引导中止：不保持记录，下次进游戏继续引导
    //引导结束
    public void FinishGuide()
    {
        m_isGuidePlaying = false;
        m_isGuideStop = false;//由完成响应的，将其归为false
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);

        Debuger.LogWarning("<<--结束引导：" + guideInfo.m_id);

        if (!hasRecordCurrentGuide && guideInfo != null)
        {
            hasRecordCurrentGuide = true;
            Debuger.LogWarning("==同步服务器，结束引导：" + guideInfo.m_id);
            NGUIManager.instance.uiGuideAgent.SendGuideFinishedRecord(guideInfo.m_id);
        }


        //检查是不是有后续的引导
        UIGuideInfo nextInfo = UIGuideMgr.GetNextGuideInfo(guideInfo.m_nextGuideId);
        if (nextInfo != null) //继续后边的引导
        {
            // The chained guide receives GuideEnd only, so its GuideEndEx becomes null. If the
            // chained guide is already finished, StartGuide returns early and neither callback
            // runs.
            StartGuide(nextInfo, GuideEnd);
        }
        else
        {
            if (GuideEndEx != null)
                GuideEndEx();
            if (GuideEnd != null)
                GuideEnd();
        }
    }

    //引导中断
    public void InterruptGuide()
    {
        m_isGuidePlaying = false;
        m_isGuideStop = false; //由完成响应的，将其归为false
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
        m_guideStepLogic.InterruptGuideStep();
    }

    //停止引导
    public void StopGuide()
    {
        m_isGuideStop = true;
        HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.game, false);
        m_guideStepLogic.InterruptGuideStep();
    }

    //继续引导
    public void ContinueGuide()
    {
        m_isGuideStop = false;
        GotoNextGuideStep();
    }
    #endregion
}
