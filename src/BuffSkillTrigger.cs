/// <summary>
/// 技能触发buff
/// </summary>
public class BuffSkillTrigger : Buff
{
    public const string NAME = "技能触发";
    public BuffSkillTrigger()
    {
    }
    /// <summary>
    /// Only checks that the argument has no '|'; nothing is registered, and OnExit has nothing to
    /// undo.
    /// </summary>
    protected override void OnInit()
    {
        //判断参数长度是否合法
        string[] value = this.effectArg.Split('|');
        if (value.Length != 1)
        {
            Debuger.LogError("BuffSkillTrigger-->参数个数出错：" + this.prototype.id + ",参数：" + effectArg);
            return;
        }
    }
    protected override void OnExit()
    {
    }
}
