/*
 * Loads the item drop, drop weight, price and get-way CSV tables into dictionaries and answers
 * item lookups by combining them with ItemPrototypeLoad and ItemQualityLoad. Each Init method
 * clears its own dictionary first, so calling it again reloads the table. InitLoadDropWeight must
 * run before any ItemDrop.GetDropItemList call. InitItemPrice must run before GetPrice,
 * GetItemPrice or ItemUpgrade.GetUpgradeMoney can find prices. Failed lookups mostly log and
 * return null, an empty Money or "???", depending on the method.
 */
using System.Collections.Generic;
using System;

//数据管理
public class ItemManager
{
    /// <summary>
    /// Keyed by ItemDrop.id. Dictionary.Add throws on a repeated id, which stops InitItemDrop
    /// partway through the file.
    /// </summary>
    public Dictionary<string, ItemDrop> itemDrops = new Dictionary<string, ItemDrop>();
    /// <summary>
    /// Keyed by dropid, with each list in file order. ItemDrop.GetDropItemList and
    /// GetDropWeightListByGroupid hand out these lists themselves rather than copies.
    /// </summary>
    public Dictionary<string, List<ItemDropWeight>> itemDropWeights = new Dictionary<string, List<ItemDropWeight>>();
    /// <summary>
    /// Keyed by entry id. The first row with an id is indexed and later duplicates are only logged.
    /// </summary>
    public Dictionary<string, ItemDropWeight> itemDropWeightsManage = new Dictionary<string, ItemDropWeight>();
	/// <summary>
	/// Keyed by the price id in column 0 of itemPrice.csv. A repeated price id makes Add throw.
	/// </summary>
	Dictionary<string, Money> itemPrices = new Dictionary<string, Money>(); 
    /// <summary>
    /// Keyed by getWayId. The first row for an id wins and later ones are dropped without a log.
    /// </summary>
    Dictionary<string, ItemGetWay> itemGetways = new Dictionary<string, ItemGetWay>();

    public void InitItemDrop()
    {
        itemDrops.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/itemDrop.csv");
        for (int i = 0; i < reader.getYCount(); i++)
        {
            ItemDrop info = new ItemDrop(reader, i);
            itemDrops.Add(info.id, info);
        }
    }

    public void InitLoadDropWeight()
    {
        itemDropWeights.Clear();
        itemDropWeightsManage.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/itemDropWeight.csv");
        // After TryGetValue, list is either the existing group or a new list already registered
        // under dropid, so the Add below always lands in the right group.
        List<ItemDropWeight> list = null;
        for (int i = 0; i < reader.getYCount(); i++)
        {
            ItemDropWeight info = new ItemDropWeight(reader, i);
            if (!itemDropWeights.TryGetValue(info.dropid, out list))
            {
				list = new List<ItemDropWeight>(); 
                itemDropWeights.Add(info.dropid, list);
            }
            list.Add(info);
            // A duplicate id is still appended to its drop group list; it is only left out of this
            // id index.
            if (!itemDropWeightsManage.ContainsKey(info.id))
            {
                itemDropWeightsManage.Add(info.id, info);
            }
            else
            {
                Debuger.ErrorLog("itemDropWeight id:{0} 重复!", info.id);
            }
        }

        foreach (KeyValuePair<string, List<ItemDropWeight>> tmp in itemDropWeights)
        {
            // Once every row is in, each group's capacity is trimmed to its count to release the
            // spare slots left by list growth.
            tmp.Value.Capacity = tmp.Value.Count;
        }
    }

    /// <summary>
    /// Returns null for an unknown id, with no log.
    /// </summary>
    public ItemDropWeight GetDropWeightByid(string id)
    {
        ItemDropWeight drop = null;
        if (itemDropWeightsManage.TryGetValue(id, out drop))
        {
            return drop;    
        }
        return null;
    }

    public void InitItemPrice()
    {
        itemPrices.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/itemPrice.csv");
        string priceid = string.Empty;
        for (int i = 0; i < reader.getYCount(); i++)
        {
            // Column 0 is the price id, column 1 is skipped, and columns 2 and 3 are amounts for
            // Money ids 0 and 1. An empty or non-numeric cell adds nothing; for example, the row
            // "p1,x,100," adds only 100 under id 0.
            int in2 = 0;
            Money info = new Money();
            priceid = reader.getStr(i, in2++);
            in2++;
            int tmp = 0;
            if (int.TryParse(reader.getStr(i, in2++), out tmp))
            {
                info.AddById(0, tmp);
            }
            if (int.TryParse(reader.getStr(i, in2++), out tmp))
            {
                info.AddById(1, tmp);
            }
		    // The row is stored before the single-value check, so a row with both amounts filled
		    // is logged but still usable.
		    itemPrices.Add(priceid, info); 
            if (!info.CheckOnlyOneValue())
            {
                Debuger.LogError("价格出错，只能填一项 id=" + priceid);
            }
        }
    }

