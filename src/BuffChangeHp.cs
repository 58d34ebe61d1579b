/*
 * Changes the role's HP by a flat or percentage amount each time the buff takes effect. xq is
 * 'type:value:factor[:hud]'. A value ending in % is a fraction of the role's max HP ("上限") or
 * current HP ("当前"), while any other value is a flat amount. Losses are capped by the releaser's
 * attributes times factor and may show a floating number. With an interval of 0 the buff acts
 * once, when it starts.
 */
using UnityEngine;

public class BuffChangeHp : Buff
{
    public const string NAME = "增减血";

    float m_changeValue;
    bool m_isRate;
    float m_changePercent;
    string m_paraTypeName = string.Empty;

    float m_subHpChangeFactor = 1;
    bool m_showSubHpHud = true;

    protected override void OnInit()
    {
        string[] paras = xq.Split(':');

        if(paras.Length == 3 || paras.Length == 4)
        {
            m_showSubHpHud = true;
            // A fourth field of "0" hides the damage number for HP loss. Heal numbers are still
            // shown.
            if (paras.Length == 4 && paras[3] == "0")
            {
                m_showSubHpHud = false;
            }

            // float.Parse throws FormatException on malformed text, so unlike the other buffs a
            // bad value here is not turned into a default.
            m_subHpChangeFactor = float.Parse(paras[2]);

            m_changePercent = 0;
            m_changeValue = 0;

            if (paras[1].EndsWith("%"))
            {
                m_isRate = true;
                m_changePercent = float.Parse(paras[1].Substring(0, paras[1].Length - 1)) / 100.0f;
            }
            else
            {
                m_isRate = false;
                m_changeValue = float.Parse(paras[1]);
            }

            m_paraTypeName = paras[0];
        }
        else
        {
            m_changeValue = 0;
            m_changePercent = 0;
            m_isRate = false;
            Debuger.LogError("状态出错，参数个数不对 id:" + prototype.id);
            return;
        }
    }

    protected override void OnEffect()
    {
        int changeValue = GetChangeValue();
        if (changeValue == 0)
        {
            return;
        }

        // The cap applies only to losses from a known releaser with a positive factor. For
        // example, a change of -500 with attributes 100 and 150 and a factor of 2 gives a cap of
        // 300, so the change becomes -300.
        if (changeValue < 0 && m_roleRelease != null && m_subHpChangeFactor > 0)
        {
            float ad = m_roleRelease.m_attriAgent.GetRoleAttribute(1, true);
            float addam = m_roleRelease.m_attriAgent.GetRoleAttribute(3, true);
            float max = Mathf.Max(ad, addam);
            int damageCap = (int)(max* m_subHpChangeFactor);

            if (-changeValue > damageCap)
            {
                changeValue = -damageCap;
            }
        }

        // Numbers are drawn only when the role's title point is on screen.
        if (m_role.damageNumTitle != null && HudManager.WorldOnScreen(m_role.damageNumTitle.position))
        { 
            if(changeValue < 0 && m_role.damageNumTitle != null && m_showSubHpHud)
            {
                HudManager.Damage(m_role, null, -changeValue, HudManager.DamageType.putou, m_role.IsPlayerOrFriend());
            }

            if (changeValue > 0 && m_role.damageNumTitle != null)
            {
                HudManager.Damage(m_role, null, changeValue, HudManager.DamageType.addBlood, m_role.IsPlayerOrFriend());
            }
        }

        // DecreaseHp takes the amount to lose, so the sign is flipped: a loss becomes positive
        // damage and a heal becomes negative damage.
        changeValue = -changeValue;

        var damage = new Damage(m_roleRelease, changeValue);
        m_role.DecreaseHp(damage, false);
    }

    int GetChangeValue()
    {
        if (m_isRate)
        {
            float value = 0;
            if (m_paraTypeName == "上限")
            {
                value = m_role.m_attriAgent.GetRoleAttribute(UnitData.ATTR_HP);
                value *= m_changePercent;
            }
            else if (m_paraTypeName == "当前")
            {
                // Current HP is divided by m_levelHpMul before the percentage is applied.
                value = m_role.getHp() / m_role.m_attriAgent.m_levelHpMul;
                value *= m_changePercent;
            }
            else
            {
                Debuger.LogError("状态出错 id:" + prototype.id);
            }
            // The cast to int truncates toward zero, so -10% of 155 gives -15.
            return (int)value;
        }

        return (int)m_changeValue;
    }

    protected override bool OnlyEffectOnce()
    {
        if (prototype.interval == 0)
            return true;

        return false;
    }

    protected override bool IsEffectOnPlay() 
    {
        if (prototype.interval == 0)
            return true;

        return false;
    }
}
