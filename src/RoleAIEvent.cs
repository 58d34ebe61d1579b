/*
 * One AI event of a role: conditions, weighted action groups and timing rules, built by LoadAI
 * from prototypes. Each tick AIEventMgr calls UpdateMeet, which advances running actions and
 * starts chained next actions. Unless the event is being destroyed, it then checks the cooldown,
 * the trigger type and that every condition is met by at least one target. DoAction resets
 * conditions, stamps the play time, rolls the rate, runs a random weighted action group and counts
 * triggers. An event marked for destruction keeps updating its actions until AIEventMgr removes
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RoleAIEvent
{
    /// <summary>
    /// m_weight holds the cumulative weight up to and including this group, so the groups form
    /// consecutive ranges.
    /// </summary>
    class ActionWeight
    {
        public int m_weight;
        public List<AIActionBase> m_actions = new List<AIActionBase>();
    }
    List<AIConditionBase> m_conditions = new List<AIConditionBase>();
    List<ActionWeight> m_actionWeight = new List<ActionWeight>();
    /// <summary>
    /// Actions started and not yet finished. AIEventMgr reads its count to decide whether an action
    /// is playing.
    /// </summary>
    List<AIActionBase> m_actionsUpdate = new List<AIActionBase>();
    /// <summary>
    /// Scratch list, so actions can be removed after iterating m_actionsUpdate rather than during
    /// it.
    /// </summary>
    List<AIActionBase> m_actionsTempUpdate = new List<AIActionBase>();
    int m_actionsMaxWeight;
    public BaseRole m_role;

    /// <summary>
    /// Both times are on the clock chosen by prototype.isLogicEvent.
    /// </summary>
    float m_lastPlayTime = -10000;
    int m_triggetCnt;
    float m_createTime;

    /// <summary>
    /// Once set, the event never meets again, and AIEventMgr destroys it when no actions remain.
    /// </summary>
    bool m_destroy;
    float m_actionInterval;

    public float m_testUpdateTime;

    public RoleAIManage.EventPrototype prototype { get; private set; }
    public RoleAIEvent(float lastPlayTime)
    {
        // Both start from the time LoadAI computes, which already subtracts the interval and adds
        // the delay.
        m_lastPlayTime = m_createTime = lastPlayTime;
    }

    public bool IsConditionInvalid()
    {
        // Any condition whose m_impl reports destroyed marks the whole event for destruction.
        if (m_destroy) return true;//AI是否达到触发结束条件
        //只要有一个无效的条件则AI无效
        for (int i = 0; i < m_conditions.Count; i++)
        {
            var condition = m_conditions[i];
            if (condition.m_impl.m_destroy)
            {
                SetDestroy();
                return true;//角色销毁 条件无效
            }
        }
        return false;
    }
    public void Destroy()
    {
        foreach (var c in m_conditions)
        {
            c.OnDestroy();
        }
        
        // Copies the list first because RemoveOneUpdateAction removes from m_actionsUpdate. Every
        // running action gets ExitAction.
        m_actionsTempUpdate.Clear();
        foreach (var a in m_actionsUpdate)
        {
            m_actionsTempUpdate.Add(a);
        }
        foreach(var action in m_actionsTempUpdate)
        {
            RemoveOneUpdateAction(action);
        }
    }
    void RemoveOneUpdateAction(AIActionBase action)
    {
        action.ExitAction();
        m_actionsUpdate.Remove(action);
    }
    void DoActionList(List<AIActionBase> actlist,string preActid = "")
    {
        if (actlist == null) return;

        // Clears the running list before starting the new actions, so earlier entries stop being
        // updated without an ExitAction call here. An action is added once per target, and an
        // action with no targets is not added at all.
        m_actionsUpdate.Clear();
        foreach (var action in actlist)
        {
            action.prototype.m_effectShape.GetRoleTargetsByShape(m_role, action.prototype.m_effectTarget, ref m_temEffectTargets);
            foreach (var r in m_temEffectTargets)
            {
                action.Action(m_role, r);
                if (m_role.baseController.debugAI)
                    Debuger.LogError("行为id=" + action.prototype.m_id + " 类型=" + action.prototype.m_type + " 前置事件=" + preActid);
                m_actionsUpdate.Add(action);
            }
        }
    }

    /// <summary>
    /// Used for trigger type 0: the controller must allow skills and no skill effect may be in
    /// progress.
    /// </summary>
    public static bool IsTimeSkill(BaseRole role)
    {
        return role.baseController.CtrlCanSkill() && !role.skillAgent.SkillEffecting();
    }
    /// <summary>
    /// Time since the last play minus the current interval; a negative value means the event is
    /// still cooling down. With a time pass of 12, a last play at 10 and an interval of 3, the
    /// result is -1, so UpdateMeet waits until the time pass reaches 13.
    /// </summary>
    public float GetTimeFix()
    {
        return m_role.aiAgent.m_eventMgr.GetTimePass(prototype.isLogicEvent) - m_lastPlayTime - m_actionInterval;
    }
    public bool UpdateMeet(bool isPlayingAction)
    {
        // maxPlayTime is measured from m_createTime, which includes the load delay.
        if (!m_destroy && m_role.aiAgent.m_eventMgr.GetTimePass(prototype.isLogicEvent) - m_createTime >= prototype.maxPlayTime)
        {
            SetDestroy();
        }

        //执行行为
        m_actionsTempUpdate.Clear();
        for (int i = 0;i < m_actionsUpdate.Count;i++)
        {
            var action = m_actionsUpdate[i];
            if(action.IsFinish())
            {
                m_actionsTempUpdate.Add(action);
                continue;
            }
            action.Update();
            continue;
        }

        // A finished action with m_nextActid starts that group through DoActionList, which
        // replaces the running list, and is then exited and removed.
        for (int i = 0; i < m_actionsTempUpdate.Count; i ++)
        {
            var finishAction = m_actionsTempUpdate[i];
            if (!string.IsNullOrEmpty(finishAction.prototype.m_nextActid))
            {
                DoActionList(RoleAIManage.instance.GetActionPrototypeGroup(m_role, finishAction.prototype.m_nextActid), finishAction.prototype.m_id);
            }
            RemoveOneUpdateAction(finishAction);
            continue;
        }

        if (m_destroy)
        {
            // A destroying event only advances its actions. Once more than 120 units of logic time
            // have passed since SetDestroy, it logs an error on each update.
            if (MainTime.instance.logicTimePass - m_testUpdateTime > 120)
            {
                Debuger.LogError("ai更新的时间太久了 aiid = " + prototype.id);
            }
            return false;
        }

        if (m_role.aiAgent.m_eventMgr.m_stopNewAction)
            return false;

        // Conditions get OnUpdate on every live tick, even while the event is cooling down.
        for (int i = 0; i < m_conditions.Count; i ++)
        {
            var c = m_conditions[i];
            c.OnUpdate();
        }

        if (GetTimeFix() < 0)
        {
            return false;
        }

        if (!IsTriggerTimeMeet(isPlayingAction))
            return false;

        //条件满足
        bool allConditionMeet = true;
        // Each condition gets targets through its own effect shape and passes if any target meets
        // it. A condition with no targets fails, and one failure fails the event.
        for (int i = 0; i < m_conditions.Count; i++)
        {
            var c = m_conditions[i];

            bool meet = false;
            c.prototype.m_effectShape.GetRoleTargetsByShape(m_role, c.prototype.m_effectTarget, ref m_temEffectTargets);

            for (int j = 0; j < m_temEffectTargets.Count; j ++)
            {
                var r = m_temEffectTargets[j];
                if (c.IsMeet(r))
                {
                    meet = true;
                    break;
                }
                meet = false;
            }

            if (!meet)
            {
                allConditionMeet = false;
                break;
            }

        }

        return allConditionMeet;
    }

    public bool IsTriggerTimeMeet(bool isPlayingAction)
    {
        // Type 0 needs IsTimeSkill. Type 2 needs the default controller state and no playing
        // action. Any other type passes.
        if (m_destroy) return false;
        if (prototype.triggerType == 0)
        {
            if (!IsTimeSkill(m_role))
            {
                return false;
            }
        }
        else if (prototype.triggerType == 2)
        {
            if (!m_role.baseController.controller.IsInDefaultState() || isPlayingAction) return false;
        }

        return true;
    }
    public void DoAction()
    {
        if (m_destroy)
        {
            return;
        }

        // OnMeetAction runs before the rate roll, so conditions reset even when no action follows.
        foreach (var c in m_conditions)
        {
            c.OnMeetAction();
        }

        // The play time is stamped before the roll, so a failed roll still restarts the cooldown
        // with the previous interval.
        m_lastPlayTime = m_role.aiAgent.m_eventMgr.GetTimePass(prototype.isLogicEvent);
        // The integer Range excludes its maximum, giving 0 to 9999. A rate of 2500 passes for 2501
        // of the 10000 outcomes.
        if (UnityEngine.Random.Range(0, 10000) > prototype.rate)
        {
            return;
        }

        var actions = GetRandomActions();
        DoActionList(actions);

        m_actionInterval = prototype.GetRandomInterval();

        // Only triggers that pass the rate roll count toward maxTriggerCnt.
        m_triggetCnt++;
        if (m_triggetCnt >= prototype.maxTriggerCnt)
        {
            SetDestroy();
        }
    }
    void SetDestroy()
    {
        m_destroy = true;
        m_testUpdateTime = MainTime.instance.logicTimePass;
    }
    public int GetUpdateCnt()
    {
        return m_actionsUpdate.Count;
    }

    List<AIActionBase> GetRandomActions()
    {
        // A total weight of 0 returns the first group. Otherwise r is drawn in [0, total) and the
        // first group whose cumulative weight exceeds r wins. Weights 30 and 70 give cumulative
        // values 30 and 100, so r from 0 to 29 picks the first group and 30 to 99 the second.
        if (m_actionsMaxWeight == 0)
            return m_actionWeight[0].m_actions;

        int r = UnityEngine.Random.Range(0, m_actionsMaxWeight);

        foreach (ActionWeight ac in m_actionWeight)
        {
            if (r < ac.m_weight) return ac.m_actions;
        }
        Debuger.LogError("角色AI获得行为概率出错");
        return null;
    }

    bool AddCondition(RoleAIManage.ConditionPrototype prototype, AIConditionBase condition)
    {
        // Null conditions from the factory are skipped. OnCreate's result is ignored, so a
        // condition that returned false is still added. The prototype and role are set first
        // because OnCreate reads them.
        if (condition != null)
        {
            condition.prototype = prototype;
            condition.m_role = m_role;
            condition.OnCreate(condition.prototype.m_para);

            m_conditions.Add(condition);
        }
        return true;
    }

    void AddActions(List<AIActionBase> actions, int weight)
    {
        // The weight is added to the running total, which becomes this group's upper bound.
        m_actionsMaxWeight += weight;
        ActionWeight ac = new ActionWeight();
        ac.m_actions = actions;
        ac.m_weight = m_actionsMaxWeight;

        m_actionWeight.Add(ac);
    }

    /// <summary>
    /// Scratch list that GetRoleTargetsByShape fills for both conditions and actions.
    /// </summary>
    List<BaseRole> m_temEffectTargets = new List<BaseRole>();


    /// <summary>
    /// Runs each action group id at once on its shape's targets and returns the groups found. It
    /// does not touch any event's running list. Missing groups and actions without targets are
    /// logged.
    /// </summary>
    public static List<List<AIActionBase>> PlayActionList(BaseRole role, string[] actionIDsList)
    {
        List<List<AIActionBase>> executelist = new List<List<AIActionBase>>();
        foreach (var actionIDs in actionIDsList)
        {
            List<AIActionBase> actionGroup = RoleAIManage.instance.GetActionPrototypeGroup(role, actionIDs);
            if (actionGroup != null && actionGroup.Count > 0)
            {
                executelist.Add(actionGroup);

                List < BaseRole> targets = null;
                foreach (var action in actionGroup)
                {
                    //获取对应行为的目标们
                    action.prototype.m_effectShape.GetRoleTargetsByShape(role, action.prototype.m_effectTarget, ref targets);
                    if (targets.Count == 0)
                    {
                        Debuger.ErrorLog("角色：{0},行为没有触发对象type:{1},id：{2}", role.prototype.id, action.prototype.m_type, action.prototype.m_id);
                        continue;
                    }
                    foreach (var target in targets)
                        action.Action(role, target);
                }
            }
            else
            {
                Debuger.LogError("角色：" + role.prototype.id + ",没有做行为：" + actionIDs);
            }
        }

        return executelist;
    }

    public static void LoadAI(RoleAIAgent roleai, string aiid)
    {
        AIEventMgr mgr = roleai.m_eventMgr;
        List<RoleAIManage.EventPrototype> protypes = RoleAIManage.instance.Get(aiid);

        if (protypes == null) return;

        foreach (RoleAIManage.EventPrototype e in protypes)
        {
            float intervalTime = e.GetRandomInterval();
            float delayTime = e.GetRandomDelay();
            // With an interval of 5 and a delay of 2 at time 100, createTime is 97. GetTimeFix is
            // then 100 - 97 - 5 = -2, so the first trigger waits only for the delay.
            float createTime = mgr.GetTimePass(e.isLogicEvent) - intervalTime + delayTime;
            RoleAIEvent eve = new RoleAIEvent(createTime);
            eve.m_actionInterval = intervalTime;
            eve.m_role = roleai.m_role;
            foreach (RoleAIManage.ConditionPrototype c in e.conditions)
            {
                eve.AddCondition(c, AIConditionFactory.Create(c));
            }

            foreach (string action in e.actions.Split(','))
            {
                int weight = 0;
                // Each comma-separated entry is "groupId|weight". A missing or unparsable weight
                // counts as 0, and if all weights are 0 only the first group is ever chosen.
                string[] strs = action.Split('|');
                if (strs.Length == 2)
                {
                    int.TryParse(strs[1], out weight);
                }

                eve.AddActions(RoleAIManage.instance.GetActionPrototypeGroup(eve.m_role, strs[0]), weight);
            }

            eve.prototype = e;

            mgr.AddEvent(eve);
        }
    }
}
