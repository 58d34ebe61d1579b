/// <summary>
/// Loads the item quality table into an array indexed by quality id. The item-based helpers then go
/// item id → prototype.quality → ItemQuality → the requested field. Load must run first; until then
/// Get logs and returns null, and the helpers fall back to string.Empty, 0 or null.
/// </summary>
public class ItemQualityLoad
{
    /// <summary>
    /// Sized to the row count plus one and indexed directly by qualityid, so every id must lie
    /// between 0 and the row count. With 5 rows, ids 0 to 5 fit, and an id of 6 makes Load throw
    /// IndexOutOfRangeException.
    /// </summary>
    static ItemQuality[] lists = null;

    public static ItemQuality Get(int id)
    {
        if (lists == null || id < 0 || id >= lists.Length)
        {
            Debuger.LogError("获得品质出错 id " + id);
            return null;
        }
        return lists[id];
    }

    public static string GetColorDataByItemId(string id)
    {
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(id);
        if (prototype == null)
        {
            return string.Empty;
        }
        ItemQuality quality = ItemQualityLoad.Get(prototype.quality);
        if (quality == null)
        {
            return string.Empty;
        }
        return quality.colorData;
    }
    public static string GetPropsframeByItemId(string id)
    {
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(id);
        if (prototype == null)
        {
            return string.Empty;
        }
        ItemQuality quality = ItemQualityLoad.Get(prototype.quality);
        if (quality == null)
        {
            return string.Empty;
        }
        return quality.itemFrame;
    }
    
    /// <summary>
    /// Returns 0 both for a missing prototype and for a missing quality, so 0 cannot be told apart
    /// from a real quality id of 0.
    /// </summary>
    public static int GetQualityIDByItemId(string id)
    {
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(id);
        if (prototype == null)
        {
            return 0;
        }
        ItemQuality quality = Get(prototype.quality);
        if (quality == null)
        {
            return 0;
        }
        return quality.qualityid;
    }
    public static ItemQuality GetItemQuality(string id)
    {
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(id);
        if (prototype == null)
        {
            return null;
        }
        return ItemQualityLoad.Get(prototype.quality);
    }


    public static void Load()
    {
        Csv.CsvReader rd = new Csv.CsvReader();
        rd.LoadURL("Data/Config/itemQuality.csv", ',');
        lists = new ItemQuality[rd.getYCount() + 1];
        int i = 0;
        int index = -1;
        for (int y = 0; y < rd.getYCount(); y++)
        {
            i = 0;
            ItemQuality info = new ItemQuality();
            info.qualityid = rd.getInt(y, i++);
            info.qualityname = rd.getStr(y, i++);
            // Only five exact quality names set colorid, to 0 through 4. Any other name leaves
            // colorid unassigned.
            if (info.qualityname.CompareTo("白色") == 0)
            {
                info.colorid = 0;
            }
            else if (info.qualityname.CompareTo("绿色") == 0)
            {
                info.colorid = 1;
            }
            else if (info.qualityname.CompareTo("蓝色") == 0)
            {
                info.colorid = 2;
            }
            else if (info.qualityname.CompareTo("紫色") == 0)
            {
                info.colorid = 3;
            }
            else if (info.qualityname.CompareTo("橙色") == 0)
            {
                info.colorid = 4;
            }

            info.colorData = rd.getStr(y, i++);
            info.itemFrame = rd.getStr(y, i++);
            info.suipianTag = rd.getStr(y, i++);
            // Keeps only the text after the first ':' and then adds the "items/" prefix. For
            // example, "atlas:frame_blue" becomes "items/frame_blue", and "frame" becomes
            // "items/frame".
            if ((index = info.itemFrame.IndexOf(':')) != -1)
            {
                info.itemFrame = info.itemFrame.Substring(index + 1);
            }
            info.itemFrame = "items/" + info.itemFrame;

            info.qualityFix = rd.getFloat(y, i++, 1);
            info.zhandouliqualityFix = rd.getFloat(y, i++, 1);
            // The first row for a qualityid is kept and later duplicates are only logged.
            if (lists[info.qualityid] == null)
            {
                lists[info.qualityid] = info;
            }
            else
            {
                Debuger.LogError("道具品质表id重复 id" + info.qualityid);
            }
        }
    }
}
