/// <summary>
/// Defines the base for scripted AI actions and two concrete actions that are configured from a
/// text parameter. A factory fills m_role, m_para and prototype, and Init then parses the parameter
/// once. Action applies the effect from a source role to a target role. Update, IsFinish and
/// ExitAction let longer actions run over time. The base Init returns false and the base IsFinish
/// returns true, so a subclass has to override Init, and one-shot actions finish at once.
/// </summary>
public class AIActionBase
{
    public string m_para;
    public BaseRole m_role;
    public RoleAIManage.ActionPrototype prototype;
    public virtual bool Init(string para) 
    {
        return false;
    }
    public virtual bool Action(BaseRole source, BaseRole target) { return true; }
    public virtual bool IsFinish() 
    {
        return true;
    }
    public virtual void Update() { }
    public virtual void ExitAction() { }
}




//增加状态
public class AIActionBuff : AIActionBase
{
    public const string TYPE = "增加状态";
    private string[] buffs;

    public override bool Init(string para)
    {
        // Init ignores its argument and reads m_para, which the factory copies from the prototype.
        // An empty value rejects the action.
        if (string.IsNullOrEmpty(m_para))
        {
            Debuger.LogError("增加状态AI行为没任何buffID，行为ID:" + prototype.m_id);
            return false;
        }     
        else
        {
        	// A list such as "a,,b" gives three entries, one of them empty, and Action skips the
        	// empty one.
        	buffs = m_para.Split(',');
        }
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        foreach (string b in buffs)
        {
            if (string.IsNullOrEmpty(b))
            {
                continue;
            }
            // Each ID makes a new buff instance through the shared buff manager and adds it to the
            // target, with source passed as the second argument.
            target.buffAgent.AddBuff(MainThread.instance.buffManager.CreateBuff(b, null), source);
        }
        
        return true;
    }

}

//修改默认动作 type:name也就是ReverseType:AnimName; type有3种"zhandoudaiji"="ZHANDOU_DAIJI"|"paobu"="PAOBU"|"jifei"="JIFEI"
public class AIActionChangeDefAnim : AIActionBase
{
    public const string TYPE = "修改默认动作";
    public const string zhandoudaiji = "zhandoudaiji";
    public const string paobu = "paobu";
    public const string jifei = "jifei";
    private string m_animType = string.Empty;
    private string m_animName = string.Empty;
    
    private void SetAnimTypeName(BaseRole role, string type, string animName)
    {
        RoleAnimationControl ani = role.baseController.GetAniCtrl(); 
        // The clip name is checked on the target before any slot changes, so a missing clip leaves
        // every default untouched.
        if (!ani.HasAnimation(animName))
        {
            Debuger.LogError("该角色身上没有动画：" + animName + ",修改默认动作失败，AI行为ID:" + prototype.m_id);
            return;
        }
        switch (type)
        {
            case zhandoudaiji:
                ani.ZHANDOU_DAIJI = animName;
                break;
            case paobu:
                ani.PAOBU = animName;
                // Changing the run clip also resets the run animation rate.
                ani.ResetPaobuAnimRate();
                break;
            case jifei:
                ani.JIFEI = animName;
                break;
            default:
                Debuger.LogError("不支持该类型动作修改：" + type + ",修改默认动作失败，AI行为ID:" + prototype.m_id);
                break;
        }
    }

    public override bool Init(string para)
    {
        // Expects exactly one colon: "paobu:run2" gives type "paobu" and name "run2", while
        // "a:b:c" or a value with no colon fails. The type is only checked later, in
        // SetAnimTypeName at Action time.
        string[] ss = para.Split(':');
        if (ss.Length != 2)
        {
            Debuger.LogError("修改默认动作AI行为参数格式不正确，行为ID：" + prototype.m_id);
            return false;
        }
        m_animType = ss[0];
        m_animName = ss[1];
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        SetAnimTypeName(target, m_animType, m_animName);
        return true;
    }
}
