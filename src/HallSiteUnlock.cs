/*
 * Keeps the summoner levels that open the extra hall hero slots, read from a config table, and
 * turns the summoner's level into a usable slot count.
 */
using UnityEngine;
using System.Collections.Generic;
using Csv;

public class HallSiteUnlock
{
   public static List<int> idList = new List<int>();
   
    public static void LoadCSV()//从配表得到解锁位置的等级
    {

        idList.Clear();

        CsvReader csv = new CsvReader();
        csv.LoadURL("Data/Config/Guide_Player.csv", ',', false, true);

        int yPos = 3;
        // Takes at most two values, one for each index below both getYCount and 2, each read at
        // position 3.
        for (int i = 0; i < csv.getYCount() && i < 2; ++i)
        {
            idList.Add(csv.getInt(i, yPos, 0));
        }
    }

    /// <summary>
    /// 更据等级返回英雄个数
    /// </summary>
    /// <returns></returns>
    public static int HeroCountMax()
    {
        int level = (int)GameData.instance.summoner.level;

        int count = 3;

        // Each threshold above the current level takes one slot off the base of three. With
        // thresholds 10 and 20 and summoner level 15, the result is 2.
        for(int i=0;i<idList.Count;i++)
        {
            if(level<idList[i])
            {
                count--;
            }
            else
            {
                continue;
            }
        }

        return count;
    }

    /// <summary>
    /// 通过索引得到
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    public static int GetOpenLv(int idx)
    {
        // Index 0 is the slot that needs no level. Index n maps to idList[n-1], and an index past
        // the list logs an error and returns 0.
        if (idx == 0) return 0;

        if (idx > idList.Count)
        {
            Debuger.LogError("没有找到 英雄对应索引:" + idx);
            return 0;
        }

        return idList[idx - 1];
    }

    
}
