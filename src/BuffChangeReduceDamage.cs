/// <summary>
/// 角色状态：受到的伤害产生变化
/// 状态参数格式如下：
///      value1|type:subtype:value|damageType（子伤害类型）
///      第一个参数为比例，自定义增加值，百分比，比如300=百分之300
///      第二个参数为给伤害打提供保护的伤害类型
///      第三个参数为被提供的伤害类型,不填则无效果
/// </summary>
public class BuffChangeReduceDamage : Buff
{
    public const string NAME = "受到的伤害加剧";
    /// <summary>
    /// 伤害类型-保护类
    /// </summary>
    private BuffDamageManage.DamageItem m_item;
    private bool m_isValidate;

    private string m_typeName = string.Empty;
    public BuffChangeReduceDamage()
    {
    }
    /// <summary>
    /// Expects three '|' parts: a rate, "name:subtype:value" and a damage type. Any other shape
    /// logs an error and leaves m_isValidate false, so OnExit unregisters nothing.
    /// </summary>
    protected override void OnInit()
    {
        // 初始化
        this.m_item = new BuffDamageManage.DamageItem();
        this.m_isValidate = false;
        // 获取参数
        string[] value = this.effectArg.Split('|');
        if (value.Length == 3)
        {
            // 0. 加剧类型
            string[] protecttype = value[1].Split(':');
            if (protecttype.Length == 3)
            {
                // This name picks the m_hitedSubDamages list through BuffDamageManage.GetIndex;
                // OnExit computes the same index to remove the entry.
                m_typeName = protecttype[0];
                // 1. 加剧幅度 子类型
                this.m_item.m_type = Csv.Util.IntParse(protecttype[1]);
                // 2. 加剧幅度 数值
                if (protecttype[2].EndsWith("%"))
                {
                    // The '%' is optional, so "30%" and "30" both give m_damage 0.3.
                    protecttype[2] = protecttype[2].Substring(0, protecttype[2].Length - 1);
                }
                this.m_item.m_damage = Csv.Util.FloatParse(protecttype[2]) / 100f;
            }
            else
            {
                Debuger.LogError("受到的伤害加剧--状态参数格式不正确，找策划（alneren），参数：" + effectArg + ", 状态ID:" + this.prototype.id);
                return;
            }

            //比例
            string str = value[0];
            if (value[0].EndsWith("%"))
            {
                str = value[0].Substring(0, value[0].Length - 1);
            }
            // Example: "300%" or "300" gives a rate of 3.0.
            this.m_item.m_rate = Csv.Util.IntParse(str, 100) / 100f;

            //被保护伤害类型
            this.m_item.m_damageType = Csv.Util.IntParse(value[2], -1);

            //挂载保护技能ID
            if (this.prototype.HasSkillList())
            {
                // The item is registered, keyed by this buff, only when the prototype has a skill
                // list; only then does OnExit remove it.
                var index = (int)BuffDamageManage.GetIndex(m_typeName);
                this.m_role.buffAgent.m_damage.m_hitedSubDamages[index].Add(this, m_item);
                this.m_isValidate = true;
            }
            else
            {
                Debuger.LogError("受到的伤害加剧：对特定技能有效，参数不能为空！");
            }
            return;
        }
        Debuger.LogError("受到的伤害加剧--状态参数格式不正确，找策划（alneren），参数：" + effectArg + ", 状态ID:" + this.prototype.id);
    }
    protected override void OnExit()
    {
        if (this.m_isValidate)
        {
            var index = (int)BuffDamageManage.GetIndex(m_typeName);
            this.m_role.buffAgent.m_damage.m_hitedSubDamages[index].Remove(this);
        }
        // The item is dropped on exit whether or not it was registered.
        this.m_item = null;
    }
}
