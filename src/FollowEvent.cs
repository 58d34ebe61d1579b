/// <summary>
/// Picks a role to chase: the closest enemy when the source is m_isMe, else the source's current
/// hatred target, else a newly searched one. It then force-switches the source to the chase
/// controller with param. Finding nobody only logs and still returns true.
/// </summary>
public class FollowEvent : BaseEvent
{
    public const string NAME = "追踪";
    public override bool effectImpl(BaseRole source, BaseRole target, string param, UnityEngine.Vector3 point)
    {
        //自己选择的敌人
        BaseRole tar = null;

        //如果玩家使用技能，选择武器前先选出一个最近的敌人 -1表示任意角度. 大于0表示在前方一定角度内
        if (source.m_isMe)
            tar = ObjectHelp.GetClosestEnemy(source, false);
        //如果玩家使用技能，但没有敌人输入, 则以最近一次攻击到的敌人为仇恨目标
        if (tar == null)
            tar = source.m_hartred.GetTarget();
        //实在没有，才去搜索目标
        if( tar == null )
            tar = source.m_hartred.FindTarget();

        if( tar == null )
        {
            Debuger.LogError("追踪技能找不到敌人");
            return true;
        }

        source.baseController.controller.ForceChangeController(NAME, tar, param);
        return true;
    }
}
