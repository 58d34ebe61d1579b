/// <summary>
/// Loads the activity reward tables from three comma-separated config files into static arrays that
/// the activity panel builders read. Init must run before those builders, because until then every
/// array is empty, and each call rebuilds all six arrays. The level and online tables map one row
/// to one record. The seven-day table splits each row into four parallel records (first, continue,
/// first-charge, continue-charge) that share id and day but take their reward id and title from
/// different columns.
/// </summary>
public class UIActivityConfig
{
    /// <summary>
    /// Every array starts empty rather than null, so code that reads them before Init sees zero
    /// rows.
    /// </summary>
    public static UIActivityLevelInfoData[] levelInfoDatas = new UIActivityLevelInfoData[0];
    public static UIActivityOnlineInfoData[] onlineInfoDatas = new UIActivityOnlineInfoData[0];
    public static UIActivity7DaysInfoData[] first7DaysInfoDatas = new UIActivity7DaysInfoData[0];
    public static UIActivity7DaysInfoData[] continue7DaysInfoDatas = new UIActivity7DaysInfoData[0];
    /// <summary>
    /// The two charge arrays are filled only from SevenReward.csv, in step with the two plain
    /// seven-day arrays.
    /// </summary>
    public static UIActivity7DaysInfoData[] firstCharge7DaysInfos = new UIActivity7DaysInfoData[0];
    public static UIActivity7DaysInfoData[] continueCharge7DaysInfos = new UIActivity7DaysInfoData[0];

