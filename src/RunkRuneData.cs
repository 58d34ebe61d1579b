/*
 * Builds the rules text for the ladder panel and the cross-server panel. Each builder fills the
 * format string of a RulesDesData entry (id 4 or 15) with the player's info and with rows read
 * from the reward tables. ReturnStr reads the dan and weekly tables in UIArenaGameInfo, and
 * ReturnCrossStr reads the day and week lists in uiCrossFightInfo. ReturnReward turns a reward id
 * into a run of icon-and-count entries. GetRange turns a pair of rank bounds into a localized rank
 * label. Table rows are each formatted as "#r" plus indent plus newline, then joined in iteration
 * order.
 */
using System.Collections.Generic;
public class RunkRuneData
{
    #region 天梯活动说明组合

    /// <summary>
    /// 天梯活动说明组合
    /// </summary>
    public static string ReturnStr(UIArenaGamePanel.RankingInformation info)
    {
        string str = string.Empty;

        // The dan is looked up by arenaLevel as a string id. An unknown level returns empty text,
        // and no rule lookup is made.
        UIArenaGameInfo.DanReward dan = UIArenaGameInfo.GetInfoById(info.arenaLevel.ToString());
        if (dan == null)
        {
            return str;
        }
        // Rule entry "4" holds the format string. Its placeholders {0} to {10} are filled at the
        // end in argument order, so reordering the arguments changes the text.
        RulesDesData temp = RulesDesData.GetRuleInfo(4.ToString());
        string state = string.Empty;
        // A canFightGrade of 0 adds no condition line. Any other value is inserted into the
        // rank_rule_01 template.
        if (dan.canFightGrade != 0)
        {
            state += string.Format(ClientCodeMessage.GetText("rank_rule_01"), dan.canFightGrade);
        }

        UIArenaGameInfo.DanReward maxDanRecord = UIArenaGameInfo.GetInfoById(info.danMax.ToString());
        if (maxDanRecord == null)
        {
            // If danMax is not in the table, an empty DanReward is used. Its name is then null,
            // and string.Format prints that as empty text.
            maxDanRecord = new UIArenaGameInfo.DanReward();
        }

        // Passing length 0 makes ReturnReward put no indent before the first item.
        string reward = ReturnReward(dan.everyDayRewardId, 0);
        // The weekly reward is chosen from the player's dan and placeForGrade. If no row matches,
        // the id is empty, and ReturnReward renders its localized "none" text.
        string weekReward = ReturnReward(UIArenaGameInfo.RetrunRewardId(info.arenaLevel.ToString(), info.placeForGrade));
        // The next dan is assumed to have id arenaLevel + 1. At the top dan that lookup fails, and
        // the next-reward part stays empty.
        UIArenaGameInfo.DanReward nextdan = UIArenaGameInfo.GetInfoById((info.arenaLevel + 1).ToString());
        string nextReward = string.Empty;
        if (nextdan != null)
        {
            nextReward += string.Format(ClientCodeMessage.GetText("rank_rule_06"), nextdan.name);
            nextReward += ReturnReward(nextdan.firstRewardId);
        }
        string danWeekRank = string.Empty;

        string[] danWeekArr = new string[UIArenaGameInfo.m_danRewardDic.Count];
        int count = 0;
        // m_danRewardDic is ordered by SortList, numerically descending, so the highest dan is
        // listed first; for example ids "1", "2", "10" come out as 10, 2, 1.
        foreach (KeyValuePair<string, UIArenaGameInfo.DanReward> item in UIArenaGameInfo.m_danRewardDic)
        {
            danWeekArr[count] = string.Format("#r    {0} {1}\n", UIHelper.LimitLength(item.Value.name, 120), UIHelper.GetSymbolTextByRewardId(item.Value.everyDayRewardId));
            count++;
        }
        danWeekRank = string.Join(string.Empty, danWeekArr);

        string weekNumber = string.Empty;
        string[] danNumberAr = new string[UIArenaGameInfo.m_weekRewardList.Count];
        for (int i = 0; i < UIArenaGameInfo.m_weekRewardList.Count; i++)
        {
            UIArenaGameInfo.DanReward temp2 = UIArenaGameInfo.GetInfoById(UIArenaGameInfo.m_weekRewardList[i].danId.ToString());
            // Each weekly row is the dan name plus its rank range, cut to 120 by LimitLength,
            // followed by the reward symbols.
            danNumberAr[i] = string.Format("#r    {0} {1}\n", UIHelper.LimitLength(temp2.name + GetRange(UIArenaGameInfo.m_weekRewardList[i].downLimit, UIArenaGameInfo.m_weekRewardList[i].upLimit), 120), UIHelper.GetSymbolTextByRewardId(UIArenaGameInfo.m_weekRewardList[i].weekReward));
        }
        weekNumber = string.Join(string.Empty, danNumberAr);
        // Argument order: dan name, place, condition, best dan name, best rank, daily reward,
        // weekly reward, next-dan reward, fight limit, dan table, weekly table.
        str = string.Format(temp.m_des, dan.name, info.placeForGrade, state, maxDanRecord.name, info.rankMax, reward, weekReward, nextReward, info.rankFightLimit, danWeekRank, weekNumber);
        return str;
    }

    #endregion

    #region 跨服说明

