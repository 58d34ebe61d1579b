/*
 * Holds one row of the item drop table and maps its drop group id to the weighted entries that
 * ItemManager groups by dropid. The constructor reads columns 0, 2, 3 and 4 of the row.
 * GetDropItemList looks up the group in MainThread.instance.itemManager on first use and caches
 * it, so ItemManager.InitLoadDropWeight must have run before then. GetItemIdForShow builds on that
 * cached list.
 */
using System.Collections.Generic;


public class ItemDrop
{
    /// <summary>
    /// <see cref="WeightDrop.id"/>
    /// </summary>
    public string id = string.Empty;  
    public string dropid = string.Empty;
    public int count;
    public string name = string.Empty;
    public int getexp;
    public int getgold;
    public string priceid = string.Empty;

    private List<ItemDropWeight> dropItemList;

    public ItemDrop(Csv.CsvReader reader, int i)
    {
        // Column 1 is stepped over by the extra index++ below, so dropid comes from column 2 and
        // count from column 3.
        int index = 0;
        id = reader.getStr(i, index++);
        index++;
        dropid = reader.getStr(i, index++);
        // When the cell does not parse, TryParse leaves count at 0 and the row is still kept.
        if (!int.TryParse(reader.getStr(i, index++), out count))
        {
            Debuger.LogError("itemDrop.xls内物品掉落表,掉落数量:" + count);
        }
        priceid = reader.getStr(i, index++);
    }

    public List<ItemDropWeight> GetDropItemList()
    {
        if (dropItemList == null)
        {
            // On a miss, TryGetValue writes null back into the cache, so the next call repeats the
            // lookup and the log.
            MainThread.instance.itemManager.itemDropWeights.TryGetValue(dropid, out dropItemList);
            if (dropItemList == null)
            {
                Debuger.LogError("掉落组为空 " + dropid);
            }
        }
        return dropItemList;
    }

    public List<string> GetItemIdForShow()
    {
        List<string> list = new List<string>();
        List<ItemDropWeight> dropList = GetDropItemList();
        if (dropList != null)
        {
            foreach(var tmp in GetDropItemList())
            {
                // Only entries with a non-empty showItemId add their itemid, in the group's file
                // order.
                if (!string.IsNullOrEmpty(tmp.showItemId))
                {
                    list.Add(tmp.itemid);
                }
            }
        }
        return list;
    }
}
