/*
 * Fills one battle-record row: opponent name, level and head sprite, time since the battle, occupy
 * duration as hh:mm:ss, a state sprite and the reward grid. Init stores the record and must run
 * before the helpers, because each of them reads it. Clicking the item requests the opponent's
 * player info with RobotType.Arena.
 */
using System;
using UnityEngine;

public class UIRingOneHistory : MonoBehaviour
{
    public UILabel m_nameLable;
    public UILabel m_levelLable;
    public UILabel m_timeLale;
    public UILabel m_haveTime;
    public UISprite m_headSpr;
    public UIItemExGroup m_reward;
    public UIItemEx m_itemEx;
    public GameObject m_iconGo;
    RingBattleRecordItem m_recordItem;
    #region 方法
    public void Init(RingBattleRecordItem item)
    {
        m_recordItem = item;
        m_itemEx.AddClick(OnClickLook, false);
        m_nameLable.text = m_recordItem.m_playerName;
        m_levelLable.text = m_recordItem.m_playerlevel.ToString();
        m_headSpr.spriteName = SummonerHeadPictrue.GetHeadPictureName(m_recordItem.m_playerIcon, 1);
        SetTime();
        SetState();
        SetRewaed();
    }

    private void SetTime()
    {
        m_timeLale.text = RetrunTimeStr(m_recordItem.m_battleDate);
        m_haveTime.text = ReturnHaveTime();
    }

    private string ReturnHaveTime()
    {
        string str = string.Empty;
        try
        {
           // m_occupyTime is read as seconds: 3725 gives hours 1, minutes 2 and seconds 5, shown
           // as "01:02:05". Hours are not capped at 24, so 90000 shows "25:00:00".
           long m=m_recordItem.m_occupyTime/60/60;
           long fen = m_recordItem.m_occupyTime%3600/60;
           long second =m_recordItem.m_occupyTime%60;
           if (m < 10)
           {
               str = str +"0" + m.ToString();
           }
           else
           {
               str+= m.ToString();
           }
           str += ":";
           if (fen < 10)
           {
               str = str + "0" + fen.ToString();
           }
           else
           {
               str += fen.ToString();
           }
            str += ":";
            if (second < 10)
            {
                str = str + "0" + second.ToString();
            }
            else
            {
                str += second.ToString();
            }
        }
        catch(Exception )
        {
            Debug.Log("时间不对");
        }
        
        return str;
    }

    private string RetrunTimeStr(DateTime time)
    {
        // Time since the battle, measured against server time; only the largest nonzero unit is
        // shown.
        TimeSpan timer = ServerTimeSynch.GetServerTime() - time;
        int day =timer.Days;
        int hour =timer.Hours;
        int minite =timer.Minutes;
        int second =timer.Seconds;
        string dayStr = string.Empty;
        string hourStr = string.Empty;
        string miniteStr = string.Empty;
        string secondStr = string.Empty;
        dayStr = day.ToString();
        hourStr = hour < 10 ? "0" + hour.ToString() : hour.ToString();
        miniteStr = minite < 10 ? "0" + minite.ToString() : minite.ToString();
        secondStr = second < 10 ? "0" + second.ToString() : second.ToString();

        string str = string.Empty;
        // Whole days are checked first, so 1 day 5 hours shows the day string with 1. Hours are
        // zero-padded, so 3 hours gives "03".
        if (day > 0)
        {
            str= StrUtil.GetStr("{0}天前",dayStr);
            return str;
        }

        if (hour > 0)
        {
            str =StrUtil.GetStr("{0}小时前",hourStr);
            return str;
        }
        // Less than one minute is shown as one minute ago, never zero. A negative span from a
        // later battle date also lands here.
        if (minite <= 0)
        {
            str=StrUtil.GetStr("01分钟前");
        }
        else
        {
            str =StrUtil.GetStr("{0}分钟前", miniteStr);
        }
        return str;
    }

    private void SetState()
    {
        // Record states 1-5 map to item states 0-4; any other value leaves the sprite state as it
        // was.
        switch (m_recordItem.m_state)
        {
            case 1:
                m_itemEx.SetState(0, true, true);
                break;
            case 2:
                m_itemEx.SetState(1, true, true);
                break;
            case 3:
                m_itemEx.SetState(2, true, true);
                break;
            case 4:
                m_itemEx.SetState(3, true, true);
                break;
            case 5:
                m_itemEx.SetState(4, true, true);
                break;
            default:
                break;
        }
    }

    private void SetRewaed()
    {
        // Resize the grid before filling it so GetItem(rewardIndex) exists for every reward entry.
        m_reward.SetGroupItemCount(m_recordItem.m_rewardDic.Count);
        // The placeholder icon shows only when there are no rewards.
        if (m_recordItem.m_rewardDic.Count == 0)
        {
            m_iconGo.SetActive(true);
        }
        else
        {
            m_iconGo.SetActive(false);
        }
        int rewardIndex = 0;
        // Grid items are filled in dictionary enumeration order, each using the reward's key as
        // item id and its value as count.
        foreach (var item in m_recordItem.m_rewardDic)
        {
           UIMissionRewardData data= m_reward.GetItem<UIMissionRewardData>(rewardIndex);
           data.Init(item.Key, item.Value, true);
           rewardIndex++;
        }
    }
    #endregion

    #region 事件
    private void OnClickLook(UIItemEx ex)
    {
        NGUIManager.instance.mobaAgent.SendCheckPlayerInfo(m_recordItem.m_playerId,
            SummonerDataParse.RobotType.Arena);
    }
    #endregion
}
