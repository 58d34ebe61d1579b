/*
 * Blocks the role's knockback motion along X and Y while the buff lasts. xq is 'x|y', and a
 * missing or unreadable field counts as 1. OnEffect adds the counts to the StopXMove and StopYMove
 * buff types and OnExit subtracts the same counts, so overlapping buffs stack.
 */
using System;

public class BuffChangeHurtMove : Buff
{
    public const string NAME = "受击修正";

 		

	int m_stopX;

	int m_stopY;

    protected override void OnEffect()
    {
		string[] strArray = xq.Split('|');
		if(strArray.Length<1 || !int.TryParse(strArray[0], out m_stopX))
		{
			m_stopX = 1;
		}
		if(strArray.Length<2 || !int.TryParse(strArray[1], out m_stopY))
		{
			m_stopY = 1;
		}


        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.StopXMove, m_stopX);
        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.StopYMove, m_stopY);
    }

    protected override void OnExit()
    {
        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.StopXMove, -m_stopX);
        m_role.buffAgent.ChangeBuffType(BuffBaseAgent.Type.StopYMove, -m_stopY);
    }
}
