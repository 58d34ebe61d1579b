/*
 * Collects every ItemEvolve entry of one type from the global ItemEvolveLoad table into a new list
 * in dictionary enumeration order. When no entry matches, the result is an empty list, not null.
 */
using System.Collections.Generic;

public class EquipResolve
{
    private EquipRoleAgent m_equipAgent;
    public EquipResolve(EquipRoleAgent equipAgent)
    {
        m_equipAgent = equipAgent;
    }

    public List<ItemEvolve> GetItemEvoleByType(int type)//装备进阶1 天命进阶2
    {
        Dictionary<string, ItemEvolve> itemEvoleInfo = ItemEvolveLoad.itemEvolves;
        List<ItemEvolve> returnResult = new List<ItemEvolve>();
        foreach (var KeyValue in itemEvoleInfo)
        {
            if (KeyValue.Value.type == type)
            {
                returnResult.Add(KeyValue.Value);
            }
        }
        return returnResult;
    }
}
