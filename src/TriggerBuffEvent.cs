/*
 * Adds buffs to a target that is not a prop, one buff per '|'-separated entry of the parameter.
 * Each buff is built by the buff manager for this event's skill.
 */
using UnityEngine;

public class TriggerBuffEvent : BaseEvent
{
    public new const string NAME = "触发状态";

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        if (target == null)
        {
            return false;
        }
        if (target.IsProp())
        {
            return false;
        }

        string[] ss = param.Split('|');
        foreach (string s in ss)
        {
            string[] sstemp = s.Split(',');
            Buff buff = MainThread.instance.buffManager.CreateBuff(sstemp[0], GetEventSkill());
            if (buff == null)
            {
                Debuger.LogError("触发状态事件：创建状态失败，状态id:" + sstemp[0] + ", 事件id:" + prototype.id);
                continue;
            }
            // An entry such as 'id,1' ties the buff to the skill by re-setting its time length
            // with BySkill. A failed entry is logged and skipped without stopping the others.
            if (sstemp.Length >= 2 && sstemp[1] == "1")
            {
                buff.SetTimeLen(buff.GetTimeLen(), BuffPrototype.DestroyType.BySkill);
                buff.SetBuffSkill(GetEventSkill());
            }
            //设置地面位置最后buff的飞到地面warmning销毁调用的事件会使用
            buff.m_eventPoint = point;

            target.buffAgent.AddBuffTemp(buff, source);
        }

        return true;
    }
}
