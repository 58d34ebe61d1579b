/// <summary>
/// buff类型：冰冻效果
/// </summary>
public class BuffFrozen : Buff
{
    public const string NAME = "冰冻";
    private Skill buffSkill;
    private string exitEventGrounp = string.Empty;

	public BuffFrozen()
    {
    }
    protected override void OnInit()
    {
        // 玩家身上的状态退出事件为技能分组名
        exitEventGrounp = this.effectArg;

        // Switches to the frozen controller with the buff skill and exit group only when the
        // current controller is not already a FrozenController, so a second freeze does not
        // restart it.
        buffSkill = GetBuffSkill();
        var hartredCtrl = this.m_role.baseController.controller.GetCurController();
        if (hartredCtrl is FrozenController)
        {
        }
        else
        {
            m_role.baseController.controller.ForceChangeController(NAME, new object[2] { buffSkill, exitEventGrounp });
        }
        m_role.buffAgent.SetBuffType(BuffBaseAgent.Type.Frozen, 1);
    }
    protected override void OnExit()
    {
        // The Frozen type is set to 1 and back to 0 rather than counted, so this exit clears it
        // regardless of other Frozen buffs.
        m_role.buffAgent.SetBuffType(BuffBaseAgent.Type.Frozen, 0);
    }
}
