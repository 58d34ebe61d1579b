/*
 * Loads the item table from CSV into static lookups that the rest of the game reads. Load fills
 * itemPrototypes by id, itemTypePrototypes by type and then id, and two quality-keyed maps for
 * types 27 and 28. All four maps are cleared first, so a reload replaces the data rather than
 * merging it. The getters only read these maps; on a miss they log and return null, an empty
 * string or -1 instead of throwing.
 */
using System.Collections.Generic;
using System;
using Csv;


/// <summary>
/// Csv文件载入
/// </summary>
/// 
public class ItemPrototypeLoad
{
    public static Dictionary<string, ItemPrototype> itemPrototypes = new Dictionary<string, ItemPrototype>();
    /// <summary>
    /// Per-type buckets that the type getters below pick from.
    /// </summary>
    static Dictionary<int, Dictionary<string, ItemPrototype>> itemTypePrototypes = new Dictionary<int, Dictionary<string, ItemPrototype>>();

    public static string bigManualId = "30214";//大召唤手册
    public static string smallManualId = "30215";//小召唤手册
    public static string bigDragonIntegral = "30223";//大神魔积分
    public static string bigDragonTreasure = "30222";//大神魔宝箱
    public static string experience = "30000";//经验

    public static Dictionary<int,ItemPrototype> generalItemPrototypes = new Dictionary<int,ItemPrototype>();
    public static Dictionary<int,ItemPrototype> anyItemPrototypes = new Dictionary<int,ItemPrototype>();

    //获取通用或任意物品的类型
    public static ItemPrototype GetPrototypeByQualityAndType(int quality,int type)
    {
        // Type 28 reads generalItemPrototypes and type 27 reads anyItemPrototypes, both keyed by
        // quality. Any other type, or a missing quality, logs and falls through to null.
        if (type == 28)
        {
            ItemPrototype prototype = null;
            if (generalItemPrototypes.TryGetValue(quality, out prototype))
            {
                return prototype;
            }
            else
            {
                Debuger.LogError("品质参数传人错误");
            }
        }
        else if (type == 27)
        {
            ItemPrototype prototype = null;
            if (anyItemPrototypes.TryGetValue(quality, out prototype))
            {
                return prototype;
            }
            else
            {
                Debuger.LogError("品质参数传入错误");
            }
        }
        else
        {
            Debuger.LogError("类型参数传入错误，该接口只针对任意和通用道具类型27，28");
        }
        
        return null;
    }
	
	public static ItemPrototype GetItemPrototype(string itemid)
	{
        // Null or empty ids log and return null before the dictionary is touched.
        if (string.IsNullOrEmpty(itemid))
		{
			Debuger.LogError("找不到道具id ");
			return null;
		}

		ItemPrototype prototype = null;
		if(itemPrototypes.TryGetValue(itemid, out prototype))
		{
			return prototype;
		}
		Debuger.LogError("找不到道具id "+itemid);
		return null;
	}

	public static int GetTypeByItemId(string id)
	{
		// A missing id logs twice, once here and once in GetItemPrototype.
		ItemPrototype itemPrototype = GetItemPrototype(id);
		if (itemPrototype != null)
		{
			return itemPrototype.type;
		}
		Debuger.LogError("找不到itemid ="+id);
		return -1; //-1代表道具表没有id
	}

    public static ItemPrototype GetItemPrototypeByType(int type)
    {
        Dictionary<string, ItemPrototype> itemDictionary = null;
        // Returns the first value the type's dictionary enumerates. Dictionary does not specify an
        // enumeration order, so callers should not rely on which item of the type they get.
        if (itemTypePrototypes.TryGetValue(type, out itemDictionary))
        {
            foreach(ItemPrototype prototype in itemDictionary.Values)
            {
                return prototype;
            }
        }
        Debuger.LogError("找不到道具类型 type=" + type);
        return null;
    }

    /// <summary>
    /// Same selection as GetItemPrototypeByType, returning the id or an empty string.
    /// </summary>
    public static string GetItemIdByType(int type)
    {
        Dictionary<string, ItemPrototype> itemDictionary = null;
        if (itemTypePrototypes.TryGetValue(type, out itemDictionary))
        {
            foreach (ItemPrototype prototype in itemDictionary.Values)
            {
                return prototype.id;
            }
        }
        Debuger.LogError("找不到道具类型 type=" + type);
        return string.Empty;
    }

    /// <summary>
    /// Same selection again, returning the icon path.
    /// </summary>
    public static string GetIconByType(int type)
    {
        Dictionary<string, ItemPrototype> itemDictionary = null;
        if (itemTypePrototypes.TryGetValue(type, out itemDictionary))
        {
            foreach (ItemPrototype prototype in itemDictionary.Values)
            {
                return prototype.icon;
            }
        }
        Debuger.LogError("找不到道具类型图标 type=" + type);
        return string.Empty;
    }
    
    
    public static Dictionary<string, ItemPrototype> GetDitionTypeIcon(int type)
    {
        Dictionary<string, ItemPrototype> itemDictionary = null;
        if (itemTypePrototypes.TryGetValue(type, out itemDictionary))
        {
            return itemDictionary;
        }
        // On a miss TryGetValue has set the out value to null, so null is returned after the log.
        Debuger.LogError("找不到道具类型图标 type=" + type);
        return itemDictionary;
    }

