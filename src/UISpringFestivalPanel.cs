/*
 * Shows the activity page: a row of rings, the sub-tasks of the selected ring, its reward, a
 * countdown and a progress bar. UpdatePanel builds the ring row from SpringFestivalData, picks the
 * current ring, and attaches the select and claim callbacks. Selecting a ring runs SetInfomation,
 * which fills the sub-task list through SetUpInfo. The agent keeps this panel through InitPanel
 * and calls SetBtnState and ChageDownState after server replies, so chooseNum and currentHuan must
 * track the selected and current rings. Closing re-applies the main-city flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 整个活动账户页面
/// </summary>
public class UISpringFestivalPanel : UIPanelBase
{
	public  UILabel			m_desLable;

    public UIItemEx m_missionEx;

    public UIItemExGroup m_missionGroup;

    public UIItemExGroup m_allMissonGroup;

    public UITimeCountDown m_time;

    public UIItemEx m_timeState;

    public UISprite m_progressSprite;

    public UIItemIcon m_rewardOne;

    public UIScrollView m_diScroll;

    public UIScrollView m_iconScroll;


    private SpringFestivalAgent m_springAgent;
    private SpringFestivalData m_springData;
    private SpringFestivalData.springMission m_currentInfo;

    [HideInInspector]
    public bool m_endActivity;

    private int chooseNum;

    private int currentHuan;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;

        m_springAgent = NGUIManager.instance.springFestivalAgent;
        // The data object belongs to the agent, so the panel reads whatever its reply handlers
        // last wrote.
        m_springData = m_springAgent.springData;

        m_springAgent.InitPanel(this);
        // m_preGo stays hidden until the open animation ends and is hidden again when the close
        // animation starts.
        m_preGo.SetActive(false);
        shouldHideMainCam = false;
    }

    public GameObject m_preGo;
   
   
    protected override void OnDispose()
    {
    }

    public override void OnOpenAniEnd()
    {
        m_preGo.SetActive(true);
    }

    public override void OnCloseAni()
    {
        m_preGo.SetActive(false);
    }

    public override void ClosePanel()
    {
        // The flag is refreshed from isShowIcon before the base close runs.
        m_springData.IsShowFlag();
        base.ClosePanel();
    }

    /// <summary>
    /// 外部调用接口 
    /// </summary>
    /// <param name="parms">Parms.</param>
    public override void UpdatePanel(object parms)
    {
        m_allMissonGroup.SetGroupItemCount(m_springData.m_springMissionList.Count);

       
        // After the loop, currentHuan holds the index of the last ring in state 1 or 2, or 0 if no
        // ring is.
        currentHuan = 0;

        for (int i = 0; i < m_springData.m_springMissionList.Count; i++)
        {
            UISpringMission item = m_allMissonGroup.GetItem<UISpringMission>(i);

            if(m_springData.m_springMissionList[i].state == 1 || m_springData.m_springMissionList[i].state == 2)
            {
                currentHuan = i;
            }

            // Selection markers are cleared here; ChageState later turns on only the chosen ring's
            // markers.
            item.m_selectGoOne.SetActive(false);
            item.m_selectGoTwo.SetActive(false);
            
            item.Init(m_springData.m_springMissionList[i]);
        }

        m_diScroll.ResetPosition();

        // The selection callback is attached before SetSel selects the current ring.
        m_allMissonGroup.AddSel(SetInfomation);

        m_allMissonGroup.SetSel(currentHuan, true);

        m_missionEx.AddClick(OnClickGetBtn);

        UpdataTime();

        SetProgressTiao();
    }

    public void SetInfomation(UIItemEx item, int idx)
    {
        if (m_springData.m_springMissionList == null || m_springData.m_springMissionList.Count == 0)
        {
            return;
        }

        //保存当前环的信息
        SpringFestivalData.springMission lastMission = m_currentInfo;
        int lastNum = chooseNum;
        //设置当前的环的信息
        m_currentInfo = m_springData.m_springMissionList[idx];
        chooseNum = idx;
        //是否发生新的子任务  或者是新的环
        if (idx < m_springData.m_springMissionList.Count)
        {
            // A ring in state 0 opens only when isEnd is set. Otherwise the previous ring and
            // index are restored and a hint is shown, so the view stays where it was.
            if (m_currentInfo.state == 0)
            {
                if (m_currentInfo.isEnd)
                {
                    m_currentInfo = m_springData.m_springMissionList[idx];

                    ChageState();
                    SetUpInfo(idx);
                }
                else
                {
                    m_currentInfo = lastMission;
                    chooseNum = lastNum;

                    //没开启
                    ClientCodeMessage.DefaultHint("spring_Festival_no_open");
                    return;
                }
            }
            else
            {
                // ChageState reads chooseNum, which is already set to idx, so the markers move to
                // the new ring.
                ChageState();
                m_currentInfo = m_springData.m_springMissionList[idx];

                SetUpInfo(idx);
            }
        }
      
    }

    private void SetUpInfo(int idx)
    {
        if (m_currentInfo == null)
        {
            return;
        }

        // The loop runs over a copy of the ring's sub-task list, and the group is resized to that
        // count first so every index has an item.
        List<SpringFestivalData.springOneMisson> listOne = new List<SpringFestivalData.springOneMisson>(m_springData.m_springMissionList[idx].listOne);

        m_missionGroup.SetGroupItemCount(listOne.Count);

        //设置小任务栏
        for (int i = 0; i < listOne.Count; i++)
        {
            UISpringOneMission oneMission = m_missionGroup.GetItem<UISpringOneMission>(i);
            oneMission.Init(listOne[i], m_currentInfo);
        }

        m_iconScroll.ResetPosition();

        //设置奖励显示
        SpringFestivalInfo.SpringMission springMisson = SpringFestivalInfo.ReturnMission(m_currentInfo.m_id);

        // Only the first item of the ring's reward is displayed.
        RewardData.Reward reward = RewardData.GetRewardByID(springMisson.m_rewardId);
        m_rewardOne.Init(reward.itemsList[0].itemId, reward.itemsList[0].itemCnt);

        // Maps ring state to button state: 2 to 0, 1 to 1, and 0 or 3 to 2. SetBtnState receives
        // the same values from the agent.
        switch (m_currentInfo.state)
        {
            case 0:
            case 3:
                m_missionEx.SetState(2);
                break;
            case 1:
                m_missionEx.SetState(1);
                break;
            case 2:
                m_missionEx.SetState(0);
                break;
        }

        m_desLable.text = springMisson.m_des;
    }

    public void SetBtnState(int state)
    {
        m_missionEx.SetState(state);
    }

    private void UpdataTime()
    {
        DateTime timeNow = ServerTimeSynch.GetServerTime();

        // The countdown starts only while the end is still ahead. EndTime is its callback and
        // applies the same ended look as the else branch.
        if (timeNow < m_springData.m_timeEnd)
        {
            m_timeState.SetState(0);

            DateTime timeTemp = m_springData.m_timeEnd;
            m_time.Init(timeTemp, EndTime);
            m_endActivity = false;
        }
        else
        {
            m_endActivity = true;
            m_timeState.SetState(1);
        }
    }

    private void EndTime()
    {
        m_endActivity = true;
        m_timeState.SetState(1);
    }

    private void OnClickGetBtn(UIItemEx ex)
    {
        if (m_currentInfo == null)
        {
            return;
        }

        // State 1 shows the not-yet-claimable hint and state 2 sends the claim; any other state
        // does nothing.
        switch (m_currentInfo.state)
        {
            case 1:
                ClientCodeMessage.DefaultHint("spring_festival_no_get");
                break;
            case 2:
                m_springAgent.SendGetSpringMission(m_currentInfo.m_id);
                break;
        }
    }

    /// <summary>
    /// Runs after a ring's reward is claimed. It marks the selected ring as done (5 for isEnd
    /// rings, 2 otherwise) and advances currentHuan. If a next ring exists, it marks that ring as
    /// open (4 or 1), using the same values as UISpringMission.SetState.
    /// </summary>
    public void ChageDownState()
    {
        UISpringMission item = m_allMissonGroup.GetItem<UISpringMission>(chooseNum);
        currentHuan++;
        if (item.m_missionData.isEnd)
        {
            item.m_itemEx.SetState(5);
        }
        else
        {
            item.m_itemEx.SetState(2);
        }

        if (chooseNum < m_allMissonGroup.m_itemExList.Count - 1)
        {
            UISpringMission itemTwo = m_allMissonGroup.GetItem<UISpringMission>(chooseNum + 1);

            if (itemTwo.m_missionData.isEnd)
            {
                itemTwo.m_itemEx.SetState(4);
            }
            else
            {
                itemTwo.m_itemEx.SetState(1);
            }
        }

        SetProgressTiao();
    }

    private void ChageState()
    {
        UISpringMission item = m_allMissonGroup.GetItem<UISpringMission>(chooseNum);
        for (int i = 0; i < m_allMissonGroup.Count; i++)
        {
            UISpringMission newItem = m_allMissonGroup.GetItem<UISpringMission>(i);

            if (i == chooseNum)
            {
                if (!newItem.m_missionData.isEnd)
                {
                    newItem.m_selectGoOne.SetActive(true);
                    newItem.m_selectGoTwo.SetActive(true);
                }
            }
            else
            {
                newItem.m_selectGoTwo.SetActive(false);
                newItem.m_selectGoOne.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the bar fully once the last ring is at state 3; otherwise it uses (currentHuan + 0.5)
    /// / (m_huanCount - 1). For example, currentHuan 1 with 5 rings gives 1.5 / 4 = 0.375. With a
    /// single ring the fill is left unchanged.
    /// </summary>
    private void SetProgressTiao()
    {
        if (SpringFestivalInfo.m_huanCount - 1 != 0)
        {
            if (m_springData.m_springMissionList[m_springData.m_springMissionList.Count - 1].state == 3)
            {
                m_progressSprite.fillAmount = 1;
            }
            else
            {
                m_progressSprite.fillAmount = (currentHuan + 0.5f) / (SpringFestivalInfo.m_huanCount - 1);
            }
        }
    }
}
