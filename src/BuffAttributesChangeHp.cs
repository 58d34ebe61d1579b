/*
 * Buff that heals or damages the role by an amount computed from attributes. OnInit parses
 * "change|max|hud|source" into attribute formulas and flags. The amount is computed on the first
 * OnEffect and again whenever the releaser changes. Each OnEffect then shows a floating number and
 * passes the negated amount to DecreaseHp. With a zero prototype interval the buff applies once,
 * at play.
 */
using UnityEngine;

public class BuffAttributesChangeHp : Buff
{
    public const string NAME = "属性增减血";
    AttributeTextToValue.ExAttributesFixData m_changeData;
    AttributeTextToValue.ExAttributesFixData m_maxData;
    int m_changeValue;
    int m_maxValue;
    bool m_hasSetChange;
    bool m_isValidate;
    bool m_hasLimit = true;
    bool m_showSubHpHud = true;

    bool m_useSelfAttribute = true;
    public BuffAttributesChangeHp() { }
    protected override void OnInit()
    {
        m_changeValue = 0;
        m_maxValue = 0;
        m_hasLimit = true;
        m_showSubHpHud = true;
        m_useSelfAttribute = true;
        m_changeData = null;
        m_maxData = null;
        m_isValidate = false;
        m_hasSetChange = false;

        string[] strArr = xq.Split('|');
        if (strArr.Length == 4)
        {
            if (!AttributeTextToValue.TryPraseExAttributesFixData(strArr[0], out m_changeData))
            {
                Debuger.LogError("解析状态列表出错，参数：" + xq + ", 状态id:" + prototype.id);
                return;
            }
            // A max field of "-1" means no cap; any other value is parsed as a second formula.
            m_hasLimit = false;
            if (strArr[1] != "-1")
            {
                m_hasLimit = true;
                if (!AttributeTextToValue.TryPraseExAttributesFixData(strArr[1], out m_maxData))
                {
                    Debuger.LogError("解析状态列表出错，参数：" + xq + ", 状态id:" + prototype.id);
                    return;
                }
            }
            // A field 2 of "0" hides the number for hp loss. A field 3 of "0" evaluates against
            // the role itself, and any other text evaluates against the releaser when there is
            // one.
            m_showSubHpHud = strArr[2] == "0" ? false : true;
            m_useSelfAttribute = strArr[3] == "0" ? true : false;

            m_hasSetChange = false;
            m_isValidate = true;
        }
        else
        {
            Debuger.LogError("属性增减血状态出错，参数个数不对 id:" + prototype.id);
        }
    }

    /// <summary>
    /// Floors the formula's sum, and a zero result returns before the cap is read. With a cap the
    /// magnitude is clamped, e.g. a change of -150 with a max of 100 gives -100, while 80 stays 80.
    /// </summary>
    void SetChangeValue()
    {
        if (!m_useSelfAttribute && m_roleRelease != null)
        {
            m_changeValue = Mathf.FloorToInt(m_changeData.GetExAttributesSumValue(m_roleRelease, false));
        }
        else
        {
            m_changeValue = Mathf.FloorToInt(m_changeData.GetExAttributesSumValue(m_role, false));
        }

        if (m_changeValue == 0)
        {
            return;
        }
        //有些buff会根据源头计算出一个血量的变化值，这个时候这个值就固定不变了
        if (m_hasLimit)
        {
            if (!m_useSelfAttribute && m_roleRelease != null)
            {
                m_maxValue = Mathf.FloorToInt(m_maxData.GetExAttributesSumValue(m_roleRelease, false));
            }
            else
            {
                m_maxValue = Mathf.FloorToInt(m_maxData.GetExAttributesSumValue(m_role, false));
            }

            if (m_changeValue > 0)
            {
                if (m_changeValue > m_maxValue)
                {
                    m_changeValue = m_maxValue;
                }
            }
            else
            {
                if (-m_changeValue > m_maxValue)
                {
                    m_changeValue = -m_maxValue;
                }
            }
        }
    }

    public override void ChangeRoleRelease(BaseRole roleRelease)
    {
        base.ChangeRoleRelease(roleRelease);
        SetChangeValue();
    }
    //override
    protected override void OnEffect()
    {
        if (!m_isValidate)
        {
            return;
        }
        // Computed on the first effect and then fixed, unless ChangeRoleRelease recomputes it.
        if (!m_hasSetChange)
        {
            m_hasSetChange = true;
            SetChangeValue();
        }
        if (m_changeValue == 0)
        {
            return;
        }
        // Numbers are shown only when the role's title anchor is on screen. Hp loss uses putou,
        // and only when enabled; gain uses addBlood.
        if (m_role.damageNumTitle != null && HudManager.WorldOnScreen(m_role.damageNumTitle.position))
        {
            if (m_changeValue < 0 && m_role.damageNumTitle != null && m_showSubHpHud)
            {
                HudManager.Damage(m_role, null, -m_changeValue, HudManager.DamageType.putou, m_role.IsPlayerOrFriend());
            }
            if (m_changeValue > 0 && m_role.damageNumTitle != null)
            {
                HudManager.Damage(m_role, null, m_changeValue, HudManager.DamageType.addBlood, m_role.IsPlayerOrFriend());
            }
        }
        // A positive change is passed as negative damage, e.g. +30 becomes a Damage of -30.
        int value = -m_changeValue;
        Damage damage = new Damage(m_roleRelease, value);
        m_role.DecreaseHp(damage, false);
    }

    //override
    protected override bool OnlyEffectOnce()
    {
        // A zero interval makes this a one-shot buff.
        if (prototype.interval == 0)
        {
            return true;
        }
        return false;
    }

    //override
    override protected bool IsEffectOnPlay()
    {
        if (prototype.interval == 0)
        {
            return true;
        }
        return false;
    }
}
