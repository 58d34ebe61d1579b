/*
 * Temporarily changes the use state of all the source's skills and, for the local player, sets
 * their panel icons to the disable state, then restores both when a timer ends. effectImpl reads
 * the duration in its first field, applies the change and starts a DisableSkillEventUpdate. That
 * update finishes once the elapsed time exceeds the duration and restores skills and icons in
 * OnExit.
 */
using System;
using UnityEngine;

public class DisableSkillEvent : BaseEvent
{
    public const string NAME = "禁用技能";

    public DisableSkillEvent()
    {
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        DisableSkillEvent.DisableSkillEventUpdate disableSkillEventUpdate = new DisableSkillEvent.DisableSkillEventUpdate();
        disableSkillEventUpdate.m_time = MainTime.instance.timePass;
        disableSkillEventUpdate.m_finish = false;
        disableSkillEventUpdate.m_source = source;
        string[] array = param.Split(new char[]
        {
            '|'
        });
        if (array.Length < 1)
        {
            base.LogEventError(string.Format("参数不足", new object[0]));
            return false;
        }
        if (!float.TryParse(array[0], out disableSkillEventUpdate.m_destroyTime))
        {
            base.LogEventError(string.Format("禁用时间 解析出错", new object[0]));
            return false;
        }
        // Without a skill panel, neither the skills' DisableUse flags nor the icons are changed.
        if (UISkillManage.JiNengPanel != null)
        {
            UIJiNengItem[] jineng = UISkillManage.JiNengPanel.jineng;
            foreach (Skill skill in disableSkillEventUpdate.m_source.skillAgent.skillImpl.skills)
            {
                skill.DisableUse = false;
                // Icons are changed only for the local player's role; ids of -1 and ids past the
                // end of the panel array are skipped.
                if (disableSkillEventUpdate.m_source.m_isMe && skill.m_roleSkillId != -1 && skill.m_roleSkillId < jineng.Length)
                {
                    UIJiNengItem uIJiNengItem = jineng[skill.m_roleSkillId];
                    uIJiNengItem.SetState(UIJiNengItem.State.disable);
                }
            }
        }
        disableSkillEventUpdate.Play(this);
        return true;
    }

    /// <summary>
    /// Per-use timer holding the start time, the duration and the source whose skills it restores.
    /// </summary>
    private class DisableSkillEventUpdate : EventUpdate
    {
        public bool m_finish;

        public float m_time;

        public float m_destroyTime;

        public BaseRole m_source;

        public override void OnUpdate()
        {
            // Finishes on the first update after the duration has passed; started at 10 with a
            // duration of 3, that is the first update past 13.
            if (MainTime.instance.timePass - this.m_time > this.m_destroyTime)
            {
                base.FinishUpdate();
            }
        }

        public override void OnExit()
        {
            // m_finish makes the restore run at most once.
            if (!this.m_finish)
            {
                if (UISkillManage.JiNengPanel != null)
                {
                    UIJiNengItem[] jineng = UISkillManage.JiNengPanel.jineng;
                    foreach (Skill skill in this.m_source.skillAgent.skillImpl.skills)
                    {
                        skill.DisableUse = true;
                        if (this.m_source.m_isMe && skill.m_roleSkillId != -1 && skill.m_roleSkillId < jineng.Length)
                        {
                            UIJiNengItem uIJiNengItem = jineng[skill.m_roleSkillId];
                            // Only icons still in the disable state are switched back; an icon
                            // whose state changed in between is left as it is.
                            if (uIJiNengItem.state == UIJiNengItem.State.disable)
                            {
                                uIJiNengItem.SetState(UIJiNengItem.State.enable);
                            }
                        }
                    }
                }
                this.m_finish = true;
            }
        }

        protected override bool IsFinishUpdateBySkill()
        {
            return false;
        }
    }
}
