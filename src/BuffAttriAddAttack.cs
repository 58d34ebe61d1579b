/*
 * Buff that grants an extra attack value for its prototype's skills. It registers parsed attribute
 * text with the role's BuffAddAttackMgr on init and removes it on exit.
 */
using UnityEngine;

public class BuffAttriAddAttack : Buff
{
    public const string NAME = "属性攻击";
    private bool m_ignoreDefence = false;
    private bool m_isValidate = false;
    private string m_attributesContent = string.Empty;
    public BuffAttriAddAttack() { }
    //override
    protected override void OnInit()
    {
        m_isValidate = false;
        string[] strArr = xq.Split('|');
        if (strArr.Length == 2)
        {
            m_attributesContent = strArr[0];
            // The parameter is "attributes|flag". A flag of "0" means the bonus ignores defence,
            // and any other text means it does not.
            m_ignoreDefence = strArr[1] == "0" ? true : false;

            // Remembered so that OnExit removes only an entry that was actually added.
            m_isValidate = m_role.buffAgent.m_addAttackMgr.AddAttackData(this, m_attributesContent, m_ignoreDefence);
        }
        else
        {
            Debuger.LogError("属性增加攻击状态参数不符合规范，参数：" + xq + ", 状态ID:" + prototype.id);
        }

    }
    //override
    protected override void OnExit()
    {
        if (m_isValidate)
        {
            m_role.buffAgent.m_addAttackMgr.RemoveAttackData(this);
        }
    }
}
