/*
 * Turns configuration text into numbers derived from a role's attributes. GetSkillLevelValue reads
 * a single "name:percent" pair and scales the role's level or one attribute by it.
 * TryPraseExAttributesFixData parses a comma-separated list of "name:coefficient" pairs into an
 * ExAttributesFixData; its GetExAttributesSumValue later evaluates the weighted sum against a live
 * role. Attribute names resolve to ids through AttributeDefineLoad, so its tables must be loaded
 * first.
 */
using System;
using System.Collections.Generic;

public class AttributeTextToValue
{
    public static bool GetSkillLevelValue(RoleData roledata, string text, out int value)
    {
        value = 0;
        string[] k_vList = text.Split(':');
        if (k_vList.Length != 2)
        {
            Debuger.LogError("GetSkillLevelValue获得技能升级提示text格式出错(属性名:百分比)！text:" + text);
            return false;
        }

        string name = k_vList[0];
        float rate = 0;
        // Splitting on '%' drops the percent sign, so "50%" and "50" both give a rate of 50.
        string[] ay = k_vList[1].Split('%');
        if (!float.TryParse(ay[0], out rate))
        {
            return false;
        }
        if (name == "等级")
        {
            // Adding 0.5 before the int cast rounds to the nearest integer for non-negative
            // values: "等级:50%" at level 31 gives 15.5 + 0.5 = 16.
            value = (int)((int)roledata.summonerData.level * rate / 100f + 0.5f);
            return true;
        }
        int index = AttributeDefineLoad.GetIndexByName(name);
        if (index == -1)
        {
            return false;
        }
        float temp = roledata.m_attriAgent.GetRoleAttribute(index, true) * rate / 100f;
        value = (int)(temp + 0.5f);
        return true;
    }

    public class ExAttributesFixData
    {
        public float m_baseValue;
        public float m_levelFix;
        public Dictionary<int, float> m_attributesFix;

        public ExAttributesFixData()
        {
            m_baseValue = 0;
            m_levelFix = 0;
            m_attributesFix = new Dictionary<int, float>();
        }

        /// <summary>
        /// Sum = base + level × levelFix + Σ attribute × coefficient. For example, "常量:100,等级:2" at
        /// level 10 gives 100 + 20 = 120.
        /// </summary>
        public float GetExAttributesSumValue(BaseRole role, bool withHpMul = true)
        {
            float sum = m_baseValue;
            sum += role.GetRoleLevel() * m_levelFix;
            foreach (KeyValuePair<int, float> kv in m_attributesFix)
            {
                sum += role.m_attriAgent.GetRoleAttribute(kv.Key, withHpMul) * kv.Value;
            }
            return sum;
        }

        public float GetExAttributesFixMul(int index)
        {
            // TryGetValue overwrites mul with 0 on a miss, so the explicit return of 1 is what
            // makes an absent attribute neutral.
            float mul = 1;
            if (m_attributesFix.TryGetValue(index, out mul))
            {
                return mul;
            }
            return 1;
        }
    }

    public static bool TryPraseExAttributesFixData(string content, out ExAttributesFixData attackData)
    {
        string[] strList = content.Split(',');
        if (strList.Length == 0)
        {
            attackData = null;
            return false;
        }

        ExAttributesFixData data = new ExAttributesFixData();
        int validateNum = 0;
        foreach (string str in strList)
        {
            string[] k_vList = str.Split(':');
            if (k_vList.Length != 2)
            {
                continue;
            }
            string name = k_vList[0];
            string valueText = k_vList[1];
            float val = Csv.Util.FloatParse(valueText, 0f);
            // validateNum counts pairs with a recognised name. Entries with unknown attribute
            // names are uncounted again below, so parsing fails only when no pair was usable.
            ++validateNum;
            if (name == "常量")
            {
                data.m_baseValue += val;
            }
            else if (name == "等级")
            {
                data.m_levelFix += val;
            }
            else
            {
                int index = AttributeDefineLoad.GetIndexByName(name);
                if (index != -1)
                {
                    // Repeated names accumulate: "等级:1,等级:2" gives a levelFix of 3.
                    if (data.m_attributesFix.ContainsKey(index))
                    {
                        data.m_attributesFix[index] += val;
                    }
                    else
                    {
                        data.m_attributesFix.Add(index, val);
                    }
                }
                else
                {
                    --validateNum;
                }
            }
        }

        if (validateNum == 0)
        {
            attackData = null;
            return false;
        }

        attackData = data;
        return true;
    }
}
