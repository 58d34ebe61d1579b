/// <summary>
/// On init, if the releasing role exists and is alive, adds provoke of ten times the owner's max_hp
/// to the owner's hatred, e.g. max_hp 500 gives 5000. Exit subtracts the same amount, which is
/// still 0 if nothing was added.
/// </summary>
public class BuffProvoke : Buff
{
    public const string NAME = "嘲讽";

    //新增仇恨值
    float addProvoke;
    public BuffProvoke()
    {
    }
    protected override void OnInit()
    {
        addProvoke = 0;

        if (m_roleRelease != null && m_roleRelease.afterCreateAndAlive)
        {
            //获取自动并存储最大仇恨值
            addProvoke = m_role.max_hp* 10;

            m_role.m_hartred.AddProvoke(addProvoke);
        }
    }
    protected override void OnExit()
    {
        m_role.m_hartred.AddProvoke(-addProvoke);
    }
}
