/*
 * Fills one row of the rank fight history from a LogInformation entry: opponent level, name, head
 * icon, dan sprite, elapsed time and a result state with any rank change. Clicking the row asks
 * the moba agent for the opponent's player info.
 */
using UnityEngine;

using System;
using JALVIVO;

public class UIRankHistoryOne:MonoBehaviour
{
    public UILabel m_upNum;
    public UILabel m_downNum;
    public UILabel m_levelLabel;
    public UILabel m_nameLabel;
    public UILabel m_timeLabel;

    public UISprite m_danSpr;
    public UISprite m_headSpr;
    public UIItemEx m_nowEx;
    UIRankFightHitoryPanel.LogInformation m_oneInfo;

    public void Init(UIRankFightHitoryPanel.LogInformation oneInfo)
    {
        m_oneInfo = oneInfo;
        // Both rank labels are cleared first because SetState writes at most one of them, and only
        // for some outcomes.
        m_upNum.text = string.Empty;
        m_downNum.text = string.Empty;
        m_nowEx.AddClick(OnClickToLook);
        m_levelLabel.text = m_oneInfo.level.ToString();
        m_nameLabel.text = m_oneInfo.parterName;
        m_headSpr.spriteName = SummonerHeadPictrue.GetHeadPictureName(m_oneInfo.icon);
        UIArenaGameInfo.DanReward info = UIArenaGameInfo.GetInfoById(m_oneInfo.gradeId.ToString());
        // The dan sprite is set only when the grade id is found; otherwise it keeps whatever it
        // showed before.
        if (info != null)
        {
            UIHelper.SetUISpriteAtlas(m_danSpr, info.littleSprId);
        }
        SetTime();
        SetState();
    }

    void SetTime()
    {
        // Elapsed time is measured against the server clock, not the device clock.
        TimeSpan ts2 = ServerTimeSynch.GetServerTime() - m_oneInfo.lastDate;
        int day = ts2.Days;
        int hour = ts2.Hours;
        int minute = ts2.Minutes;
        int second = ts2.Seconds;

        string dayStr = string.Empty;
        string hourStr = string.Empty;
        string minuteStr = string.Empty;
        string secondStr = string.Empty;

        dayStr = day.ToString();  
        // Hours and minutes are padded to two digits, days are not. Example: 3 hours gives 03, 12
        // days gives 12.
        hourStr = hour < 10 ? "0" + hour.ToString() : hour.ToString();
        minuteStr = minute < 10 ? "0" + minute.ToString() : minute.ToString();
        secondStr = second < 10 ? "0" + second.ToString() : second.ToString();

        string str = string.Empty;
        // Only the largest non-zero unit is shown: 1 day 5 hours shows as one day, and 0 hours 25
        // minutes shows 25 minutes.
        if(day>0)
        {
            str = StrUtil.GetStr("{0}天前", dayStr);
        }
        else if (hour > 0)
        {
            str = StrUtil.GetStr("{0}小时前", hourStr);
        }
        else
        {
            // Anything under one full minute, including any negative span from a lastDate ahead of
            // server time, is shown as one minute.
            if (minute <= 0)
            {
                str = StrUtil.GetStr("01分钟前");
            }
            else
            {
                str = StrUtil.GetStr("{0}分钟前", minuteStr);
            }
        }
        m_timeLabel.text = str;
    }

    void SetState()
    {
        // Types other than 1 and 2 leave m_nowEx's state untouched.
        if(m_oneInfo.type ==1)//竞技场
        {
            if(m_oneInfo.beAttack)//被挑战
            {
                if(m_oneInfo.IsSuccess)
                {
                    m_nowEx.SetState(4, true);//成功
                }
                else
                {
                    m_nowEx.SetState(1,true);//降低排名

                    // A lost defence shows the drop as newRank minus oldRank. Example: old 4, new
                    // 9 shows 5.
                    m_downNum.text = (m_oneInfo.newRank - m_oneInfo.oldRank).ToString();
                }
            }
            else//主动方
            {
                if(m_oneInfo.IsSuccess)
                {
                    // A winning attacker can keep the same rank (rankGain 0). State 6 then shows no
                    // number. Old 10 and new 4 shows 6 in the up label.
                    int rankGain = m_oneInfo.oldRank - m_oneInfo.newRank;
                    if (rankGain == 0)
                    {
                        m_nowEx.SetState(6, true);
                    }
                    else
                    {
                        m_nowEx.SetState(0, true);//提高排名
                        m_upNum.text = (m_oneInfo.oldRank - m_oneInfo.newRank).ToString();
                    }
                }
                else
                {
                    m_nowEx.SetState(3,true);//失败
                }
            }
        }
        else if(m_oneInfo.type ==2)//跨服
        {
            // Cross-server rows never fill either rank label, whatever the outcome.
            if(m_oneInfo.beAttack)
            {
                if(m_oneInfo.IsSuccess)
                {
                    m_nowEx.SetState(4, true);//成功
                }
                else
                {
                    m_nowEx.SetState(5,true);//失败不提示排名
                }
            }
            else
            {
                if(m_oneInfo.IsSuccess)
                {
                    m_nowEx.SetState(2,true);//成功不提示
                }
                else
                {
                    m_nowEx.SetState(3,true);//失败
                }
            }
        }
    }

    /// <summary>
    /// Sends parterId with the arena robot type, whatever the row's type.
    /// </summary>
    void OnClickToLook(UIItemEx ex)
    {      
        //打开玩家征信界面
        NGUIManager.instance.mobaAgent.SendCheckPlayerInfo(m_oneInfo.parterId, SummonerDataParse.RobotType.Arena);
    }
}
