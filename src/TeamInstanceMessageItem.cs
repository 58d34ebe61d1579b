/*
 * Turns one published-team notice into a chat row. TeamInstanceMesageData carries the instance,
 * publish time and founder. init writes the message, time and founder icon, then binds the join
 * button. Clicking asks the server for that founder's team through TeamAgent.showTeam instead of
 * joining directly.
 */
using System;
using UnityEngine;

public class TeamInstanceMesageData
{
    public string instanceID;
    /// <summary>
    /// init reads this value as DateTime ticks.
    /// </summary>
    public long publishTime;
    public long founderId;
    public string founderName;
    public string founderIcon; //头像ID
}

public class TeamInstanceMessageItem : MonoBehaviour
{
    public UILabel m_lblMessage;
    public UILabel m_lblTime;
    public UIButton m_btnJoin;
    public UISprite m_sreIcon;

    public long founderId { get; private set; } //队长的ID

    public void init(TeamInstanceMesageData data) {
        this.founderId = data.founderId;

        string instanceID = data.instanceID;
        if (m_lblMessage != null) {
            string instanceName = string.Empty;
            MapLevelInfo mapInfo = MapLevelInfo.Get(instanceID);
            if (mapInfo != null) {
                instanceName = mapInfo.levelName;
            }
            // With no team config, the message shows 0-0 as the level range.
            int openLevel = 0;
            int recommendLevel = 0;
            ConfigTeam.TeamInstance teamLevelInfo = ConfigTeam.instance.getTeamInstance(instanceID);
            if (teamLevelInfo != null) {
                openLevel = teamLevelInfo.openLevel;
                recommendLevel = teamLevelInfo.commendatoryLevel;
            }

            m_lblMessage.text = StrUtil.GetStr("[u][34e3c1]{0}[/u][ffffff]发布了队伍【{1}】（{2}-{3}级）", data.founderName, instanceName, openLevel, recommendLevel);
        }
        if (m_lblTime != null) {
            DateTime dateTime = new DateTime(data.publishTime);
            // Shows the hour and a two-digit minute, so 9:05 becomes [9:05].
            m_lblTime.text = string.Format("[{0}:{1:00}]", dateTime.Hour, dateTime.Minute);
        }
        if (m_sreIcon != null) {
            string iconName = SummonerHeadPictrue.GetHeadPictureName(data.founderIcon, 0);
            if (!string.IsNullOrEmpty(iconName)) {
                UIHelper.SetUISpriteTexture(m_sreIcon, iconName, false, null);
            }
        }
        if (m_btnJoin != null) {
            EventDelegate.Set(this.m_btnJoin.onClick, this.onClickJoin);
        }
    }

    private void onClickJoin() {
        //请求队伍信息
        TeamAgent.showTeam(founderId);
    }
}
