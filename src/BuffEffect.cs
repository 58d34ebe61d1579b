/// <summary>
/// Base for buff presentation effects. Init stores the role and prototype, marks the buff active
/// and then calls OnInit. Subclasses override OnInit, OnEffect and OnExit, and check m_isBuffActive
/// in their load callbacks.
/// </summary>
public class BuffEffect
{
    protected string[] m_paras;
    protected BaseRole m_role;
    protected BuffEffectPrototype m_effectPrototype;
    public bool m_isBuffActive;

    public BuffEffect()
    {
    }
    public void Init(BaseRole role, BuffEffectPrototype prototype)
    {
        m_role = role;
        m_effectPrototype = prototype;
        m_isBuffActive = true;
        OnInit();
    }

    protected void LogParaError()
    {
        Debuger.LogError("状态效果表现参数出错，效果id:" + m_effectPrototype.effectID);
    }

    protected virtual void OnInit() { }
    public virtual void OnEffect() { }

    public virtual void OnExit() { }
}
