/*
 * Enemy logic for the Qiyu coffer. As the coffer loses HP, it swaps its idle, hit and run
 * animations based on the percent lost. It also queues gold drops in the current
 * LevelLogicQiyuCoffer. Its death ends that level with true, and OnDestroy returns false instead
 * of the base true.
 */
using UnityEngine;

public class RoleLogicQiyuCoffer : RoleLogicEnemy
{
    private int goldEffectCount;

    public override void OnChangeHp(Damage damage)
    {
        base.OnChangeHp(damage);

        var damageValue = damage.damage;

        LevelLogicQiyuCoffer logic = LevelLogicManage.instance.m_curlogic as LevelLogicQiyuCoffer;
        if (null == logic)
            return;

        // Lost HP is clamped to 0 when hp exceeds max_hp. The config is looked up by integer loss
        // percent, so losing 350 of 1000 looks up 35.
        int losehp = m_role.max_hp < m_role.hp ? 0 : m_role.max_hp - m_role.hp;
        QiyuCofferDrop qiyuCofferDrop = MainThread.instance.nguiManager.qiyuAgent.FindConfig((losehp * 100) / m_role.max_hp);

        if (null == qiyuCofferDrop)
            return;

        m_role.baseController.GetAniCtrl().ZHANDOU_DAIJI = qiyuCofferDrop.daiji;
        m_role.baseController.GetAniCtrl().BEIJI = qiyuCofferDrop.daiji;
        m_role.baseController.GetAniCtrl().PAOBU = qiyuCofferDrop.paobu;
        int temMax = (m_role.max_hp * qiyuCofferDrop.percent)/100;

        // A zero count is treated as 1, so the first drop happens once the loss passes one step.
        if (goldEffectCount == 0)
            goldEffectCount = 1;

        // Example: with max 1000 and percent 10, each step is 100. A loss of 350 with the count at
        // 1 raises the count to 4 and queues 3 drops. The count is kept between calls, so later
        // hits only add drops for newly passed steps.
        while(temMax * goldEffectCount < losehp)
        {
            goldEffectCount++;
            RewardData.Reward rd = RewardData.GetRewardByID(QiyuConfig.GetMonsterProp().rewards[qiyuCofferDrop.rewardIdx]);
            logic.AddDropGoldList(new LevelLogicQiyuCoffer.DropGold(rd.goldValue, qiyuCofferDrop.limitTime));
        }
    }

    public override void OnDead(Damage damage)
    {
        base.OnDead(damage);
        LevelLogicQiyuCoffer logic = LevelLogicManage.instance.m_curlogic as LevelLogicQiyuCoffer;
        if (null == logic)
            return;

        logic.GotoEnd(true);

    }

    public override bool OnDestroy()
    {
        return false;
    }
}
