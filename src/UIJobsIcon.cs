/*
 * Drives one task row in the seven-day panel: its description, reward icons, progress text and a
 * single button. The button's look and click action depend on the task state, the task's day and
 * whether the activity has ended. Init pulls the shared SevenDaysData and end flag from the owning
 * UISevensDaysPanel, reads the state once into m_stateId and then paints the row. State 1 leads to
 * a jump through SevenJobGoTo, state 2 to a reward claim through the panel's agent, and state 3 to
 * the already-claimed look.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UiJobsIcon : MonoBehaviour
{
    public UIItemExGroup m_iconGrid;
    public UIItemEx m_itemEx;
    public SevenDaysInfo m_sevenInfo;
    public UILabel m_lableDes;
    public UILabel m_lableNum;
    public UiLableAndSprite m_lableSprite;

    private UISevensDaysPanel m_mainPanel;
    private SevenDaysData m_data;
    /// <summary>
    /// Task state read at Init; it is only reread when Init runs again.
    /// </summary>
    private int m_stateId;

    /// <summary>
    /// 初始化 任务栏
    /// </summary>
    public void Init(SevenDaysInfo m_sevenInfo,UISevensDaysPanel dayPanel)
    {
        this.m_sevenInfo = m_sevenInfo;
        m_mainPanel = dayPanel;
        m_data = m_mainPanel.m_sevenData;
        m_lableSprite.SetLable(m_sevenInfo.des);
        m_lableNum.text = "/";
        m_stateId = m_data.ReturnJobsState(m_sevenInfo.id);

        m_itemEx.AddClick(OnClickBtn);
        UpdatePanel();
    }

    private void UpdatePanel()
    {
        SetStateBtn();
        SetIcon();
        SetNum();
    }

    /// <summary>
    /// 判断 根据任务状态 按键状态
    /// </summary>
    private void SetStateBtn()
    {
        // After the end, unfinished tasks are greyed and claimed ones show as claimed. Finished
        // ones stay claimable only if their day has been reached.
        if (m_mainPanel.m_endActivity)//////////如果时间到了
        {
            switch (m_stateId)
            {
                case 1:
                    m_itemEx.SetState((int)FourState.DISABLE__NO_FINISHI);
                    break;
                case 2:
                    if (this.m_sevenInfo.jobsDay > m_data.m_day)
                    {
                        m_itemEx.SetState((int)FourState.DISABLE_FINISHI);
                    }
                    else
                    {
                        m_itemEx.SetState((int)FourState.GET);
                    }
                    break;
                case 3:
                    m_itemEx.SetState((int)FourState.ALREADY_GET);
                    break;
                default:
                    break;
            }
        }
        else//////////////否则时间没到
        {
            // Before the end, a future-day task in state 3 matches no case and keeps its previous
            // button state.
            if (this.m_sevenInfo.jobsDay > m_data.m_day)//大于当前天 按钮都是灰色
            {
                switch (m_stateId)
                {
                    case 1:
                        StateOneNoneFinish();//此处有两种状态
                        break;
                    case 2:
                        m_itemEx.SetState((int)FourState.DISABLE_FINISHI);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (m_stateId)
                {
                    case 1:
                        StateOneNoneFinish();
                        break;
                    case 2:
                        m_itemEx.SetState((int)FourState.GET);
                        break;
                    case 3:
                        m_itemEx.SetState((int)FourState.ALREADY_GET);
                        break;
                    default:
                        break;
                } 
            }
        }       
    }
    /// <summary>
    /// 设置图标
    /// </summary>
    private void SetIcon()
    {
        // A missing reward leaves the icon grid as it was; the progress text is still set
        // afterwards by UpdatePanel.
        RewardData.Reward reward = RewardData.GetRewardByID(m_sevenInfo.rewardsId);
        if (reward == null)
        {
            return;
        }
        List<RewardData.ItemData> list = reward.itemsList;
        
        m_iconGrid.SetGroupItemCount(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            UIItemIcon m_icon = m_iconGrid.GetItem<UIItemIcon>(i);
            m_icon.Init(list[i].itemId, list[i].itemCnt,false,false, ItemTipsType.ItemSmallTips);
        }
    }

    /// <summary>
    /// 做的次数
    /// </summary>
    private void SetNum()
    {
        string target = m_sevenInfo.finishCondition;
        string progress = m_data.ReturnJobsProgress(m_sevenInfo.id);
        // Shows e.g. "3/5" when the stored progress is "3" and finishCondition is "5"; both are
        // joined as strings without parsing.
        m_lableNum.text = progress + "/" + target;
    }
    /// <summary>
    /// 根据按钮状态 点击事件
    /// </summary>
    private void OnClickBtn(UIItemEx item)
    {
        if (m_mainPanel.m_endActivity)//如果时间到了
        {
            // FourState.DISABLE_FINISHI has the value 2, so only a state-2 task whose day has
            // arrived can be claimed after the end.
            if (m_stateId == (int)FourState.DISABLE_FINISHI && m_sevenInfo.jobsDay <= m_data.m_day)
            {
                m_mainPanel.m_sevenAgent.SendGetRewards(m_sevenInfo.id);
            }
            else
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("活动已结束"), 0);
            }
            
        }
        else//////////////否则时间没到
        {
            if (m_sevenInfo.jobsDay > m_data.m_day)//大于当前天 按钮都是灰色没有点击
            {
                switch (m_stateId)
                {
                    case 1:
                        StateNoneFinishClick();
                        break;
                    case 2:
                        // The hint gets the number of days left, e.g. jobsDay 5 on day 3 gives 2.
                        MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("seven_days_open_day", m_sevenInfo.jobsDay - m_data.m_day), 0);
                        break;
                    default:
                        break;
                }

            }
            else
            {
                switch (m_stateId)
                {
                    case 1:
                        StateNoneFinishClick();
                        break;
                    case 2:
                        m_mainPanel.m_sevenAgent.SendGetRewards(m_sevenInfo.id);
                        break;
                    case 3:
                        // Clicking an already claimed row only re-applies the claimed look.
                        m_itemEx.SetState((int)FourState.ALREADY_GET);
                        break;
                    default:
                        break;
                } 
            }
        }       
    }

    /// <summary>
    /// The order fixes the integer index passed to UIItemEx.SetState: GET 0, GO 1, DISABLE_FINISHI
    /// 2, DISABLE__NO_FINISHI 3, ALREADY_GET 4, NO_GO_NO_FINISH 5. Reordering changes which look
    /// each row shows.
    /// </summary>
    public enum FourState
    {
        GET,//领取状态 按钮绿
        GO,//前往 按钮 红
        DISABLE_FINISHI,//没点亮但已经完成的状态 按钮为灰
        DISABLE__NO_FINISHI,//没点亮的状态 灰色
        ALREADY_GET,//已经领取 特殊状态
        NO_GO_NO_FINISH,
    }
    /// <summary>
    /// N状态未完成可以点击的状态
    /// </summary>
    private void StateOneNoneFinish()
    {
        // A jumpable and activated task gets the go button, while one that is jumpable but not
        // activated is greyed. A task with no jump target gets NO_GO_NO_FINISH.
        if (IsGoToJob())
        {
            if (SevenDaysInfo.isActivity(m_sevenInfo.id))
            {
                m_itemEx.SetState((int)FourState.GO);
            }
            else
            {
                m_itemEx.SetState((int)FourState.DISABLE__NO_FINISHI);
            }
        }
        else
        {
            m_itemEx.SetState((int)FourState.NO_GO_NO_FINISH);
        }
     
    }
    /// <summary>
    /// 未完成的点击呼出显示按钮的状态
    /// </summary>
    private void StateNoneFinishClick()
    {
        // When IsGoToJob is false the click does nothing. The jump passes no room id.
        if (IsGoToJob())
        {
            if (SevenDaysInfo.isActivity(m_sevenInfo.id))//判断方式 
            {
                SevenJobGoTo.GoToJob(SevenJobGoTo.GetEvrntType(m_sevenInfo.eventSonId));
            }
            else
            {
                //前置条件显示
                string[] strArr = m_sevenInfo.activateCondition.Split('|');
                // activateCondition is expected as "level|node", and other part counts show no
                // hint. Example "20|105": at level 25 with node 100 the pass hint shows 105, below
                // level 20 the level hint shows 20, and when both are met str stays empty.
                // int.Parse throws on non-numeric parts.
                int vipLv = (int)GameData.instance.summoner.level;
                string  nid = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(false);
                string str = string.Empty;
                if (strArr.Length == 2)
                {
                    if (vipLv >= int.Parse(strArr[0]))
                    {
                        if (int.Parse(nid) < int.Parse(strArr[1]))
                        {
                            str = ClientCodeMessage.GetText("seven_days_pass", strArr[1]);
                        }
                    }
                    else
                    {
                        str = ClientCodeMessage.GetText("seven_days_grade", strArr[0]);
                    }

                    MainThread.instance.nguiManager.hintPanel.ShowHint(str, 0);
                }
            }
        }
    }
    /// <summary>
    /// 判断能否前往跳转
    /// </summary>
    /// <returns></returns>
    private bool IsGoToJob()
    {
        bool bl = true;
        // Depends only on the mapped event type, so every task sharing an eventSonId gets the same
        // answer.
        bl = IsCanGoToType.IsCanGoTo(SevenJobGoTo.GetEvrntType(m_sevenInfo.eventSonId));
        return bl;
    }
}
