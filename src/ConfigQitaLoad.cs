/*
 * Reads the miscellaneous settings table, keeps every row in configQitaDic under its id, and
 * copies the values of known ids into static fields or into switches on FenroTroSDK and
 * iOSPushManager. Callers must run Init before reading these statics, which otherwise hold their
 * declared defaults. Each Init clears both dictionaries, but any other field keeps its last value
 * when its id is missing from the table. After the settings loop, the same reader loads the bounty
 * mission table and parses one fixed cell as the mission refresh time.
 */
using System.Collections.Generic;
using System;
using Csv;

public class ConfigQitaLoad {

    public static Dictionary<string, string> firstGiftGetDic = new Dictionary<string, string>();
    public static Dictionary<string, ConfigQita> configQitaDic = new Dictionary<string, ConfigQita>();
    /// <summary>
    /// Stays 100 until Init reads Play:changeNameNeedGold, and 100 is also passed to the parse call
    /// there.
    /// </summary>
    public static int ChangeNameNeedGold = 100; //修改昵称需要的货币数量
    public static string shopItemShowId; // 商店推荐物品ID
    public static int chatLevelLimit; // 聊天限制
    public static int chatShieldNumLimit; // 聊天限制
    public static CronTime shopRefreshTime; // 商店刷新时间
    public static CronTime missionRefreshTime; // 悬赏任务 // 刷新时间
    public static CronTime mobaRefreshTime; // MOBA 周刷新时间

    public static int mobaMaxRank = 10000;//MOBA CSV表的最高排名
    public static int WarStudioQiangduoHour = 4;  // 讨伐boss 排行榜4小时刷新一次
    public const string JoinUnionKey = "Chat:joinUnion";
    public static string JoinUnionContent = string.Empty;

#region ios 审核
    public static bool iOSGiftCodeIsOpen = false;

    public static string AppURLios = string.Empty;
    public static string AppURLandroid = string.Empty;
#endregion
    public static void Init()
    {
        CsvReader csvReader = new CsvReader();
        csvReader.LoadURL("Data/Config/xunbao/Config_qita.csv", ',', false, true);
        firstGiftGetDic.Clear();
        configQitaDic.Clear();
        for (int i = 0; i < csvReader.getYCount(); i++)
        {
            int xIndex = 0;
            ConfigQita config = new ConfigQita();
            // The first two columns are skipped, so id comes from column 2 and content from column
            // 3.
            xIndex += 2;
            config.id = csvReader.getStr(i, xIndex++);
            config.content = csvReader.getStr(i, xIndex++);
            if (config.id == "Store:FirstGift")
            {
                // Content is a list of entries split by '|', each split by ',' into key and value:
                // "a,1|b,2" gives a→1 and b→2. An entry with no comma makes value[1] throw
                // IndexOutOfRangeException, and a repeated key makes Add throw ArgumentException.
                string[] values = config.content.Split('|');
                foreach (string str in values)
                {
                    string[] value = str.Split(',');
                    firstGiftGetDic.Add(value[0], value[1]);
                }
            }
            else if (config.id == "Store:ShopItemShow")
            {
                shopItemShowId = config.content;
            }
            else if (config.id == "Chat:levelLimit")
            {
                int temp = -1;
                // On a parse failure the field keeps its earlier value and only an error is
                // logged.
                if(int.TryParse(config.content, out temp))
                {
                    chatLevelLimit = temp;
                }
                else
                {
                    Debuger.LogError("Config_qita.csv表聊天等级限制列配置数据格式有误");
                }
            }
            else if (config.id == "Chat:blackLimit")
            {
                int temp = -1;
                if(int.TryParse(config.content, out temp))
                {
                    chatShieldNumLimit = temp;
                }
                else
                {
                    Debuger.LogError("Config_qita.csv表聊天屏蔽名单限制列配置数据格式有误");
                }
            }
            else if (config.id == "Store:refTime")
            {
                shopRefreshTime = StringUtils.ParseCron(config.content);
            }
            else if(config.id == "Play:changeNameNeedGold")  //修改昵称需要的货币数量
            {
                ChangeNameNeedGold = Csv.Util.IntParse(config.content, 100);
            }
            else if (config.id == "Moba:maxRank")
            {
                // TryParse sets its out argument to 0 when it fails, so the field must be set
                // back: content "abc" first leaves 0, then 10000.
                if (!int.TryParse(config.content, out mobaMaxRank))
                {
                    mobaMaxRank = 10000;
                }
            }
            else if (config.id == "Boss:refHour")
            {
                // Same reset as for the MOBA rank; without it a failed parse would leave 0 hours.
                if (!int.TryParse(config.content, out WarStudioQiangduoHour))
                {
                    WarStudioQiangduoHour = 4;
                }
            }
            else if (config.id == "Moba:mobaWeekFreshen")
            {
                mobaRefreshTime = StringUtils.ParseCron(config.content);
            }
            else if (config.id == JoinUnionKey)
            {
                JoinUnionContent = config.content;
            }
            else if (config.id == "FacebookActivity:isOpen")
            {
                // Only the exact text "1" turns this on; "true", " 1" or an empty cell turn it
                // off.
                if (config.content == "1")
                {
                    FenroTroSDK.IsFacebookActionOpen = true;
                }
                else
                {
                    FenroTroSDK.IsFacebookActionOpen = false;
                }

            }
            else if (config.id == "LocalPush:isOpen")
            {
                if (config.content == "1")
                {
                    iOSPushManager.HasAddLocalPush = true;
                }
                else
                {
                    iOSPushManager.HasAddLocalPush = false;
                }
            }
            else if(config.id == "iOSGiftCode:isOpen")
            {
                // Reset first, so any content other than "1" leaves the gift code switch off.
                iOSGiftCodeIsOpen = false;
                if(config.content == "1")
                {
                    iOSGiftCodeIsOpen = true;
                }
            }
            else if(config.id == "appURL_ios")
            {
                AppURLios = config.content;
            }
            else if(config.id == "appURL_android")
            {
                AppURLandroid = config.content;
            }
            // Every row is stored, including the ones handled above; a repeated id makes Add throw
            // ArgumentException, which ends Init before the mission refresh time is read.
            configQitaDic.Add(config.id, config);
        }

        // The reader is reloaded in place with the mission table; the cell indexes are fixed, so
        // that table must keep its cron text at row index 10, column index 3.
        csvReader.LoadURL("Data/Config/BountyMission.csv", ',', false, true);
        missionRefreshTime = StringUtils.ParseCron(csvReader.getStr(10, 3)); // 清除悬赏任务每日刷新的时间
    }
}

public class ConfigQita
{
    public string id;
    public string content;
}
