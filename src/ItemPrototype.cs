/// <summary>
/// Holds one row of item configuration plus a lazily resolved ItemType used to classify the item.
/// The type record is fetched from ItemTypeLoad on the first use of IsEquipType or IsNeedShowInBag
/// and then cached, so a later change to type is not seen by these checks.
/// </summary>
public class ItemPrototype
{
    public static class TypeEnum { public const int TheaterGold = ItemTypeLoad.MONEY_GOLD, RoleDropGolds = ItemTypeLoad.SOUL_MEDAL; } // the drop types picked up as money (RoleDropBase: 18 shows the jingpo icon)
    public string id = string.Empty;
    public string name = string.Empty;
    public int careerIndex = -1;

    public string icon = string.Empty;
    public string smallIcon = string.Empty;

    /// <summary>
    /// Filled by ItemPrototypeLoad from the column it logs as the stacking count; a parse failure
    /// there stores 0.
    /// </summary>
    public int forlder = 1;
    public int type = -1; ///text:类型:不填为不可堆叠道具,填写基本道具类型(详见）
    public string describe = string.Empty;

    public string[] buffs;  //只有type==6道具是药品时有相应btuff或无则闲：6,020001
    public bool isBinding;
    public bool isCanSell;

    public string priceid = string.Empty;   //:76->76-系统默认商店表先配置不等于零就查找。
    public string getwayid = string.Empty;
    public int useValue;        //:6->使用直接加值：type=6， 20001  currency==6==配道具直接加的货币 itemid==20001==配道具上的数量
    public int quality;

    public string attribute = string.Empty;
    public string attributeDistribution = string.Empty;

    public string itemFrame = string.Empty; //品质框

	//设备属性评分
	public float InitialValue;  //初始值
	public float BonusRatio;    //X * BonusRatio == Y*BonusRatio

    ItemType m_typePrototype;

    public bool IsEquipType()
    {
        // Big type 0 marks equipment.
        return typePrototype.bigtype == 0;
    }

    public bool IsNeedShowInBag()
    {
        // A sortIndex of -1 keeps the item out of the bag.
        return typePrototype.sortIndex != -1;
    }
    //装备类
    ItemType typePrototype
    {
        get
        {
            if (m_typePrototype == null)
            {
                m_typePrototype = ItemTypeLoad.Get(type);
            }
            return m_typePrototype;
        }
    }
}
