/*
 * Expands one friend's JSON record into one gift entry per timestamp in its giftTime array. Each
 * entry copies the friend's id, name, icon id, level and fight value, and keeps its timestamp both
 * as raw ticks and as a DateTime from UIHelper.JavaTicks2DateTime.
 */
using System;
using System.Collections.Generic;

public class FriendDataGift : FriendDataBase
{
    //领取时间，ticks
    public long m_giftTime;
    //真实时间
    public DateTime m_giftDate;

    public FriendDataGift()
    {

    }
    public static List<FriendDataGift> ParseJsonList(JSONObject jObj)
    {
        JSONArray jGift = jObj.getJSONArray("giftTime");
        List<FriendDataGift> giftList = null;
        // An empty giftTime array returns null rather than an empty list, so callers must check
        // for null before iterating.
        if (jGift.length() > 0)
        {
            long id = jObj.getLong("id");
            string name = jObj.getString("name");
            string icon = jObj.getString("iconId");
            int level = jObj.getInt("level");
            int prower = jObj.getInt("fight");

            giftList = new List<FriendDataGift>();

            // For example, a giftTime array of three timestamps yields three entries with
            // identical friend fields and different times.
            for (int i = 0; i < jGift.length(); i++)
            {
                long time = jGift.getLong(i);
                var giftData = new FriendDataGift();
                giftData.m_uuid = id;
                giftData.m_name = name;
                giftData.m_faceIcon = icon;
                giftData.m_level = level;
                giftData.m_prower = prower;

                giftData.m_giftTime = time;
                giftData.m_giftDate = UIHelper.JavaTicks2DateTime(time);

                giftList.Add(giftData);
            }
        }
        return giftList;
    }
}
