/// <summary>
/// Describes one weighted entry of a drop group, built either from an item id and count or from a
/// table row read in fixed column order: id, dropid, itemid, showItemId, count, getWeight,
/// showWeight, freeLimit, dropEffectid. A numeric cell that fails to parse is logged and its field
/// stays 0. ItemManager.InitLoadDropWeight collects these entries into lists keyed by dropid and
/// into an index keyed by id.
/// </summary>
public class ItemDropWeight
{
    /// <summary>
    /// <see cref="WeightDrop.id"/>
    /// </summary>
    public string id = string.Empty;
    public string dropid = string.Empty;
    public string itemid = string.Empty;
    public string showItemId = string.Empty;
    public int count;
    public int getWeight;
    public int showWeight;
    public int freeLimit;
    public string dropEffectid;

    public ItemDropWeight(string itemid, int count)
    {
        this.itemid = itemid;
        this.count = count;
    }
    public ItemDropWeight(Csv.CsvReader reader, int i)
    {
        int index = 0;
        id = reader.getStr(i, index++);
        dropid = reader.getStr(i, index++);
        itemid = reader.getStr(i, index++);
        showItemId = reader.getStr(i, index++);
        if (!int.TryParse(reader.getStr(i, index++), out count))
        {
            Debuger.LogError("itemDrop.xls内物品权重表,数量:" + count);
        }
        if (!int.TryParse(reader.getStr(i, index++), out getWeight))
        {
            Debuger.LogError("itemDrop.xls内物品权重表,抽取权重:" + getWeight);
        }
        if (!int.TryParse(reader.getStr(i, index++), out showWeight))
        {
            Debuger.LogError("itemDrop.xls内物品权重表,翻牌权重:"+ showWeight);
        }
        if (!int.TryParse(reader.getStr(i, index++), out freeLimit))
        {
            Debuger.LogError("itemDrop.xls内物品权重表,非付费抽取限制:" + freeLimit);
        }
        dropEffectid = reader.getStr(i, index++);
    }
}
