/*
 * Shows one line of a result summary: the dan rank number plus a UIItemEx state chosen from the
 * data's type, change and success flag.
 */
using UnityEngine;
using System;

public class UIArenaOverChage : MonoBehaviour
{
    //当前排名小于你之前排名＝每天奖励，如果小于你当前排名＝特殊奖励
    public UIItemEx m_nowState;

    public UILabel m_danRank;

    public UILabel m_change;

    public void Init(ArenaOverChageData overData)
    {
        if(overData == null)
        {
            return;
        }
        m_danRank.text = overData.danRankNum.ToString();
        // Type 1: a change of 0 gives state 2, a rise gives state 0, and a drop gives state 1. The
        // change label shows the absolute value, so -3 is shown as 3. Type 2: success gives state
        // 3, failure gives state 4. Any other type leaves the state as it was.
        if(overData.type == 1)
        {
            if(overData.chageNum == 0)
            {
                m_nowState.SetState(2, true, true);
            }
            else if (overData.chageNum > 0)
            {
                m_nowState.SetState(0, true, true);
                m_change.text = overData.chageNum.ToString();
            }
            else
            {
                m_nowState.SetState(1, true, true);
                m_change.text = Math.Abs(overData.chageNum).ToString();
            }
        }
        else if(overData.type == 2)
        {
            if(overData.isScuccess)
            {
                m_nowState.SetState(3, true, true);
            }
            else
            {
                m_nowState.SetState(4, true, true);
            }
        }



    }



}

/// <summary>
/// Input for UIArenaOverChage.Init. chageNum is signed, and isScuccess is read only when type is 2.
/// </summary>
public class ArenaOverChageData
{
    public int danRankNum;
    public int chageNum;
    public bool isScuccess;
    /// <summary>
    /// 1每天奖励，2 赛季奖励
    /// </summary>
    public int type;
}
