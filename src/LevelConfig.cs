/*
 * Loads level-wide settings from one CSV file into static fields, such as reset time, QTE rates,
 * sweep price, recovery seconds and VIP gate. Each field is read from a fixed cell position.
 */
using Csv;

//读取LevelConfig.csv的关卡配置信息（包含了难度解锁信息和其他信息）
public class LevelConfig
{
    public static string resetTime = null;
    public static int saoDangBuyPrice = 0;
    public static int saoDangRecoverSecend;
    public static float qteGoldRate;
    public static float defaultQTERate;
    public static int openSaoDangHardVip;
    public static int seekCostZuanShi;

    /// <summary>
    /// Must run before the fields are read; until then they hold their initial values, for example
    /// resetTime null and saoDangBuyPrice 0.
    /// </summary>
    public static void Init()
    {
        CsvReader csvRead = new CsvReader();
        csvRead.LoadURL("Data/Config/LevelConfig.csv", ',');
        resetTime = csvRead.getStr(0, 3);//重置时间点
        qteGoldRate = csvRead.getFloat(3, 3, 4);
        defaultQTERate = csvRead.getFloat(4, 3, 1f);
        saoDangBuyPrice = csvRead.getInt(5, 3, 50);
        saoDangRecoverSecend = csvRead.getInt(6, 3, 50);
        openSaoDangHardVip = csvRead.getInt(8, 3, 7);
        seekCostZuanShi = csvRead.getInt(9, 3);
    }
}
