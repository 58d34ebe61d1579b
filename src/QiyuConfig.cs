/*
 * Loads the qiyu CSV tables into static lookups and picks the coffer boss row for the player's
 * progress. Init must run before any of these fields are read. It loads reward rows, then event
 * triggers, then drop bands, then boss rows, and the boss rows take their reward column count from
 * the drop bands already loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using Csv;

public class QiyuConfig
{
    public static Dictionary<string, QiyuRewardCfg> rewardCfgs = new Dictionary<string, QiyuRewardCfg>();
    public static Dictionary<int, QiyuEventTrigger> eventTriggers = new Dictionary<int, QiyuEventTrigger>();
    public static QiyuRewardCfg cofferRewardCfg;
    public static List<QiyuCofferDrop> cofferDrops = new List<QiyuCofferDrop>();
    public static List<QiyuBossPropMatch> cofferBossPropMatch = new List<QiyuBossPropMatch>();

    public static string BOSS_ID = "qiyu_coffer";
    public static string COFFER_ROOM_ID = "qiyuCoffer";
    public static int cofferLevelTime;

    public static void Init()
    {
        rewardCfgs.Clear();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/qiyu/qiyuReward.csv", ',');
        int x = 0;
        for (int y = 0; y < reader.getYCount(); y++)
        {
            x = 0;
            QiyuRewardCfg cfg = new QiyuRewardCfg();
            cfg.id = reader.getStr(y, x++);
            cfg.vip = reader.getStr(y, x++);
            cfg.type = reader.getInt(y, x++);
            cfg.roleId = reader.getStr(y, x++);
            cfg.itemId = reader.getStr(y, x++);
            cfg.fujiangId = reader.getStr(y, x++);
            cfg.count = reader.getInt(y, x++, 1);
            cfg.backItemId = reader.getStr(y, x++);
            cfg.backCount = reader.getInt(y, x++, 1);
            cfg.price = reader.getStr(y, x++);
            // A repeated id overwrites the earlier row. If several rows have type 2,
            // cofferRewardCfg keeps the last one.
            rewardCfgs[cfg.id] = cfg;
            if (cfg.type == 2)
            {
                cofferRewardCfg = cfg;
            }
        }

        eventTriggers.Clear();
        reader.LoadURL("Data/Config/qiyu/qiyuEventTrigger.csv", ',');
        for (int y = 0; y < reader.getYCount(); y++)
        {
            x = 0;
            QiyuEventTrigger cfg = new QiyuEventTrigger();
            cfg.id = reader.getStr(y, x++);
            cfg.type = reader.getInt(y, x++);
            cfg.tili = reader.getInt(y, x++);
            cfg.percent = reader.getInt(y, x++);
            cfg.onceCount = reader.getInt(y, x++);
            cfg.downCount = reader.getInt(y, x++);
            cfg.cdTime = reader.getInt(y, x++);
            cfg.sameCount = reader.getInt(y, x++);
            // Keyed by type so that IsOverTime can index by kind; a repeated type keeps its last
            // row.
            eventTriggers[cfg.type] = cfg;
        }

        cofferDrops.Clear();
        reader.LoadURL("Data/Config/qiyu/qiyuCofferDrop.csv", ',');
        QiyuCofferDrop lastDrop = null;
        for (int y = 0; y < reader.getYCount(); y++)
        {
            x = 0;
            QiyuCofferDrop cfg = new QiyuCofferDrop();
            // Each band starts where the previous one ended: bloodRight values 30, 60 and 100 give
            // (0,30], (30,60] and (60,100]. rewardIdx records the row number, which picks a reward
            // column.
            cfg.bloodLeft = lastDrop == null ? 0 : lastDrop.bloodRight;
            cfg.bloodRight = reader.getInt(y, x++);
            cfg.percent = reader.getInt(y, x++);
            cfg.limitTime = reader.getFloat(y, x++);
            cfg.effect = reader.getStr(y, x++);

            cfg.daiji = reader.getStr(y, x++);
            cfg.beiji = reader.getStr(y, x++);
            cfg.paobu = reader.getStr(y, x++);

            cfg.rewardIdx = y;
            cofferDrops.Add(cfg);
            lastDrop = cfg;
        }

        var roomInfo = MapLevelInfo.Get(COFFER_ROOM_ID);
        // Relies on MapLevelInfo already holding the COFFER_ROOM_ID room.
        cofferLevelTime = roomInfo.timeLimit;

        cofferBossPropMatch.Clear();
        reader.LoadURL("Data/Config/qiyu/qiyuCofferMonsterProp.csv", ',');
        for(int y = 0; y < reader.getYCount(); y ++)
        {
            x = 0;
            QiyuBossPropMatch cfg = new QiyuBossPropMatch();
            cfg.levelStart = reader.getInt(y, x ++, 0);
            cfg.attId = reader.getStr(y, x++);
            // Reads one reward column per drop band, so this table needs as many reward columns as
            // qiyuCofferDrop has rows.
            for(int j = 0; j < cofferDrops.Count; j ++)
            {
                cfg.rewards.Add(reader.getStr(y, x++));
            }
            cofferBossPropMatch.Add(cfg);
        }

        // Each levelEnd is the next row's levelStart, and the last row runs to int.MaxValue:
        // starts 0, 20 and 50 give [0,20), [20,50) and [50,MaxValue). Rows must be sorted by
        // levelStart for the ranges to follow in order.
        for(int i = 0; i < cofferBossPropMatch.Count; i ++)
        {
            if(i == cofferBossPropMatch.Count - 1)
            {
                cofferBossPropMatch[i].levelEnd = int.MaxValue;
            } 
            else
            {
                cofferBossPropMatch[i].levelEnd = cofferBossPropMatch[i + 1].levelStart;
            }
        }
    }

    /// <summary>
    /// An unparsable level counts as 0. A level below every levelStart falls back to the first row,
    /// and an empty table makes that fallback throw ArgumentOutOfRangeException.
    /// </summary>
    public static QiyuBossPropMatch GetMonsterProp()
    {
        string lastLevel = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(true);
        int level;
        if (!int.TryParse(lastLevel, out level))
        {
            Debuger.ErrorLog("失败界面解析最高关卡出错");
            level = 0;
        }
        foreach(var cfg in cofferBossPropMatch)
        {
            if(level >= cfg.levelStart && level < cfg.levelEnd)
            {
                return cfg;
            }
        }
        return cofferBossPropMatch[0];
    }
}
