/*
 * Logic for the player-side role. HP and MP changes update the battle UI only while this role is
 * the current battle player. Death plays the base death animation, which HandelDeadAnimation then
 * drives on each death update.
 */
using UnityEngine;

public class RoleLogicMe : RoleLogicBase
{
    public override void OnChangeHp(Damage damage)
    {
        if(m_role != MainThread.instance.roleManager.battlePlayer)
        {
            return;
        }

        MainThread.instance.nguiManager.battleAgent.SetHp(m_role.hp, m_role.max_hp);

        if (damage.damage > 0)
        {
            float max = m_role.max_hp;
            // A zero max HP returns before the division below.
            if (max == 0)
                return;
           
            float p = m_role.hp / max;
            // The red hint shows for HP under 20% but above zero. For example, 150/1000 = 0.15
            // shows it, and 0 hides it.
            UIScreenRedHint.instance.Show(p < 0.2f && p != 0);
        }
    }

    public override void OnChangeMp(float value)
    {
        if (value == 0)
            return;
        if (m_role != MainThread.instance.roleManager.battlePlayer)
        {
            return;
        }

        bool reduce;
        // The sign of the change chooses the reduce flag. A zero change has already returned.
        if (value > 0)
        {
            reduce = false;
        }
        else
        {
            reduce = true;
        }

		MainThread.instance.nguiManager.battleAgent.SetMp(m_role.m_mp, m_role.max_mp, reduce);
    }

    public override void OnDead(Damage damage)
    {
        PlayDeadAnimation();
        isFinish = false;
        // The death animation has already started before this log, so dying outside battle is only
        // reported.
        if(!LevelLogicManage.instance.IsBattleState())
        {
            Debuger.LogError("不在战斗状态，不能死亡 " + LevelLogicManage.instance.GetState());
            return;
        }
    }

    public override void OnDeadUpdate()
    {
        HandelDeadAnimation();
    }

    private bool isFinish;
}