    public void InitGetway()
    {
        itemGetways.Clear();
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/itemGetWay.csv");
        for( int i = 0; i< reader.getYCount(); i++)
        { 
            int index = 0;
            ItemGetWay info = new ItemGetWay();
            info.id = reader.getInt(i, index++);
            info.getWayId = reader.getStr(i, index++);
            // Column 2 holds ways separated by '|'. Blank or whitespace-only segments are skipped,
            // so "a||b" yields two WayStruct entries.
            string[] lst = reader.getStr(i, index++).Split('|');
            for (int j = 0; j < lst.Length; j++)
            {
                ItemGetWay.WayStruct st = new ItemGetWay.WayStruct();
                if (string.IsNullOrEmpty(lst[j].Trim()))
                {
                    continue;
                }
                st.Init(lst[j]);
                info.wayList.Add(st);
            }
            if (!itemGetways.ContainsKey(info.getWayId))
            {
                itemGetways.Add(info.getWayId, info);
            }
        }
    }

    /// <summary>
    /// Returns the shared cached list, so a caller that changes it changes the group for every
    /// later lookup.
    /// </summary>
    public List<ItemDropWeight> GetDropWeightListByGroupid(string dropGroupid)
    {
        List<ItemDropWeight> list = null;
        if (itemDropWeights.TryGetValue(dropGroupid, out list))
        {
            return list;
        }
        Debuger.LogError("itemDropWeight.csv不包含掉落组ID:" + dropGroupid);
        return null;
    }
	
	/// <summary>
	/// Returns null and logs when the item has no prototype.
	/// </summary>
	public string GetIconByItemId(string id)
    {
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(id);
        if (prototype != null)
        {
            return prototype.icon;
        }
        Debuger.LogError("GetIconByItemId error: " + id);
        return null;
    }

    public string GetSmallIconByItemId(string id)
    {
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(id);
        if (prototype != null)
        {
            return prototype.smallIcon;
        }
        Debuger.LogError("GetIconByItemId error: " + id);
        return null;
    }

    /// <summary>
    /// Returns string.Empty for an unknown item. Otherwise it returns the prototype's describe
    /// unless that equals string.Empty; a null describe is returned as is, because only
    /// string.Empty is tested.
    /// </summary>
    public string GetDescribeByItemId(string id)
    {
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(id);
        if (prototype == null)
        {
            return string.Empty;
        }
        if (prototype.describe != string.Empty)
        {
            return prototype.describe;
        }
        int itemtype = ItemPrototypeLoad.GetTypeByItemId(id);
        string des = string.Empty;

        return des;
    }

    /// <summary>
    /// Returns a new empty Money for an unknown item without logging. A known item whose priceid is
    /// missing is logged and also gets an empty Money. A found price is the instance stored in
    /// itemPrices.
    /// </summary>
    public Money GetItemPrice(string itemId)
    {
        Money money;
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(itemId);
        if( prototype == null )
        {
            return new Money();
        }
        if(!itemPrices.TryGetValue(prototype.priceid, out money) )
        {
            Debuger.LogError("itemPrices物品价格列表没找到价格id:" + prototype.priceid + ", 物品id:" + itemId);
            money = new Money();
        }
        return money;
    }

    /// <summary>
    /// Unlike GetItemPrice, a missing id yields null rather than an empty Money, so callers must
    /// check for null.
    /// </summary>
    public Money GetPrice(string priceId)
    {
        Money money;
        if (!itemPrices.TryGetValue( priceId, out money ))
        {
            Debuger.LogError("itemPrices物品价格列表没找到价格id:" + priceId);
            money = null;
        }
        return money;
    }

    /// <summary>
    /// Returns null both for an unknown item, which is logged, and for a prototype whose getwayid
    /// has no row, which is not logged.
    /// </summary>
    public ItemGetWay GetItemGetway(string itemid)
    {
        ItemGetWay getway;
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(itemid);
        if(prototype == null)
        {
            Debuger.ErrorLog("找不到道具id=" + itemid);
            return null;
        }
        if(!itemGetways.TryGetValue(prototype.getwayid, out getway))
        {
            getway = null;
        }
        return getway;
    }

    /// <summary>
    /// Puts the quality's colorData in front of the name and "[-]" after it. The prefix is empty
    /// when the prototype or its quality is missing. Unknown items give "???".
    /// </summary>
    public string GetItemName(string itemid, bool attachColor = false)
    {
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(itemid);
        if (prototype != null)
        {
            return ItemQualityLoad.GetColorDataByItemId(itemid) + prototype.name + "[-]";
        }
        return "???";
    }

    /// <summary>
    /// Same as GetItemName but without the trailing "[-]".
    /// </summary>
    public string GetItemNameOther(string itemid, bool attachColor = false)
    {
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(itemid);
        if (prototype != null)
        {
            return ItemQualityLoad.GetColorDataByItemId(itemid) + prototype.name;
        }
        return "???";
    }

    public string GetItemNameNoCorlor(string itemid, bool attachColor = false)
    {
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(itemid);
        if (prototype != null)
        {
            return  prototype.name ;
        }
        return "???";
    }

    public ItemPrototype GetItemPrototype(string itemid)
    {
        ItemPrototype prototype = ItemPrototypeLoad.GetItemPrototype(itemid);
        return prototype;
    }

    /// <summary>
    /// True only for items whose type is MATERIAL_EXTRA_QUALITY (7).
    /// </summary>
    internal bool CheckNeedClipItem(string itemID)
    {
        if (ItemPrototypeLoad.GetTypeByItemId(itemID) == ItemTypeLoad.MATERIAL_EXTRA_QUALITY)
            return true;
        return false;
    }
}
