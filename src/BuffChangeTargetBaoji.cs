/// <summary>
/// 改变目标的暴击伤害
/// 1.0=默认+100%暴击伤害，1.5=默认+150%暴击伤害
/// 0.5=默认降低50%暴击伤害
/// </summary>
public class BuffChangeTargetBaoji : Buff
{
    public const string NAME = "增减被暴击伤害";
    /// <summary>
    /// 改变暴击的系数
    /// </summary>
    private float m_changeMul;
    private bool m_isValidate;
    public BuffChangeTargetBaoji()
    {
    }
    protected override void OnInit()
    {
        this.m_isValidate = false;
        // Only a '%'-suffixed argument is accepted, e.g. "150%" gives 1.5. Anything else logs an
        // error and leaves m_isValidate false.
        if (this.effectArg.EndsWith("%"))
        {
            string NumberString = this.effectArg.Substring(0, this.effectArg.Length - 1);
            this.m_changeMul = Csv.Util.FloatParse(NumberString) / 100f;
            // 挂载生效技能ID
            if (this.prototype.HasSkillList())
            {
                // With isAllSkill, the multiplier is added to a shared buff value. Otherwise it is
                // stored per buff in m_changeBaojiMgr and counted only for skills the prototype
                // lists.
                if (this.prototype.isAllSkill)
                {
                    this.m_role.buffAgent.ChangeBuffValue(BuffBaseAgent.Value.ChangeTargetBaoji, this.m_changeMul);
                }
                else
                {
                    this.m_role.buffAgent.m_changeBaojiMgr.AddChangeValue(this, this.m_changeMul);
                }
                // m_isValidate records that one of the two registrations happened, so OnExit
                // undoes the matching one.
                this.m_isValidate = true;
            }
            else
            {
                Debuger.LogError("增减被暴击伤害：对特定技能有效，参数不能为空！");
            }
        }
        else
        {
            Debuger.LogError("增减被暴击伤害参数错误，状态id:" + this.prototype.id);
        }
    }
    protected override void OnExit()
    {
        if (this.m_isValidate)
        {
            if (this.prototype.isAllSkill)
            {
                // Subtracting the same multiplier removes only this buff's share and leaves other
                // buffs' contributions in the shared value.
                this.m_role.buffAgent.ChangeBuffValue(BuffBaseAgent.Value.ChangeTargetBaoji, -this.m_changeMul);
            }
            else
            {
                this.m_role.buffAgent.m_changeBaojiMgr.RemvoeChangeValue(this);
            }
        }
    }
}
