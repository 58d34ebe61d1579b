/*
 * Loads boss difficulty rows from a CSV into a static array and answers lookups by boss type and
 * difficulty level. Each row fills one UIWarStudioBossDifficultyInfoData in fixed column order,
 * and its comma-separated open dates are turned into integers as the row is read.
 */
using System;
using Csv;

public class UIWarStudioDifficultyCfg
{
    /// <summary>
    /// Starts empty, so a lookup before Init finds nothing and returns null.
    /// </summary>
    private static UIWarStudioBossDifficultyInfoData[] diffCfgDatas = new UIWarStudioBossDifficultyInfoData[]{};
    public static void Init()
    {
        CsvReader _reader;
        _reader = new CsvReader();
        _reader.LoadURL("Data/Config/BossDiffCfg.csv", ',');

        int rowCount = _reader.getYCount();
        diffCfgDatas = new UIWarStudioBossDifficultyInfoData[rowCount];

        for(int i =0; i< rowCount; ++i)
        {
            UIWarStudioBossDifficultyInfoData _info = new UIWarStudioBossDifficultyInfoData();
            int colIndex = 0;
            _info.id = _reader.getInt(i, colIndex++, 0);
            _info.type = _reader.getInt(i, colIndex++, 0);

            // The raw type number is kept alongside its enum form, which the lookup compares.
            _info.bossType = (WarStudioBossType)_info.type;

            _info.desc = _reader.getStr(i, colIndex++);
            _info.difficulty = _reader.getInt(i, colIndex++, 0);
            _info.max_fight_count = _reader.getInt(i, colIndex++, 0);
            _info.roomId = _reader.getStr(i, colIndex++);
            _info.limitLvl = _reader.getInt(i, colIndex++, 0);
            _info.limitTime = _reader.getInt(i, colIndex++, 0);
            _info.openDate = _reader.getStr(i, colIndex++);
            _info.InitOpenDays();

            diffCfgDatas[i] = _info; 
        }
    }

    //根据难度和类型获取难度数据
    public static UIWarStudioBossDifficultyInfoData GetCfgBossDiffData(WarStudioBossType bossType,int diff)
    {
        // Linear scan; the first row matching both type and difficulty wins.
        foreach(UIWarStudioBossDifficultyInfoData _itemData in diffCfgDatas)
        {
            if(_itemData.bossType == bossType && _itemData.difficulty == diff)
            {
                return _itemData;
            }
        }

        return null;
    }
}


public class UIWarStudioBossDifficultyInfoData
{
    //ID
    public int id;
    //类型关联AC_Activity表的Type
    public int type;

    public string desc;
    //难度等级
    public int difficulty;
    //最大攻击次数
    public int max_fight_count;
    //关卡ID
    public string roomId;
    //等级限制
    public int limitLvl;
    //时间限制
    public int limitTime;
    //开放日期
    public string openDate;
    public int[] openDays;

    public WarStudioBossType bossType;
    /// <summary>
    /// Splits openDate on commas, so "1,3,5" gives [1,3,5], with 0 passed as each part's fallback;
    /// an empty openDate leaves openDays null.
    /// </summary>
    public void InitOpenDays()
    {
        if(string.IsNullOrEmpty(openDate))
        {
            return;
        }

        string[] strArr = openDate.Split(',');
        openDays = new int[strArr.Length];
        for(int i =0; i< strArr.Length; ++i)
        {
            openDays[i] = Util.IntParse(strArr[i],0);
        }
    }
}
