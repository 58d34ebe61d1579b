/*
 * Decides whether the player holds enough items for a rune's next star. It finds the cost row
 * matching the rune's quality and current star, then checks each "itemId|count" entry against the
 * inventory count.
 */
using System;


public class RuneBoolUp
{
    public static bool CheckInfoItemEnough(string itemId)
    {
        if (itemId == "0"||itemId==string.Empty)
        {
            return false;
        }
        RuneNewData m_data = GameData.instance.summoner.runeNewData;
        int itemQuatiry = ItemQualityLoad.GetQualityIDByItemId(itemId);
        int curStar = m_data.RuneStar(itemId);
        RuneInfo starInfo = RuneInfo.GetByTwoVariable(itemQuatiry, curStar);
        if (starInfo==null)
        {
            return false;
        }
        // Entries that do not split into exactly two parts, or whose count is not an integer, are
        // skipped rather than failing the check; with "A|5" and 3 held, the method returns false.
        for (int i = 0; i < starInfo.m_necost_item.Length; i++)
        {
            string[] use_info = starInfo.m_necost_item[i].Split(new char[] { '|' });
            if (use_info.Length == 2)
            {
                int myNum = UIGetItemNum.GetitemNum(use_info[0]);
                int needNum;
                if (int.TryParse(use_info[1], out needNum))
                {
                    if (myNum < needNum)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }
}