    public static void Init()
    {
        // The first four arrays are cleared before reading; the two charge arrays are replaced
        // further down, when the seven-day table is sized.
        levelInfoDatas = new UIActivityLevelInfoData[0];
        onlineInfoDatas = new UIActivityOnlineInfoData[0];
        first7DaysInfoDatas = new UIActivity7DaysInfoData[0];
        continue7DaysInfoDatas = new UIActivity7DaysInfoData[0];

        Csv.CsvReader reader = new Csv.CsvReader();
        // Columns are read left to right as level, reward id, title and year-card reward id; the
        // row count from getYCount sets the array length.
        reader.LoadURL("Data/Config/Activlevel.csv", ',', false, true);
        int activityLevelCount = reader.getYCount();
        levelInfoDatas = new UIActivityLevelInfoData[activityLevelCount];
        UIActivityLevelInfoData activityLevelInfoData = null;

        for (int index = 0; index < activityLevelCount; index++)
        {
            activityLevelInfoData = new UIActivityLevelInfoData();

            int offset = 0;
            // index is the 1-based row position, e.g. the third data row gets 3; the level panel
            // later uses it as the bar's position key.
            activityLevelInfoData.index = (index + 1);
            activityLevelInfoData.level = reader.getInt(index, offset++, 0);
            activityLevelInfoData.rewardId = reader.getStr(index, offset++);
            activityLevelInfoData.titleInfo = reader.getStr(index, offset++);
            activityLevelInfoData.yearCardId = reader.getStr(index, offset++);

            levelInfoDatas[index] = activityLevelInfoData;
        }

        Csv.CsvReader reader1 = new Csv.CsvReader();
        reader1.LoadURL("Data/Config/ActivOnLine.csv", ',', false, true);
        int activityOnlineTimeCount = reader1.getYCount();
        onlineInfoDatas = new UIActivityOnlineInfoData[activityOnlineTimeCount];
        UIActivityOnlineInfoData activityOnlineInfoData = null;

        for (int index = 0; index < activityOnlineTimeCount; index++)
        {
            activityOnlineInfoData = new UIActivityOnlineInfoData();

            int offset = 0;
            // Columns are id, online time, reward id and title; offset advances one column per
            // read.
            activityOnlineInfoData.id = reader1.getInt(index, offset++, 0);
            activityOnlineInfoData.onlineTime = reader1.getInt(index, offset++, 0);
            activityOnlineInfoData.rewardId = reader1.getStr(index, offset++);
            activityOnlineInfoData.titleInfo = reader1.getStr(index, offset++);

            onlineInfoDatas[index] = activityOnlineInfoData;
        }

        Csv.CsvReader reader2 = new Csv.CsvReader();
        // Each row holds the day index, then four reward ids, then four titles, each group in the
        // order first, continue, first-charge, continue-charge.
        reader2.LoadURL("Data/Config/SevenReward.csv", ',', false, true);
        int activity7DaysCount = reader2.getYCount();
        first7DaysInfoDatas = new UIActivity7DaysInfoData[activity7DaysCount];
        continue7DaysInfoDatas = new UIActivity7DaysInfoData[activity7DaysCount];
        firstCharge7DaysInfos = new UIActivity7DaysInfoData[activity7DaysCount];
        continueCharge7DaysInfos = new UIActivity7DaysInfoData[activity7DaysCount];
        UIActivity7DaysInfoData first7DaysInfoData = null;
        UIActivity7DaysInfoData continue7DaysInfoData = null;
        UIActivity7DaysInfoData firstChargeInfo = null;
        UIActivity7DaysInfoData continueChargeInfo = null;

        for (int index = 0; index < activity7DaysCount; index++)
        {
            first7DaysInfoData = new UIActivity7DaysInfoData();
            continue7DaysInfoData = new UIActivity7DaysInfoData();
            firstChargeInfo = new UIActivity7DaysInfoData();
            continueChargeInfo = new UIActivity7DaysInfoData();

            int offset = 0;
            // All four records of a row get the same 1-based id and share the day read from column
            // 0.
            int id = index + 1;
            first7DaysInfoData.id = id;
            continue7DaysInfoData.id = id;
            firstChargeInfo.id = id;
            continueChargeInfo.id = id;

            first7DaysInfoData.dayIndex = reader2.getInt(index, offset++, 0);
            continue7DaysInfoData.dayIndex = first7DaysInfoData.dayIndex;
            firstChargeInfo.dayIndex = first7DaysInfoData.dayIndex;
            continueChargeInfo.dayIndex = first7DaysInfoData.dayIndex;
            
            // Reward ids come from columns 1 to 4 and titles from columns 5 to 8, one column per
            // variant.
            first7DaysInfoData.rewardId = reader2.getStr(index, offset++);
            continue7DaysInfoData.rewardId = reader2.getStr(index, offset++);
            firstChargeInfo.rewardId = reader2.getStr(index, offset++);
            continueChargeInfo.rewardId = reader2.getStr(index, offset++);

            first7DaysInfoData.titleInfo = reader2.getStr(index, offset++);
            continue7DaysInfoData.titleInfo = reader2.getStr(index, offset++);
            firstChargeInfo.titleInfo = reader2.getStr(index, offset++);
            continueChargeInfo.titleInfo = reader2.getStr(index, offset++);

            first7DaysInfoDatas[index] = first7DaysInfoData;
            continue7DaysInfoDatas[index] = continue7DaysInfoData;
            firstCharge7DaysInfos[index] = firstChargeInfo;
            continueCharge7DaysInfos[index] = continueChargeInfo;
        }
    }
}

public class UIActivityLevelInfoData
{
    public int index;
    public int level;
    public string titleInfo = string.Empty;
    public string rewardId = string.Empty;
    public string yearCardId = string.Empty;
}

public class UIActivityOnlineInfoData
{
    public int id;
    public int onlineTime;
    public string titleInfo = string.Empty;
    public string rewardId = string.Empty;
}

/// <summary>
/// This shape serves all four seven-day variants; id is the 1-based row number until the panel
/// builder renumbers its bars.
/// </summary>
public class UIActivity7DaysInfoData
{
    public int id;
    public int dayIndex;
    public string rewardId = string.Empty;
    public string titleInfo = string.Empty;
}