	public static void Load()
	{
		// Clearing all four maps makes a second Load start from scratch.
		itemPrototypes.Clear ();
        itemTypePrototypes.Clear();
        generalItemPrototypes.Clear();
        anyItemPrototypes.Clear();
		
		Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/item.csv", ',', false, true);

		for (int i = 0; i < reader.getYCount(); i++)
		{
			ItemPrototype itemPrototype = new ItemPrototype();			
			int colum = 0;
			itemPrototype.id = reader.getStr(i, colum++);
            // Rows with an empty id are skipped before any other column is read.
            if (string.IsNullOrEmpty(itemPrototype.id))
            {
                continue;
            }

			itemPrototype.name = reader.getStr(i, colum++);
            // int.TryParse writes 0 on failure, so a bad type column leaves type 0 rather than the
            // field's default -1, and the row is still loaded.
            if (!int.TryParse(reader.getStr(i, colum++), out itemPrototype.type))
			{
				Debuger.LogError("道具表 类型不对 id=" + itemPrototype.id);
			}
			itemPrototype.quality = reader.getInt(i, colum++,0);
            
            itemPrototype.describe = reader.getStr(i, colum++);

            itemPrototype.icon = UIHelper.AtlasAssetPath(reader.getStr(i, colum++));
            itemPrototype.smallIcon = UIHelper.AtlasAssetPath(reader.getStr(i, colum++));
            // The stacking column behaves the same way: a parse failure stores 0 and the row is
            // kept.
            if (!int.TryParse(reader.getStr(i, colum++), out itemPrototype.forlder))
            {
                Debuger.LogError("item.xls内道具表配置出错,叠加数量:" + itemPrototype.forlder + "id=" + itemPrototype.id);
            }
            // String.Split returns at least one element, so buffs is never null after loading,
            // even when the column is empty.
            itemPrototype.buffs = reader.getStr(i, colum++).Split(',');
			itemPrototype.attribute = reader.getStr(i, colum++);
			itemPrototype.attributeDistribution = reader.getStr(i, colum++);
			// Binding is on only when the column equals the literal in code. Selling is on only
			// when the column reads as 1, and 0 is the fallback.
			itemPrototype.isBinding = reader.getStr(i, colum++) == "是" ? true : false;
			itemPrototype.isCanSell = reader.getInt(i, colum++,0) == 1 ? true : false;

            string priceId = reader.getStr(i, colum++);
            // priceid and getwayid keep their empty defaults when their column is empty.
            if (priceId != string.Empty)
            {
                itemPrototype.priceid = priceId;  
            }

            string getWayId = reader.getStr(i, colum++);
            if (getWayId != string.Empty)
            {
                itemPrototype.getwayid = getWayId;
            }

            string useValue = reader.getStr(i, colum++);
            // An empty use value leaves 0; a non-numeric one logs the row index and also leaves 0.
            if (!string.IsNullOrEmpty(useValue))
            {
                if (!int.TryParse(useValue, out itemPrototype.useValue))
                {
                    Debuger.LogError("item.xls内道具表配置出错,使用获得值:" + i.ToString());
                }
            }

            itemPrototype.InitialValue = reader.getFloat(i, colum++,0f);
            itemPrototype.BonusRatio = reader.getFloat(i, colum++,0f);

            // On a repeated id the first row stays in both the id map and the type map, and later
            // rows only log.
            if (!itemPrototypes.ContainsKey(itemPrototype.id))
            {
                itemPrototypes.Add(itemPrototype.id, itemPrototype);
                Dictionary<string, ItemPrototype> item = null;
                if (!itemTypePrototypes.TryGetValue(itemPrototype.type, out item))
                {
                    item = new Dictionary<string, ItemPrototype>();
                    itemTypePrototypes.Add(itemPrototype.type, item);
                }
                item.Add(itemPrototype.id, itemPrototype);
            }
            else
			{
				Debuger.LogError("item.xls内道具表配置id重复 " + itemPrototype.id);
			}

            // This block also runs for a repeated id. In each map the first item of a given
            // quality is kept, and later ones are ignored without a log.
            if (itemPrototype.type == 27)
            {
                if (!anyItemPrototypes.ContainsKey(itemPrototype.quality))
                {
                    anyItemPrototypes.Add(itemPrototype.quality, itemPrototype);
                }
            }
            else if (itemPrototype.type == 28)
            {
                if (!generalItemPrototypes.ContainsKey(itemPrototype.quality))
                {
                    generalItemPrototypes.Add(itemPrototype.quality, itemPrototype);
                }
            }
		}
	}
}
