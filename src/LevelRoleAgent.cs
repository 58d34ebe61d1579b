/*
 * Holds one level's result state (play time, revive count, room) and routes server reward replies
 * to the registered reward panel. BeginLevel stores the room and resets revives, Revive counts
 * against the level's limit, and EndLevel records the time. GetStarLevel uses the server's star
 * value when present and otherwise derives it from time and revives. ReceiveInstanceReward turns
 * the server's hit and miss rewards into four "id,nums" strings and puts the hit at the clicked
 * card position.
 */
using UnityEngine;

/// <summary>
/// Server-supplied reward record; once assigned to mServerData, its start value replaces the
/// computed star level.
/// </summary>
public class ServerRewardData
{
    public string sceneid;
    public int start;
    public string freeitemid1;
    public string freeitemid2;
    public string freeitemid3;
    public string moneyitemid1;
    public string moneyitemid2;
    public string moneyitemid3;
    public string firstitemid;
}
/// <summary>
/// 关卡结算UIManager
/// </summary>
public class LevelRoleAgent
{
    public float m_playTime = 0;
    public int m_reviveCnt = 0;
    public bool m_isWin = false;
    private GameObject m_ui = null;
    public Room room;
    public ServerRewardData mServerData = null;

    /// <summary>
    /// 当前活动界面
    /// </summary>
    public UIPanelLevelRewardNew lastRewardPanel
    {
        get;
        protected set;
    }

    /// <summary>
    /// 注册结算界面
    /// </summary>
    /// <param name="ui"></param>
    public void RegisterRewardPanel(UIPanelLevelRewardNew ui)
    {
        // Only the most recently registered panel gets reward results; registering again replaces
        // the previous one.
        lastRewardPanel = ui;
    }
    /// <summary>
    /// 收到副本奖励
    /// </summary>
    /// <param name="jsonRoot"></param>
    /// <param name="clickindex">
    /// 翻牌的索引
    /// </param>
    public void ReceiveInstanceReward(JSONObject jsonRoot, byte clickindex)
    {
        // Reads the first hitReward entry and the first three missReward entries, each formatted
        // as "id,nums".
        JSONObject drawHit = jsonRoot.getJSONObject("randomReward");
        JSONArray drawHitReard = drawHit.getJSONArray("hitReward");//赞过的
        string drawHitRe = drawHitReard.getJSONObject(0).getString("id") + ","
                + drawHitReard.getJSONObject(0).getString("nums");
        // The hit reward is also queued as a main-city reminder; int.Parse throws if nums is not
        // an integer string.
        MainThread.instance.nguiManager.RrManagerAgent.AddRemindInMainCity(drawHitReard.getJSONObject(0).getString("id"), int.Parse(drawHitReard.getJSONObject(0).getString("nums")));

        JSONArray drawMissReward = drawHit.getJSONArray("missReward");//没赞过的
        string drawMissReward1 = drawMissReward.getJSONObject(0).getString("id") + ","
                + drawMissReward.getJSONObject(0).getString("nums");
        string drawMissReward2 = drawMissReward.getJSONObject(1).getString("id") + ","
                + drawMissReward.getJSONObject(1).getString("nums");
        string drawMissReward3 = drawMissReward.getJSONObject(2).getString("id") + ","
                + drawMissReward.getJSONObject(2).getString("nums");
        //服务端返回的序列号(字段为sn)
        int sn = drawHit.getInt("sn");
        // With no registered panel, the reply is still parsed and the reminder added, but nothing
        // is displayed.
        if(lastRewardPanel != null)
        {
            // The hit string is placed at the clicked index and the misses fill the other slots in
            // order; for example, clickindex 2 gives [miss1, miss2, hit, miss3].
            switch (clickindex)
            {
                case 0:
                    lastRewardPanel.ReceiveRewardResult(new string[] { drawHitRe, drawMissReward1, drawMissReward2, drawMissReward3 }, clickindex);
                    break;
                case 1:
                    lastRewardPanel.ReceiveRewardResult(new string[] { drawMissReward1, drawHitRe, drawMissReward2, drawMissReward3 }, clickindex);
                    break;
                case 2:
                    lastRewardPanel.ReceiveRewardResult(new string[] { drawMissReward1, drawMissReward2, drawHitRe, drawMissReward3 }, clickindex);
                    break;
                case 3:
                    lastRewardPanel.ReceiveRewardResult(new string[] { drawMissReward1, drawMissReward2, drawMissReward3, drawHitRe }, clickindex);
                    break;
                default:
                    Debuger.LogError("未知位置" + clickindex);
                    break;
            }
        }
    }
    /// <summary>
    /// 通关
    /// </summary>
    public void BeginLevel(Room room)
    {
        // Must be called before Revive, GetStarLevel or GetCurrentItemDrop, since those read
        // room.mMapLevelInfo.
        this.room = room;
        m_reviveCnt = 0;//复活计数
    }
    /// <summary>
    /// 通过时间
    /// </summary>
    /// <param name="playTime"></param>
    public void EndLevel(float playTime)
    {
        // This stored time is compared with the level's timePerfect in GetStarLevel.
        m_playTime = playTime;
    }
    /// <summary>
    /// 收到场景结算
    /// </summary>
    /// <param name="gold"></param>
    /// <param name="exp"></param>
    /// <param name="star"></param>
    public void ReceiveSceneReward(int gold, int exp, int star)
    {
        // Only -1 (failure) and -2 (cheating) show a hint; any other star value returns silently.
        if (star == -1)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("通关失败!"));
            return;
        }
        else if (star == -2)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("请勿作弊!"));
            return;
        }
    }
    /// <summary>
    /// 复活计数
    /// </summary>
    /// <returns></returns>
    public bool Revive()
    {
        // With a limit of 2, the first two calls return true and raise the count to 2, and the
        // third returns false.
        if (m_reviveCnt < room.mMapLevelInfo.revive)
        {
            m_reviveCnt++;
            return true;
        }
        return false;
    }


    public int GetStarLevel()
    {
        if (mServerData != null)
        {
            return mServerData.start;
        }
        // Starts at 3 and loses one for reaching timePerfect and one for any revive; for example,
        // a slow run with one revive gives 1.
        int star = 3;
        if (m_playTime >= room.mMapLevelInfo.timePerfect)//超过规定时间
        {
            star--;
        }
        if (m_reviveCnt > 0)//复活过
        {
            star--;
        }
        return star;
    }

    /// <summary>
    /// Returns null when the level's dropNormal key is not in the item manager's drop table.
    /// </summary>
    public ItemDrop GetCurrentItemDrop()
    {
        ItemDrop id = null;
        if (MainThread.instance.itemManager.itemDrops.ContainsKey(room.mMapLevelInfo.dropNormal))
        {
            id = MainThread.instance.itemManager.itemDrops[room.mMapLevelInfo.dropNormal];
        }
        return id;
    }
}
