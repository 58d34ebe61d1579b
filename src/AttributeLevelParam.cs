/*
 * Loads AttributeLevelParam.csv into a static array indexed directly by the id in each row's first
 * column, keeping a role parameter and a monster parameter per id. The two getters read that array
 * by level and return 0 for a level with no row. LoadConfig must run before either getter, because
 * the array starts null.
 */
using Csv;
public class AttributeLevelParam
{
    int rl;
    int ml;

    static AttributeLevelParam[] dataList = null;
    public static void LoadConfig()
    {
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/Attribute/AttributeLevelParam.csv");
        // The array has row count + 1 slots, so ids must lie in 0..row count: three rows allow ids
        // 0 to 3, and a larger id throws IndexOutOfRangeException.
        if (dataList == null || dataList.Length < reader.getYCount() + 1)
        {
            dataList = new AttributeLevelParam[reader.getYCount() + 1];
        }
        else
        {
            // An earlier array that is large enough is reused, but it is cleared first so ids from
            // a previous load do not survive.
            for (int i = 0; i < dataList.Length; i++)
            {
                dataList[i] = null;
            }
        }
        for (int y = 0; y < reader.getYCount();y++ )
        {
            int offset = 0;
            int id = reader.getInt(y, offset++);
            // A repeated id is logged and the first row is kept.
            if (dataList[id] != null)
            {
                Debuger.ErrorLog("AttributeLevelParam:{0} 重复！", id);
                continue;
            }
            dataList[id] = new AttributeLevelParam();
            dataList[id].rl = reader.getInt(y, offset++);
            dataList[id].ml = reader.getInt(y, offset++);
        }
    }
    public static int GetRoleLevelParam(int level)
    {
        if (dataList.Length > level && dataList[level] != null)
        {
            return dataList[level].rl;
        }
        else
        {
            return 0;
        }
    }
    public static int GetMonsterLevelParam(int level)
    {
        if (dataList.Length > level && dataList[level] != null)
        {
            return dataList[level].ml;
        }
        else
        {
            return 0;
        }
    }
}
