
/// <summary>
/// 装备觉醒数据类
/// </summary>
public class AwakenData
{
    /// <summary>
    /// 属性条ID
    /// </summary>
    public int id;

    /// <summary>
    /// 属性类型（属性配置表CSV对应类型字段）
    /// </summary>
    public int type;

    /// <summary>
    /// 属性条品质
    /// </summary>
    public int quality;
    /// <summary>
    /// 属性等级
    /// </summary>
    public int level;

    /// <summary>
    /// Plain holder; Equip.EquipAwakenDataUpLevel changes level in place.
    /// </summary>
    public AwakenData(int id, int type, int quality, int level)
    {
        this.id = id;
        this.type = type;
        this.quality = quality;
        this.level = level;
    }
}
