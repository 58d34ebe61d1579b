/*
 * Runs one skill's timed event list. PlayEvents turns prototypes into BaseEvent objects, drops any
 * whose frame lies past the skill's last frame or break frame, and links each event to the earlier
 * events it waits on. Update must then be called every tick: it converts elapsed time into frames
 * at 24 per second, fires each unfinished event whose frame has come, and moves finished events
 * into the finished list. A non-null target list puts the handle in UFO mode, where those given
 * targets replace the targets each event would pick itself. Stop runs once and releases caught
 * roles; StopEvents also finishes and clears every pending event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class SkillEventHandle
{
    /// <summary>
    /// Events of a previous run, searched by GetEventById when a prerequisite id is not found among
    /// this run's own events; StopEvents sets it back to null.
    /// </summary>
    List<BaseEvent> m_oldSkillEvent;
    private List<BaseEvent> m_events=new List<BaseEvent>();
    private List<BaseEvent> m_finishEvents = new List<BaseEvent>();

    /// <summary>
    /// Length of one frame at 24 frames per second; Update multiplies it by the frame lag, so an
    /// event fired 3 frames late gets 0.125 s.
    /// </summary>
    private const float frameTime = 0.041666668f;//1/24
    AnimationState m_st;
    BaseRole m_role;
    List<BaseRole> m_targets;
    /// <summary>
    /// Time from MainTime when PlayEvents ran; both frame counting and the duration limit measure
    /// elapsed time from it.
    /// </summary>
    float m_effectTime;
    /// <summary>
    /// -1 marks a non-durative skill (see IsDurative); any other value is the duration in the same
    /// units as MainTime.timePass.
    /// </summary>
    float m_durationtime;

    public SkillHelpData m_helpData = new SkillHelpData();
    bool m_isStop;
    bool m_isFinish;
    /// <summary>
    /// Set when a damaging event reaches at least one target; IsDamageObject reads it and resets
    /// it.
    /// </summary>
    bool m_damageFlg;
    public Transform Tran { get { return m_trans; } }
    Transform m_trans;
    Vector3 m_bornPos;
    /// <summary>
    /// When true, Update fires every event from the position captured at start instead of the
    /// transform's current position.
    /// </summary>
    bool m_usebornPos;

    bool m_useAnimationTime;
    /// <summary>
    /// Last time the animation state was seen enabled; once the clip stops, FrameTime adds the time
    /// passed since this moment to the clip length.
    /// </summary>
    float m_aniFinishTime;
    Skill m_skill;

    /// <summary>
    /// Resets all per-run state, so one handle can be reused for many casts. trans must not be
    /// null, because its position is read at once. Passing a non-null m_temTargets makes this run a
    /// UFO skill.
    /// </summary>
    public void PlayEvents(BaseRole role,Skill skill, float durationtime, AnimationState anist, 
        string eventgroundid, List<EventPrototype> eventprototypes,
        Transform trans,List<BaseRole> m_temTargets = null,bool usebornPos=false,List<BaseEvent> oldSkillEvent=null)
    {
        //事件替换
        if (!string.IsNullOrEmpty(eventgroundid))
        {
            // The role's buff agent may replace the prototype list for this event group before any
            // event is built.
            eventprototypes = role.buffAgent.m_changeSkillEventMgr.ChangeEvents(eventgroundid,eventprototypes);
        }
     
        int skillLevel=1;
        if (skill != null)
        {
            m_skill = skill;
            skillLevel = skill.skillLevel;
            m_useAnimationTime = skill.skillPrototype.useAnimtionTime;
        }
        else
        {
            m_useAnimationTime = false;
        }
        m_durationtime = durationtime;
        // Both clocks start now: FrameTime measures from m_effectTime, and m_aniFinishTime is
        // refreshed while the animation plays.
        m_aniFinishTime = m_effectTime = MainTime.instance.timePass;
     
        m_damageFlg = false;
        m_isStop = false;
        m_isFinish = false;
        
        m_role = role;
        m_trans = trans;
        m_bornPos = m_trans.position;
        m_usebornPos = usebornPos;

        m_st = anist;

        m_events.Clear();
        m_finishEvents.Clear();
        m_targets =m_temTargets;
        // Last allowed frame, truncated: the clip length times 24 when the skill runs on animation
        // time (a 1.5 s clip gives 36), unbounded for a non-durative skill, and otherwise the
        // duration times 24.
        int maxFrame;
        if (m_st != null && m_useAnimationTime)
        {
            maxFrame = (int)(m_st.length * 24);
        }
        else if (!IsDurative())
        {
            maxFrame = int.MaxValue;
        }
        else
        {
            maxFrame = (int)(durationtime * 24);
        }

        // Events after the attack end frame of the skill's animation config are dropped as well.
        // UFO runs, and runs with no rate config, have no break frame; m_targets is already set
        // above, so IsUFO is valid here.
        int breakFrame = int.MaxValue;
        if (!IsUFO() &&  skill != null && skill.m_aniConfig.m_rate != null )
        {
            breakFrame = skill.m_aniConfig.m_rate.attackEndFrame;
        }

        for (int i = 0; i < eventprototypes.Count; ++i)
        {
            BaseEvent be = EventManage.CreateEvent(skill, eventprototypes[i]);

            // An event past either limit is logged and skipped, never added, so it can never fire.
            if (be.frame > maxFrame)
            {
                Debuger.LogError("事件触发帧大于技能时间:   事件id=" + be.prototype.id + "  帧=" + be.frame + " > " + maxFrame);
                continue;
            }

            if (be.frame>breakFrame)
            {
                Debuger.LogError("事件触发帧大于中断帧:   事件id=" + be.prototype.id + "  帧=" + be.frame + " > " + breakFrame);
                continue;
            }

            m_events.Add(be);
        }
        // Prerequisite links are resolved only after every event is built, so an event may point
        // to one listed after it. m_oldSkillEvent must be set first because GetEventById falls
        // back to it.
        this.m_oldSkillEvent = oldSkillEvent;
        for (int i = 0; i < this.m_events.Count; i++)
        {
            BaseEvent baseEvent = this.m_events[i];
            baseEvent.m_preSkillEvent = this.GetEventById(baseEvent.prototype.preSkillEventid);
            baseEvent.m_preTargetEvent = this.GetEventById(baseEvent.prototype.preTargetEventid);
        }
    }
    /// <summary>
    /// Finds an event by its trigger id, checking this run's events first and then the previous
    /// run's. A null or empty id, or no match, returns null; with duplicate ids the first match in
    /// list order wins.
    /// </summary>
    private BaseEvent GetEventById(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        for (int i = 0; i < this.m_events.Count; i++)
        {
            if (this.m_events[i].prototype.skillEventNeedTriggerId == id)
            {
                return this.m_events[i];
            }
        }
        if (this.m_oldSkillEvent != null)
        {
            for (int i = 0; i < this.m_oldSkillEvent.Count; i++)
            {
                if (this.m_oldSkillEvent[i].prototype.skillEventNeedTriggerId == id)
                {
                    return this.m_oldSkillEvent[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Calls FinishEvent on every pending event, then empties all lists. The list passed to
    /// PlayEvents as targets is cleared too, so the caller's list ends up empty.
    /// </summary>
    public void StopEvents()
    {
        Stop();
        for (int i = 0; i < m_events.Count; ++i)
        {
            m_events[i].FinishEvent();
        }
        m_temTargets.Clear();
        m_delBes.Clear();
        m_events.Clear();
        m_finishEvents.Clear();
        m_oldSkillEvent = null;

        if (m_targets != null)
        {
            m_targets.Clear();
        }
        m_targets = null;
    }

    public bool IsStop() { return m_isStop; }
    public bool IsEventFinish() { return m_isFinish; }
    /// <summary>
    /// Returns whether damage was dealt since the last call and resets the flag, so a second call
    /// in a row returns false.
    /// </summary>
    public bool IsDamageObject()
    {
        bool ret = m_damageFlg;
        m_damageFlg = false;
        return ret;
    }

    public List<BaseEvent> GetFinishSkillEvent()
    {
        return m_finishEvents;
    }

    /// <summary>
    /// Elapsed skill time in seconds. Wall time since start is used when there is no animation, the
    /// skill is durative, or animation time is off. Otherwise the clip's own time is used while it
    /// is enabled; once it is disabled, the clip length plus the time since it was last seen
    /// enabled is used, so time keeps running after the clip ends.
    /// </summary>
    public float FrameTime
    {
        get
        {
            if (m_st==null || IsDurative() || !m_useAnimationTime) 
            {
                return MainTime.instance.timePass - m_effectTime;
            }
            if (m_st.enabled)
            {
                m_aniFinishTime = MainTime.instance.timePass;
                return m_st.time;
            }
            return m_st.length + (MainTime.instance.timePass - m_aniFinishTime);
        }
    }

    /// <summary>
    /// 只有ufo技能和普通技能是区分开的
    /// UFO事件全部结束则技能结束
    /// 无UFO事件普通事件全循环了则技能结束
    /// </summary>
    private bool UpdateFinish()
    {
        // UFO skills end as soon as no events remain.
        if (IsUFO())
        {
            if (m_events.Count == 0 )
            {
                FinishAllEvent();
                Stop();
                return true;
            }
        }
        else
        {
            // The non-UFO path ends only when every remaining event loops, and an empty list
            // counts. The events are marked finished at once, but Stop waits until the animation
            // has reached its length or is disabled.
            bool noneLoopEvent = true;
            for (int i = 0; i < m_events.Count; ++i)
            {
                if (!m_events[i].prototype.IsLoop())
                {
                    noneLoopEvent = false;
                }
            }

            if (noneLoopEvent) 
            {
                FinishAllEvent();

                //如果骨骼动画时间已经完成或没有播放骨骼动画，则可以退出
                if (m_st == null || m_st.time>=m_st.length || !m_st.enabled)
                {
                    Stop();
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Shuffles the targets in place so the order of hits varies. Range(int,int) excludes its upper
    /// bound, so Count lets every index be the swap source. With a single target, ri is always 0.
    /// </summary>
    void RandomTarget()
    {
        for (int i = 0; i < m_temTargets.Count; i++)
        {
            int ri = UnityEngine.Random.Range(0, m_temTargets.Count);
            if (i != ri)
            {
                BaseRole role  = m_temTargets[i];
                m_temTargets[i]=m_temTargets[ri];
                m_temTargets[ri] = role;

            }
        }
    }
    /// <summary>
    /// Scratch list of targets for the event being fired. GetEventTargets fills it by ref; in UFO
    /// mode it is replaced by the handle's target list, so RandomTarget then shuffles that list.
    /// </summary>
    List<BaseRole> m_temTargets=new List<BaseRole>();
    List<BaseEvent> m_delBes = new List<BaseEvent>();//每帧缓存一下触发事件，最后去掉触发过的时间
    /// <summary>
    /// Does nothing once stopped. frame is FrameTime times 24, truncated: 0.3 s gives frame 7.
    /// </summary>
    public void Update()
    {
        if (m_isStop) 
            return;

        int frame = (int)(FrameTime * 24);

        if (m_role == null)
        {
            Stop();
            return;
        }

        m_delBes.Clear();

        // Firing position: the start position when it is fixed, else the transform's current
        // position, falling back to the start position if the transform is gone.
        Vector3 pos;
        if (m_usebornPos)
        {
            pos = m_bornPos;
        }
        else
        {
            pos = m_trans != null ? m_trans.position : m_bornPos;
        }
        for (int i=0;i<m_events.Count;++i)
        {
            BaseEvent be = m_events[i];
            // An event with frame -1 is never fired by time.
            if (be.frame == -1) 
                continue;

            if (be.frame > frame)
                continue;

            // How late the event fires, in seconds; it is passed on so the event can account for
            // the delay.
            float frameSpace = (frame - be.frame) * frameTime;

            if (!be.finish) 
            {
                // Debug logging for the event group or id selected in ComGMTest; it has no effect
                // on play.
                if (be.prototype.groupId == ComGMTest.skillEventGroupId)
                {
                    Debug.LogError(string.Format("触发了{0}事件 事件组:{1}", be.prototype.eventType,
                        be.prototype.groupId));
                }

                if (be.prototype.id == ComGMTest.skillEventId)
                {
                    Debug.LogError(string.Format("触发了{0}事件 id:{1}", be.prototype.eventType, be.prototype.id));
                   
                }

                if (IsUFO())
                {
                    m_temTargets = m_targets;
                }
                else
                {
                    be.GetEventTargets(m_role, ref m_temTargets);
                }

                be.FrameEffectInit();

                // With no targets, or in UFO mode with target type 0, the event fires once with a
                // null target.
                if (m_temTargets.Count == 0
                    || (IsUFO() && be.prototype.effectTarget.type == 0))
                {
                    be.effect(m_role, null, pos, frameSpace, this);
                }
                else
                {
                    //随机目标
                    RandomTarget();

                    if (be.IsDamage())
                    {
                        m_damageFlg = true;
                    }
                    for (int it = 0; it < m_temTargets.Count; ++it)
                    {
                        BaseRole target = m_temTargets[it];
                   
                        // In UFO mode a target that does not match the event's target type is
                        // skipped, and HandelFinish is called instead of effect.
                        if (IsUFO() && !be.prototype.effectTarget.IsTargetType(m_role,target,null))
                        {
                            be.HandelFinish(frameSpace);
                            continue;
                        }
                        be.effect(m_role, target, pos, frameSpace, this);
                    }
                }
              
                // A finished key event whose trigger condition is not met stops the whole skill
                // and breaks the loop, so later events do not fire this tick. Events already
                // marked finished are still moved below.
                if (be.finish)
                {
                    m_delBes.Add(be);
                    if (be.prototype.keyEvent && !be.IsMeetTrigger(true)) 
                    {
                        Stop();
                        break;
                    }
                }
            }
        }

        // Finished events are removed after the loop, so removing them does not shift indices
        // during iteration.
        for (int i = 0; i < m_delBes.Count;++i )
        {
            BaseEvent be = m_delBes[i];
            m_finishEvents.Add(be);
            m_events.Remove(be);
        }

        // Durative skills end by time alone, whatever events remain; all others end through
        // UpdateFinish.
        if (IsDurative()) 
        {
            if (MainTime.instance.timePass-m_effectTime >= m_durationtime)
            {
                this.FinishAllEvent();
                this.Stop();
                return;
            }
        }
        else if (UpdateFinish())
        {
            return;
        }
    }

    private void FinishAllEvent()
    {
        m_isFinish = true;
    }

    /// <summary>
    /// Only the first call has an effect. Non-UFO runs also stop the skill if it is still playing,
    /// and every run releases caught roles.
    /// </summary>
    private void Stop()
    {
        if (!m_isStop)
        {
            m_isStop = true;
            if (!IsUFO() && m_skill != null && m_skill.IsPlaying)
            {
                m_skill.OnStop();
            }
            m_helpData.ReleaseCatch();
        }
    }



    private bool IsDurative()
    {
        return m_durationtime != -1;//持续性技能
    }

    private bool IsUFO()
    {
        return m_targets != null;//UFO技能
    }
    public List<BaseEvent> TestGetEvents()
    {
        return this.m_events;
    }
}

/// <summary>
/// Holds roles caught during the skill. ReleaseCatch calls TiaoFeiEvent.PlayCatch for each role
/// still in the state named in the check, then clears the list.
/// </summary>
public class SkillHelpData
{
    public List<BaseRole> m_catchRoles = new List<BaseRole>();

    public void ReleaseCatch()
    {
        for (int i = 0; i < m_catchRoles.Count; ++i)
        {
            if (m_catchRoles[i].baseController.controller.GetCurStateName() == "投掷")
            {
                TiaoFeiEvent.PlayCatch(m_catchRoles[i].baseController.character);
            }
        }
        m_catchRoles.Clear();
    }
}
