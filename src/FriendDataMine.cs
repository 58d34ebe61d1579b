/*
 * Parses one entry of the player's own friend list: the base fields, online state, last login time
 * converted to a DateTime, and the gift state with its availability flag.
 */
using System;

public class FriendDataMine : FriendDataBase
{
    //离线时间，ticks
    public long m_offLineTime;
    //真实时间
    public DateTime m_offLineDate;

    //是否离线
    public bool m_isOffLine;

    public int m_giftState;
    public bool m_hasGift;

    public FriendDataMine()
    {

    }
    public override void ParseJsonData(JSONObject jObj)
    {
        base.ParseJsonData(jObj);
        // The offline flag is stored as the inverse of the server's onLine value.
        m_isOffLine = !jObj.getBoolean("onLine");
        m_offLineTime = jObj.getLong("loginTime");
        m_offLineDate = UIHelper.JavaTicks2DateTime(m_offLineTime);

        // 获取的是0，可领取 1：已领取 2：已赠送
        m_giftState = jObj.getInt("giftState");
        // State 1, state 2 and any other value all clear m_hasGift.
        if (m_giftState == 0)
        {
            m_hasGift = true;
        }
        else
        {
            m_hasGift = false;
        }
    }
}
