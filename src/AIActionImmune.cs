/*
 * Two one-shot actions set a flag on the target from an integer parameter, where 0 means off and
 * any other value means on.
 */
using System;

    //免疫材质改变
public class AIActionImmuneChangeMat : AIActionBase
{
    public const string TYPE = "免疫材质改变";
   
    private int m_immuneChangeMat;

    public override bool Init(string para)
    {
        m_immuneChangeMat = Csv.Util.IntParse(para, 0); 
        
        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        target.buffAgent.ImmuneChangeMat = m_immuneChangeMat == 0 ? false : true;

        return true;
    }
}


//设置死亡后保留残骸
public class AIActionKeepDead : AIActionBase
{
    public const string TYPE = "设置死亡是否留残骸";

    private bool m_keepDead;

    public override bool Init(string para)
    {
        m_keepDead = Csv.Util.IntParse(para, 0) == 0 ? false : true;

        return true;
    }

    public override bool Action(BaseRole source, BaseRole target)
    {
        // Keeping remains is stored inverted: a value of 1 sets m_deadFalldown to false.
        target.m_deadFalldown = !m_keepDead;

        return true;
    }
}
