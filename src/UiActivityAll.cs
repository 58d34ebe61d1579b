/*
 * Shows one event category button for a chosen day, with a marker counting how many of its tasks
 * are ready to claim.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiActivityAll : MonoBehaviour
{
    public UIItemEx m_itemEx;
    public UIItemEx m_flagEx;
    public UILabel m_name;
    public int m_eventId;
    private UISevensDaysPanel m_dayPanel;
    private SevenDaysData m_data;
    public UILabel m_numLable;
    private int m_count;
    /// <summary>
    /// 初始化里面信息
    /// </summary>
    public void Init(int eventId, int day,UISevensDaysPanel panel)
    {
        m_name.text = SevenDaysInfo.Name(eventId,day);
        m_eventId = eventId;
        m_data = panel.m_sevenData;

        // Counts tasks whose day has been reached and whose state is 2; tasks for later days are
        // skipped.
        List<SevenDaysInfo> m_godsItem = new List<SevenDaysInfo>(SevenDaysInfo.GetInfoEventList(eventId, day));
        if (m_godsItem != null)
        {
            int a = 0;
            List<SevenDaysInfo> infos = new List<SevenDaysInfo>();
            for (int i = 0; i < m_godsItem.Count; i++)
            {
                if (m_godsItem[i].jobsDay <= m_data.m_day)
                {
                    a = m_data.ReturnJobsState(m_godsItem[i].id);
                    if (a == 2)
                    {
                        infos.Add(m_godsItem[i]);
                    }
                }
            }
            UpdateNum(infos);
        }
    }

    private void UpdateNum(List<SevenDaysInfo> info)
    {
        m_count = info.Count;
        if (m_count > 0 )
        {
            // Marker state 0 when at least one task is claimable, otherwise state 1.
            m_flagEx.SetState(0);
            m_numLable.text = string.Empty;
        }
        else
        {
            m_flagEx.SetState(1);
        }
    }

    /// <summary>
    /// Called after a claim. While more than one remains the count drops, e.g. 2 becomes 1; at 1,
    /// or with the marker not in state 0, it switches to state 1.
    /// </summary>
    public void UpNum()
    {
        if (m_count > 1 && m_flagEx.m_curState == 0)
        {
            m_numLable.text = string.Empty;
            m_count -= 1;
        }
        else
        {
            m_flagEx.SetState(1);
        }

    }

}
