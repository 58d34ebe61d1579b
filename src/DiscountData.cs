/// <summary>
/// 限时打折数据结构
/// </summary>
public class DiscountData
{
    public int id;                                   // 配置id
    public string name;                              // 礼包名称
    public int level;                                // 等级限制
    public int price;                                // 魔石价格
    public int leftCount;                            // 剩余数量
    /// <summary>
    /// Maps an item key to the number of that item the pack gives.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, int> rewardMap;   // 获得物品列表
}
