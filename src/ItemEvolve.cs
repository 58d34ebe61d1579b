/*
 * Describes one evolve recipe: the materials and counts it needs and, through IsCanEvolve, whether
 * a bag dictionary covers every one.
 */
using System.Collections.Generic;

public class ItemEvolve
{
    public string id;
    public int type;
    public string targetItemId;
    public Dictionary<string, int> materials = new Dictionary<string, int>();
    public string unlockValue = string.Empty;

    public bool IsCanEvolve(Dictionary<string, SummonerBag.BagInfo> roleItems)
    {
        // An empty material list passes. A material missing from the bag, or present with count 2
        // against a need of 3, fails.
        foreach (KeyValuePair<string, int> item in materials)
        {
            if (roleItems.ContainsKey(item.Key) == false
                || roleItems[item.Key].count < item.Value)
            {
                return false;
            }
        }
        return true;
    }

    public bool isUnlock()
    {
        return true;
    }

    public string GetUnlockConditionStr()
    {
        return StrUtil.GetStr("无需条件");
    }
}
