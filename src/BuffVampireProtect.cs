/*
 * A buff that grants a shield filled by lifesteal. Its xq is a weighted attribute formula, and the
 * rounded result becomes the role's maximum shield HP in BuffVampireProtectHP.
 */
using UnityEngine;

public class BuffVampireProtect : Buff
{
    public const string NAME = "生命偷取护盾";
    protected override void OnInit()
    {
        m_isValidate = false;
        m_attributesContent = xq;

        AttributeTextToValue.ExAttributesFixData buffExFix = null;
        if (AttributeTextToValue.TryPraseExAttributesFixData(xq, out buffExFix))
        {
            int maxHP = Mathf.RoundToInt(buffExFix.GetExAttributesSumValue(m_role));
            // A formula that yields zero or less leaves the buff unregistered, and OnExit then
            // does nothing.
            if (maxHP > 0)
            {
                m_role.buffAgent.m_vampireProtectHP.SetMaxProtectHP(this, maxHP);
                m_isValidate = true;
            }
        }
    }

    protected override void OnExit()
    {
        if (m_isValidate)
        {
            StopBuffEffects();
            // Clear resets the shared shield state, not only this buff's share.
            m_role.buffAgent.m_vampireProtectHP.Clear();
        }
    }

    protected override bool IsShieldBuffEffects()
    {
        return true;
    }

    private bool m_isValidate;
    private string m_attributesContent = string.Empty;
}
