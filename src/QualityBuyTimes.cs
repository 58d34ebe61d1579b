/// <summary>
/// Loads the rows of qualityBuyCount.csv into an array indexed by each row's id column, with count
/// and price from the next two columns; Init must run before GetQualityBuyTimes, which returns null
/// for an id outside the array or a slot no row filled.
/// </summary>
public class QualityBuyTimes
{
    public int id;
    public int count;
    public int price;

    private static QualityBuyTimes[] lists;

    public static void Init()
    {
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/qualityBuyCount.csv", ',', false, true);
        lists = new QualityBuyTimes[reader.getYCount() + 1];
        for (int i = 0; i < reader.getYCount(); i++)
        {
            int row = 0;
            QualityBuyTimes item = new QualityBuyTimes();
            item.id = reader.getInt(i, row++);
            item.count = reader.getInt(i, row++);
            item.price = reader.getInt(i, row++);

            lists[item.id] = item;
        }
    }


    public static QualityBuyTimes GetQualityBuyTimes(int id)
    {
        if (lists == null || id >= lists.Length || id < 0)
        {
            return null;
        }
        return lists[id];
    }
}
