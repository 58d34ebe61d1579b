/// <summary>
/// ItemType holds one row of the item type table, read in the column order id, bigtype, typeName,
/// buttonTip, sortIndex, itemid, orderId. ItemTypeLoad defines the type id constants and keeps the
/// loaded rows in an array indexed by type id. Item-based lookups resolve the type through
/// ItemPrototypeLoad first. Load must run before any lookup.
/// </summary>
public class ItemType
{
    /// <summary>
    /// <see cref="ItemTypeLoad"/>
    /// </summary>
    public int id;
    public string typeName = string.Empty;
    public string buttonTip = string.Empty;

    public int bigtype;
    public int sortIndex;

    /// <summary>
    /// 索引小于10000的为钥匙索引
    /// </summary>
    public string itemid;
    public int orderId;
    public const int GOLD = ItemTypeLoad.MONEY_GOLD, CASH = ItemTypeLoad.MONEY_RMB, SPAR = ItemTypeLoad.SPAR; // type ids Money finds its items by
    public const int Skin = ItemTypeLoad.SOULSHARDS, Mount = ItemTypeLoad.MATERIAL_EXTRA_QUALITY; // the two types with a compose count (UIDuiHuanItem.GetComposeNum)
}

public class ItemTypeLoad
{
    public const int WEAPON1 = 0; 
    public const int WEAPON2 = 1; 
    public const int ARMOR = 2;
    public const int DECORATE = 3;
    public const int SHOE = 4;
    public const int MATERIAL_EXTRA_QUALITY = 7;
    public const int EXP = 10;
    public const int MONEY_GOLD = 11;
    public const int MONEY_RMB = 12;
    public const int SLAVEEXPITEMNAME = 13;
    public const int ITEMHAVEEFFECT = 15;
    public const int BM_MEDAL = 17;//吧唧勋章
    public const int SOUL_MEDAL = 18;//魂灵勋章
    public const int HONOR = 19;//荣誉
    public const int MONEY_SUPERGOD = 20;
    public const int SOULSHARDS = 21;//魂晶
    public const int SOUL = 22;//魂力
    public const int FACTION = 23;//公会贡献
    public const int RUNE = 24;//符文

    /// <summary>
    /// Unlike the surrounding constants, this is an item id string, not a type id.
    /// </summary>
    public const string ITEM_ID_GOLD = "30001";
    public const int ENERGY = 25;//精神值
    public const int SPAR = 26;//内丹
    public const int ANYEQUIP = 27;//No.10000:指定普通rpg单职业物品:拔回的下界之塔宝藏
    public const int GENERALEQUIP = 28;// No.20000,综合职业物品:扭曲的时光泪珠
    public const int RANDOMSUIPIAN = 29;//未知终极碎片

    static ItemType[] itemType = null;

    /// <summary>
    /// Returns 0 when the type cannot be found.
    /// </summary>
    public static int GetItemTypeSortIndex(string itemId)
    {
        int typeid = ItemPrototypeLoad.GetTypeByItemId(itemId);
        ItemType type = Get(typeid);
        if (type != null)
        {
            return type.sortIndex;
        }
        return 0;
	}
    /// <summary>
    /// Only the upper bound is checked, so a negative typeid throws IndexOutOfRangeException. An id
    /// within range whose row was never loaded returns null without a log.
    /// </summary>
    public static ItemType Get(int typeid)
    {
        if (itemType != null && itemType.Length > typeid)
        {
            return itemType[typeid];
        }
        Debuger.LogError("找不到道具类型 typeid=" + typeid);
        return null;
    }

    /// <summary>
    /// Expects a known item id, because the prototype returned by GetItemPrototype is dereferenced
    /// directly.
    /// </summary>
    public static ItemType Get(string itemId)
    {
        int typeid = ItemPrototypeLoad.GetItemPrototype(itemId).type;
        return Get(typeid);
    }

    /// <summary>
    /// Expects the item's type to be loaded, because orderId is read from the result directly.
    /// </summary>
    public static int GetOrderSuoYaoTa(string itemId)
    {
        ItemType type = Get(itemId);
        return type.orderId;
    }

    public static void Load()
    {
        Csv.CsvReader rd = new Csv.CsvReader();
        rd.LoadURL("Data/Config/itemType.csv");

        // Sized to the row count plus one and indexed by type.id, so type ids above the row count
        // make Load throw.
        itemType = new ItemType[rd.getYCount() + 1];
        for (int y = 0; y < rd.getYCount(); y++)
        {
            ItemType type = new ItemType();
            int i = 0;
            type.id = rd.getInt(y, i++);
            type.bigtype = rd.getInt(y, i++);
            type.typeName = rd.getStr(y,i++);
            type.buttonTip = rd.getStr(y, i++);
            type.sortIndex = rd.getInt(y, i++);
            type.itemid = rd.getStr(y, i++);
            type.orderId = rd.getInt(y, i++);
          
            // The first row for a type id is kept and later duplicates are only logged.
            if (itemType[type.id] == null)
            {
                itemType[type.id] = type;
            }
            else
            {
                Debuger.LogError("item.xls表内道具类型表id重复 " + type.id);
            }
        }
    }
}