    public static string ReturnCrossStr(UIPanelCross.CrossInfo info)
    {
        string str = string.Empty;
        RulesDesData temp = RulesDesData.GetRuleInfo(15.ToString());

        // The cross rows have an empty label. The day and week rewards are both picked by the
        // player's current rankNum.
        string reward = string.Format("  {0} {1}\n", UIHelper.LimitLength(string.Empty, 0), UIHelper.GetSymbolTextByRewardId(uiCrossFightInfo.ReturnDayReward(info.rankNum)));
        string weekReward = string.Format("  {0} {1}\n", UIHelper.LimitLength(string.Empty, 0), UIHelper.GetSymbolTextByRewardId(uiCrossFightInfo.ReturnWeekReward(info.rankNum)));

        string dayList = string.Empty;
        string[] dayArr = new string[uiCrossFightInfo.m_crossDayList.Count];
        for (int i = 0; i < uiCrossFightInfo.m_crossDayList.Count; i++)
        {
            dayArr[i] = string.Format("#r    {0} {1}\n", UIHelper.LimitLength(GetRange(uiCrossFightInfo.m_crossDayList[i].m_downNum, uiCrossFightInfo.m_crossDayList[i].m_upNum), 120), UIHelper.GetSymbolTextByRewardId(uiCrossFightInfo.m_crossDayList[i].m_rewardId));
        }
        dayList = string.Join(string.Empty, dayArr);

        string weekList = string.Empty;
        string[] weekArr = new string[uiCrossFightInfo.m_crossWeekList.Count];
        for (int i = 0; i < uiCrossFightInfo.m_crossWeekList.Count; i++)
        {
            weekArr[i] = string.Format("#r    {0} {1}\n", UIHelper.LimitLength(GetRange(uiCrossFightInfo.m_crossWeekList[i].m_downNum, uiCrossFightInfo.m_crossWeekList[i].m_upNum), 120), UIHelper.GetSymbolTextByRewardId(uiCrossFightInfo.m_crossWeekList[i].m_rewardId));
        }
        weekList = string.Join(string.Empty, weekArr);

        string rank = string.Empty;
        // A rankNum of zero or below means the player is unranked, so a localized label is shown
        // instead of a number.
        if (info.rankNum <= 0)
            rank = StrUtil.GetStr("未上榜");
        else
            rank = info.rankNum.ToString();
        // Rule "15" placeholders, in order: rank, day reward, week reward, day table, week table.
        str = string.Format(temp.m_des, rank, reward, weekReward, dayList, weekList);
        return str;
    }
    #endregion

    #region 解析奖励列表

    /// <summary>
    /// 组合奖励
    /// </summary>
    /// <param name="rewardId"></param>
    /// <returns></returns>
    private static string ReturnReward(string rewardId, int length = 0)
    {
        // An empty id returns the localized "none" text. An id that is unknown to RewardData
        // returns an empty string instead.
        if (rewardId == string.Empty)
            return StrUtil.GetStr("无");
        string str = string.Empty;
        string temp = "             ";
        string temp2 = "    ";
        RewardData.Reward reward = RewardData.GetRewardByID(rewardId);
        if (reward == null)
        {
            return str;
        }
        // Widens the trim: 7 becomes 8, 8 becomes 9, 9 becomes 11, and other values stay as they
        // are.
        switch (length)
        {
            case 7:
                length++;
                break;
            case 8:
                length++;
                break;
            case 9:
                length = length + 2;
                break;
            default:
                break;
        }

        List<RewardData.ItemData> items = reward.itemsList;
        for (int i = 0; i < items.Count; i++)
        {
            // The first item drops `length` spaces from the 13-space indent; for example 7 becomes
            // 8, leaving 5 spaces. With length 0 the first item gets no indent, and every later
            // item gets five spaces.
            if (length != 0 && i == 0)
            {
                for (int j = 0; j < length; j++)
                {
                    temp = temp.Remove(temp.Length - 1);
                }
            }
            else if (i != 0)
            {
                temp = "     ";
            }
            else if (i == 0 && length == 0)
            {
                temp = string.Empty;
            }
            // A four-digit count narrows the trailing gap from four spaces to two. The gap stays
            // at two for all later items.
            if (items[i].itemCnt.ToString().Length == 4)
            {
                temp2 = "  ";
            }
            // The indent and the gap wrap the rank_rule_04 template, which receives the item's
            // small icon as {0} and its count as {1}.
            str += string.Format(temp + ClientCodeMessage.GetText("rank_rule_04")
                + temp2, items[i].itemData.smallIcon, items[i].itemCnt);
        }
        return str;
    }

    private static string GetRange(int left, int right)
    {
        // If both bounds are equal and positive, one rank is shown. If both are negative, the
        // label is empty. A negative right with a positive left means "left and below". Anything
        // else becomes a range; for example (4, 10) gives ranks 4 to 10.
        if (left == right && left > 0 && right > 0)
            return StrUtil.GetStr("第{0}名", left);
        else if (right < 0 && left < 0)
            return StrUtil.GetStr("");
        else if (right < 0 && left > 0)
            return StrUtil.GetStr("第{0}名以下", left);
        else
            return StrUtil.GetStr("第{0}-{1}名", left, right);
    }
    #endregion
}
