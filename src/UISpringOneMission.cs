/*
 * Shows one sub-task row of a spring festival mission: its description, reward items, a done/total
 * progress text and a button state chosen through m_stateEx. Init must run first, since every
 * handler reads the mission, row and config data it stores. The go button either jumps to the task
 * or explains why it cannot. The quick button confirms and sends a paid-completion request, and
 * the reward button sends a claim. Both requests register ChargeBtnState as the agent's single
 * response callback, which updates this row and then clears itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 单行任务
public class UISpringOneMission : MonoBehaviour
{
    public UILabel m_desLabel;  //描述文本

 
    public UIItemExGroup m_rewardGroup; //奖励预设物集合
    public UIItemEx m_stateEx;

    public UIButton m_goBtn; //前往按钮
    public UIButton m_quickBtn; //快速完成按钮
    public UIButton m_getReward; //领取按钮

    public UILabel m_progressLable; //进度文本

    public UILabel m_costMoney;//关卡花费

    private SpringFestivalInfo.SpringOneMission m_info;

    private SpringFestivalData.springOneMisson m_oneData;

    private SpringFestivalData.springMission m_missionData;

    private int costMoney;



    /// <summary>
    /// 初始化单行任务信息
    /// </summary>
    public void Init(SpringFestivalData.springOneMisson oneInfo,SpringFestivalData.springMission missionInfo)
    {

        m_missionData = missionInfo;
        m_oneData = oneInfo;
        // The config entry is looked up by the row's id before CountSpendMoney, which needs its
        // m_costNum.
        m_info = SpringFestivalInfo.ReturnOneMisson(m_oneData.m_id);
        CountSpendMoney();
        m_desLabel.text = m_info.m_desT;//任务要求描述
        RewardData.Reward rewardInfo = RewardData.GetRewardByID(m_info.m_rewardId);

        // When no reward matches, Init stops here. The progress text, state and button handlers
        // are then left unset.
        if (rewardInfo == null) return;
        List<RewardData.ItemData> items = rewardInfo.itemsList;
        m_rewardGroup.SetGroupItemCount(items.Count);

        for (int i = 0; i < items.Count; i++)
        {
            UIMissionRewardData curTempItem = m_rewardGroup.GetItem<UIMissionRewardData>(i);
            curTempItem.Init(items[i].itemId, items[i].itemCnt, false);
        }

        m_progressLable.text = oneInfo.m_progress;

        SetState();

        EventDelegate.Set(m_goBtn.onClick, OnClickGoBtn);
        EventDelegate.Set(m_quickBtn.onClick, OnClickQuickBtn);
        EventDelegate.Set(m_getReward.onClick, OnClickGetBtn);
    }

    /// <summary>
    /// 统计花费的钻石
    /// </summary>
    void CountSpendMoney()
    {
        // Progress reads done/total, and the cost is the remaining count times m_costNum, so "1/3"
        // at 50 each costs 100. Any other shape leaves costMoney unchanged, and non-numeric parts
        // make int.Parse throw.
        string[] str = m_oneData.m_progress.Split('/');
        if (str.Length == 2)
        {
            costMoney = (int.Parse(str[1]) - int.Parse(str[0])) * m_info.m_costNum;
        }
    }

    /// <summary>
    /// 设置显示状态
    /// </summary>
    void SetState()
    {
        // For mission state 0, the row changes only once the mission has ended: go is hidden and
        // state 4 is chosen.
        if (m_missionData.state == 0) //主任务可以前往
        {
            if (m_missionData.isEnd)
            {
                m_goBtn.gameObject.SetActive(false);
                m_stateEx.SetState(4, true, true);
            }
        }
        else
        {

            // For other mission states, go shows only when IsCanGoToType allows m_missonSon's
            // event type. The cases below may hide it again.
            if (IsGoToJob())
            {
                m_goBtn.gameObject.SetActive(true);
            }
            else
            {
                m_goBtn.gameObject.SetActive(false);
            }

            switch (m_missionData.state)
            {
                case 1: //第二行按钮
                    if (m_oneData.state == 0)
                    {
                        // An unfinished row gets state 3 with the cost shown when it can be
                        // bought, else state 0. Row states 1 and 2 map to the same m_stateEx
                        // states.
                        if (m_info.m_canCost) //可以花钱完成
                        {
                            m_stateEx.SetState(3, true, true);
                            m_costMoney.text = costMoney.ToString();
                        }
                        else
                        {
                            m_stateEx.SetState(0, true, true);
                        }
                    }
                    else if (m_oneData.state == 1)
                    {

                        if (m_goBtn.gameObject.activeInHierarchy)
                        {
                            m_goBtn.gameObject.SetActive(false);
                        }
                        m_stateEx.SetState(1, true, true);
                    }
                    else if(m_oneData.state==2)
                    {
                        if (m_goBtn.gameObject.activeInHierarchy)
                        {
                            m_goBtn.gameObject.SetActive(false);
                        }
                        m_stateEx.SetState(2, true, true);
                    }
                    break;
                case 2://已完成
                case 3://已领取
                    if (m_goBtn.gameObject.activeInHierarchy)
                    {
                        m_goBtn.gameObject.SetActive(false);
                    }
                    m_stateEx.SetState(2, true, true);
                    break;

            }

        }
    }

    //判断是否可以前往
    bool IsGoToJob()
    {
        bool isGo = true;
        isGo=IsCanGoToType.IsCanGoTo(SevenJobGoTo.GetEvrntType(m_info.m_missonSon));
        return isGo;
    }

    //点击前往按钮
    void OnClickGoBtn()
    {

        if (NGUIManager.instance.springFestivalAgent.springMianPanel.m_endActivity==true)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("活动已结束"),0);
            return;
        }

        // Split on '|': the reachable branch passes str[1] only for chapter and elite-map events,
        // and the other branch compares str[0] with the summoner level and str[1] with the current
        // level node.
        string[] str = m_info.m_activateGo.Split('|');

        if (SpringFestivalInfo.IsCanGo(m_info))  //能够直接到达的
        {
            if (NGUIManager.instance.springFestivalAgent.springMianPanel != null)
            {
                NGUIManager.instance.springFestivalAgent.springMianPanel.ClosePanel();
            }

            MissionConfig.EventType type= SevenJobGoTo.GetEvrntType(m_info.m_missonSon);

            string ss = string.Empty;
            if ( type == MissionConfig.EventType.CompleteOneChapter ||
                type == MissionConfig.EventType.GoEliteCheckpointMap )
            {
                ss = str[1];  
            }

            SevenJobGoTo.GoToJob(type, ss);
        }
        else  //不能直接到达
        {
            // When the target cannot be reached, elite-map events get spring_no_go. Otherwise a
            // level below str[0] gives the grade hint, and a high enough level with a node below
            // str[1] gives spring_Festival_pass. With "10|105", level 12 and node "100", the pass
            // hint shows. If neither case applies, an empty hint is shown.
            int level = (int)GameData.instance.summoner.level;

            string passtr = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(false);
           
            if (str.Length == 2)
            {

                string misstr = string.Empty;

                MissionConfig.EventType type = SevenJobGoTo.GetEvrntType(m_info.m_missonSon);
                if (type == MissionConfig.EventType.GoEliteCheckpointMap) //精英本
                {   
                    ClientCodeMessage.DefaultHint("spring_no_go");
                    return;
                }
                if (level >= int.Parse(str[0]))
                {
                    if (int.Parse(passtr) < int.Parse(str[1]))
                    {
                        misstr = ClientCodeMessage.GetText("spring_Festival_pass");
                    }
                }
                else
                {
                    misstr = ClientCodeMessage.GetText("seven_days_grade", str[0]);
                }
                MainThread.instance.nguiManager.hintPanel.ShowHint(misstr, 0f);

            }
        }
    }

    //点击快速完成按钮
    void OnClickQuickBtn()
    {
        if (NGUIManager.instance.springFestivalAgent.springMianPanel.m_endActivity == true)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("活动已结束"), 0);
            return;
        }

        // The confirm text includes costMoney, and Sure runs only on OK.
        string str = ClientCodeMessage.GetText("spring_Festival_cost", costMoney);
        string secondstr = StrUtil.GetStr("确定");

        MainThread.instance.nguiManager.hintPanel.ShowComfirm(str,

            UIPanelHint.ComfirmType.OKAndCancel, Sure, secondstr);

       
    }

    void Sure()
    {
        // The balance check comes after confirmation. ChargeBtnState is registered and the paid
        // request sent only when it passes.
        if (costMoney > GameData.instance.summoner.money.GetById(1))
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("钻石不足"), 0);

            return;
        }

        NGUIManager.instance.springFestivalAgent.UpdataOneIconCallback = ChargeBtnState;
        NGUIManager.instance.springFestivalAgent.SendCostSpring(this.m_missionData.m_id, m_oneData.m_id);
    }

    //回调

    void ChargeBtnState(string id,int state)
    {
        
        // The new state applies only when id matches this row's m_idT. Progress is still filled
        // and the shared callback slot cleared in every case, so a later response needs a fresh
        // registration.
        if (m_info.m_idT == id)
        {
           
                m_stateEx.SetState(state, true, true);
          
            if (m_goBtn.gameObject.activeInHierarchy)
            {
                m_goBtn.gameObject.SetActive(false);
            }

        }
        SetProgree();
        NGUIManager.instance.springFestivalAgent.UpdataOneIconCallback = null;
    }

    /// <summary>
    /// Marks the row complete by writing total/total, so "3/5" becomes "5/5", on the label and in
    /// the festival data. A progress without exactly one '/' sends an empty string to the data and
    /// leaves the label.
    /// </summary>
    void SetProgree()
    {
        // 1/1
        string[] strArr = m_oneData.m_progress.Split('/');

        string progress = string.Empty;
        if (strArr.Length == 2)
        {
            progress = strArr[1] + "/" + strArr[1];
            this.m_progressLable.text = progress;
        }

        NGUIManager.instance.springFestivalAgent.springData.ChageOneMissionProgess(this.m_missionData.m_id,
            m_oneData.m_id, progress);



    }

    //点击领取按钮
    void OnClickGetBtn()
    {
        // Registers ChargeBtnState before sending the claim so the response updates this row. The
        // callback field holds one handler, so a later click on another row replaces it.
        NGUIManager.instance.springFestivalAgent.UpdataOneIconCallback = ChargeBtnState;
        NGUIManager.instance.springFestivalAgent.SendGetMission(this.m_missionData.m_id, this.m_oneData.m_id);


       
    }

}
