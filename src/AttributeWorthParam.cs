/*
 * Reads AttributeWorthParam.csv into two static ComAttribute objects, one from rows tagged role
 * and one from rows tagged monster. The 26 cells after the tag go to attribute indices 0 to 25.
 * Rows with any other tag are skipped, and when several rows share a tag, the later row overwrites
 * the same indices. The getters return the shared objects themselves, so a change made by one
 * caller is seen by every later reader.
 */
using Csv;

public class AttributeWorthParam
{
    static ComAttribute roleAttribute = new ComAttribute();
    static ComAttribute monsterAttribute = new ComAttribute();
    public static void LoadConfig()
    {
        roleAttribute.Reset();
        monsterAttribute.Reset();
        CsvReader reader = new CsvReader();
        reader.LoadURL("Data/Config/Attribute/AttributeWorthParam.csv");
        for (int y = 0; y < reader.getYCount(); y++)
        {
            int offset = 0;
            string tag = reader.getStr(y, offset++);
            int countTag = -1;
            if (tag.Equals("role"))
            {
                countTag = 0;
            }
            else if (tag.Equals("monster"))
            {
                countTag = 1;
            }
            for (int i = 0; i < 26; i++)
            {
                if (countTag == 0)
                {
                    roleAttribute.SetAttributeByString(i, reader.getStr(y, offset++));
                }
                else if (countTag == 1)
                {
                    monsterAttribute.SetAttributeByString(i, reader.getStr(y, offset++));
                }
            }
        }
    }
    public static float GetRoleWorthParamByIndex(int index)
    {
        return roleAttribute.GetAttribute(index);
    }
    public static ComAttribute GetRoleWorthParam()
    {
        return roleAttribute;
    }
    public static ComAttribute GetMonsterWorthParam()
    {
        return monsterAttribute;
    }
}
