/*
 * Builds the attribute and buff lines shown in an item's tooltip. It starts from a copy of the
 * prototype's attribute, folds attribute-type buffs into it through BuffChangeAttribute, and
 * collects the explanation text of the other buffs. Formatting depends on ShowType, and
 * buff-derived attribute lines are appended last.
 */
using System.Collections.Generic;

public class ItemShowTip
{
    public enum ShowType
    {
        Normal,
        Fashion,
    }

    public List<AttributeTip.Tip> tips = new List<AttributeTip.Tip>();
    public List<string> buffTips = new List<string>();

    public ItemShowTip(string itemid, ShowType type = ShowType.Normal)
    {
        ItemPrototype prototype = MainThread.instance.itemManager.GetItemPrototype(itemid);
        if (prototype == null)
        {
            // An unknown item leaves both lists empty, because they are created at declaration.
            return;
        }

        ComAttribute showAttri = Config.instance.GetAttributeCopy(prototype.attribute);
        ComAttribute showBuffAttri = new ComAttribute();

        foreach (string buffid in prototype.buffs)
        {
            BuffPrototype buff = MainThread.instance.buffManager.GetBuffPrototype(buffid);
            if (buff != null)
            {
                if (RoleAttributeAgent.IsAttributeBuff(buff))
                {
                    // Both the base copy and the separate buff attribute are passed in. Any values
                    // this call puts into showBuffAttri are listed after the base lines.
                    BuffChangeAttribute.AddBuffToAttribute(buff.id, showAttri, showBuffAttri);
                }
                else
                {
                    // Non-attribute buffs become plain explanation text instead of attribute
                    // lines.
                    buffTips.Add(buff.explain);
                }
            }
        }

        if (type == ShowType.Normal)
        {
            tips = AttributeTip.GetItemAttri(showAttri);
        }
        else
        {
            tips = AttributeTip.GetFashionAttri(showAttri);
        }

        // Buff-derived lines are always formatted through GetItemAttri with the extra flag, even
        // when the Fashion layout was used for the base lines.
        if (!showBuffAttri.IsEmpty())
        {
            tips.AddRange(AttributeTip.GetItemAttri(showBuffAttri, true));
        }
    }
}
