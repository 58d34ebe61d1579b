/*
 * Loads attribute rows by id from AttributeAllotParam.csv into a static dictionary through
 * Config.ImplLoadAttr, clearing it first so a reload replaces old entries. GetCopy returns Clone
 * of the entry, or of a new empty ComAttribute for an unknown id.
 */
using System.Collections.Generic;

public class AttributeAllotParam
{
    static Dictionary<string, ComAttribute> attrs = new Dictionary<string, ComAttribute>();
    public static void LoadConfig()
    {
        attrs.Clear();
        Config.ImplLoadAttr(attrs, "Data/Config/Attribute/AttributeAllotParam.csv", false);
    }
    public static ComAttribute GetCopy(string attributeId)
    {
        ComAttribute cattribute;
        if (!attrs.TryGetValue(attributeId, out cattribute))
        {
            cattribute = new ComAttribute();
        }
        return cattribute.Clone();
    }
}
