using System;

/// <summary>
/// 作用目标组: which roles an event, AI condition or AI action works on. The table text is
/// "type" or "type|param": type is a number or a name of Type (1 or "Enemy" for the source's enemies);
/// a param keeps only roles of that prototype id or carrying that flag. Unknown text gives NONE.
/// </summary>
public class SkillEffectTarget
{
    public enum Type
    {
        NONE = 0,
        Enemy = 1,      //敌人
        Friend = 2,     //友方（不含自己）
        Self = 3,       //自己
        Target = 4,     //当前目标（仇恨目标）
        All = 5,        //所有角色
    }

    public Type type = Type.NONE;
    public string param;

    public SkillEffectTarget(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        string[] strs = text.Split('|');
        Parse(strs[0], strs.Length > 1 ? strs[1] : null);
    }

    public SkillEffectTarget(string typeText, string param)
    {
        Parse(typeText, param);
    }

    void Parse(string typeText, string param)
    {
        Type t;
        if (!string.IsNullOrEmpty(typeText) && Enum.TryParse(typeText.Trim(), true, out t) && Enum.IsDefined(typeof(Type), t))
        {
            type = t;
        }
        this.param = string.IsNullOrEmpty(param) || param == "0" ? null : param;
    }

    /// <summary>
    /// Whether target is one of source's targets of this type. curTarget is the role Type.Target means;
    /// null takes the source's hatred target. Dead roles count only as Self.
    /// </summary>
    public bool IsTargetType(BaseRole source, BaseRole target, BaseRole curTarget)
    {
        if (target == null || source == null)
        {
            return false;
        }
        bool ret;
        switch (type)
        {
            case Type.Self:
                ret = target == source;
                break;
            case Type.Enemy:
                ret = !target.isdeath && source.IsEnemy(target);
                break;
            case Type.Friend:
                ret = !target.isdeath && target != source && !source.IsEnemy(target);
                break;
            case Type.Target:
                ret = !target.isdeath && target == (curTarget != null ? curTarget : (source.m_hartred != null ? source.m_hartred.GetTarget() : null));
                break;
            case Type.All:
                ret = !target.isdeath;
                break;
            default:
                ret = false;
                break;
        }
        if (ret && param != null)
        {
            ret = (target.prototype != null && target.prototype.id == param) || target.HasFlag(param);
        }
        return ret;
    }
}
