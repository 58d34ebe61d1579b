/*
 * Reads FuWenOpenConfig.csv into a seven-slot static array indexed by 1-based position, taking the
 * third column as the id needed to open that slot.
 */
using Csv;

public class RuneOpenTable 
{
    public static string[] openList;
    public static void Init()
    {
        openList = new string[7];
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/FuWenOpenConfig.csv", ',', false, true);
        for (int y = 0; y < reader.getYCount(); y++)
        {
            int x = 0;
            int pos = -1;
            int.TryParse(reader.getStr(y,x++),out pos);
            if (pos > 0 && pos <= openList.Length)
            {
                // Skips the second column. Non-numeric positions and positions outside 1-7 are
                // ignored, and a repeated position overwrites the earlier row.
                x++;
                openList[pos - 1] = reader.getStr(y, x++);
            }
        }

    }
    public static string GetOpenNeedID(int pos)
    {
        if (pos > 0 && pos <= openList.Length)
        {
            return openList[pos - 1];
        }
        return null;
    }
}
