/*
 * Fills a text-only summary of one soul chain. It shows the chain name, the names of its souls in
 * parentheses, and its attribute bonus. If the chain has no bonus it shows a zero placeholder
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoulCompanionItem : MonoBehaviour
{

    public UILabel m_lblName;
    public UILabel m_lblCompanion;
    public UILabel m_lblBuff;
    public UILabel m_lblBuffValue;

    public void init(ConfigSoul.SoulChain soulChain)
    {
        m_lblName.text = soulChain.name;
        m_lblCompanion.text = getSoulName(soulChain.soul1, soulChain.soul2, soulChain.soul3, soulChain.soul4);
        List<string> attributes = new List<string>();
        attributes.Add(soulChain.attributeId);
        BuffTips buffTips = new BuffTips(attributes);
        // Falls back to a zero-percent life placeholder and logs a warning when the attribute
        // yields no tip.
        if (buffTips.tips.Count > 0)
        {
            m_lblBuff.text = buffTips.tips[0].uitext;
            m_lblBuffValue.text = "[66ceff]+" + buffTips.tips[0].uiValue;
        }
        else
        {
            m_lblBuff.text = StrUtil.GetStr("生命提高");
            m_lblBuffValue.text = "[66ceff]+0.0%";
            Debug.LogWarning(string.Format("斗魂链接\"{0}\", id={1} 没有buff加成？", soulChain.name, soulChain.id));
        }
    }

    /// <summary>
    /// Joins the names of the non-empty ids with "、". The display flag puts the separator only
    /// between names, never before the first. For example, if only id1 and id3 are set, the result
    /// is "(" + name1 + "、" + name3 + "[ffffff])". If all are empty, the result is "([ffffff])".
    /// The colour tag resets the colour before the closing parenthesis.
    /// </summary>
    private string getSoulName(string id1, string id2, string id3, string id4)
    {
        bool display = false;
        string result = "(";
        if (id1 != string.Empty)
        {
            display = true;
            result += MainThread.instance.itemManager.GetItemName(id1);
        }
        if (id2 != string.Empty)
        {
            if (display)
            {
                result += "、";
            }
            result += MainThread.instance.itemManager.GetItemName(id2);
            display = true;
        }
        if (id3 != string.Empty)
        {
            if (display)
            {
                result += "、";
            }
            result += MainThread.instance.itemManager.GetItemName(id3);
            display = true;
        }
        if (id4 != string.Empty)
        {
            if (display)
            {
                result += "、";
            }
            result += MainThread.instance.itemManager.GetItemName(id4);
            display = true;
        }
        result += "[ffffff])";
        return result;
    }
}
