/*
 * Holds the player's inventory as item id to count. SetBag loads it at start, AddBagItem adds to
 * counts and SubBagItem lowers them, removing an item when its count reaches zero or below. Counts
 * are kept in ObscuredInt fields, and BagInfo exposes them as plain values.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
public class SummonerBag
{
    /// <summary>
    /// 把物品放在背包里，用id做key重复了把数量累加即可
    /// 背包的信息初始化解析在这里
    /// </summary>
    private Dictionary<string, BagInfo> m_itemsBag = new Dictionary<string, BagInfo>();
    /// <summary>
    /// Set once SetBag has processed the initial dictionary.
    /// </summary>
    public bool isInitBagOver = false;
    public void SetBag(Dictionary<string, int> bags)
    {
        foreach (var item in bags)
        {
            BagInfo b = new BagInfo(item.Key, item.Value);

            // An id already in the bag keeps its current entry; SetBag neither overwrites nor
            // clears.
            if (!m_itemsBag.ContainsKey(b.itemid))
            {
                m_itemsBag.Add(b.itemid, b);
            }
        }
        isInitBagOver = true;
    }
    public void AddBagItem(string itemid, int cnt)
    {
        ItemPrototype item = ItemPrototypeLoad.GetItemPrototype(itemid);
        // Items without a prototype are not added at all.
        if (item == null) return;

        BagInfo b;

        //已有此物品则只增加数量
        if (GetBag().TryGetValue(itemid, out b))
        {
            // Existing entries grow in place, while unknown ids get a new entry with exactly cnt.
            b.count += cnt;
            cnt = b.count;
        }
        else
        {
            b = new BagInfo();
            b.itemid = itemid;
            b.count = cnt;
            m_itemsBag.Add(itemid, b);
        }
    }

    public void SubBagItem(Dictionary<string, int> itemList)
    {
        foreach (var item in itemList)
        {
            SubBagItem(item.Key, item.Value);
        }
    }

    /// <summary>
    /// Entries reaching zero or a negative count are removed; a missing id only logs an error.
    /// </summary>
    public void SubBagItem(string itemid, int cnt)
    {
        if (m_itemsBag.ContainsKey(itemid))
        {
            m_itemsBag[itemid].count -= cnt;
            if (m_itemsBag[itemid].count <= 0)
            {
                m_itemsBag.Remove(itemid);
            }
        }
        else
        {
            Debuger.LogError("玩家背包没有ID为：" + itemid + " 的道具");
        }
    }

    public Dictionary<string, BagInfo> GetBag()
    {
        return m_itemsBag;
    }

    /// <summary>
    /// Collects the prototypes, looked up through itemManager, of the bagged items whose type is
    /// 23; the role argument is not used.
    /// </summary>
    public List<ItemPrototype> GetFactionList(string role)
    {
        List<ItemPrototype> res = new List<ItemPrototype>();
        foreach (string itemid in m_itemsBag.Keys)
        {
            ItemPrototype item = MainThread.instance.itemManager.GetItemPrototype(itemid);
            if (item != null)
            {
                if (item.type == 23)
                {
                    res.Add(item);
                }
            }
        }
        return res;
    }

    public BagInfo GetBagInfo(string itemID)
    {
        if (m_itemsBag.ContainsKey(itemID))
        {
            return m_itemsBag[itemID];
        }
        return null;
    }

    /// <summary>
    /// Returns 0 for items not in the bag.
    /// </summary>
    public int GetItemByID(string itemid)
    {
        BagInfo item = null;
        m_itemsBag.TryGetValue(itemid, out item);
        if (null == item)
        {
            return 0;
        }
        return item.count;
    }

    public class BagInfo
    {
        public BagInfo()
        {

        }
        public BagInfo(string id, int cn)
        {
            itemid = id;
            count = cn;
        }
        public ObscuredString itemid;
        public ObscuredInt count;
        public string m_itemid
        {
            get
            {
                return itemid;
            }
         }
        public int m_count
        {
            get
            {
                return count;
            }
        }

        /// <summary>
        /// Builds a separate BagInfo with the same id and count, so changing the clone leaves the
        /// bag unchanged.
        /// </summary>
        public BagInfo Clone()
        {
            return new BagInfo(itemid, count);
        }
    }
}
