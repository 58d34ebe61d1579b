/*
 * Builds tooltip data from buff ids. Attribute buffs are summed into flat and rate totals that
 * become tips, other buffs add their explain text, and unknown ids are skipped.
 */
using System.Collections.Generic;
public class BuffTips
{
    public List<AttributeTip.Tip> tips;
    public List<string> buffTips = new List<string>();
    public BuffTips(List<string> buffs)
    {
        ComAttribute value = new ComAttribute();
        ComAttribute rate = new ComAttribute();
        foreach (string effect in buffs)
        {
            BuffPrototype proto = MainThread.instance.buffManager.GetBuffPrototype(effect);
            if (proto != null)
            {
                if (RoleAttributeAgent.IsAttributeBuff(proto))
                {
                    BuffChangeAttribute.AddBuffToAttribute(proto.id, value, rate);
                }
                else
                {
                    buffTips.Add(proto.explain);
                }
            }
        }
        // Flat tips are always built; rate tips are appended only when some rate was set.
        tips = AttributeTip.GetItemAttri(value, false);
        if (!rate.IsEmpty())
        {
            tips.AddRange(AttributeTip.GetItemAttri(rate, true));
        }
    }

}
