/*
 * Lets the player act on a skill while it plays. Init copies the skill's input prototype and
 * builds its events. The OnPress, OnDoubleClick and OnDragEnd handlers accept input only when the
 * input type matches and the skill's current frame lies inside the prototype's window. Accepted
 * input is stored in a shared Info and passed to HandelEvent, which limits triggers by interval
 * and count and then applies each event to its targets. SkillInputPrototype reads one such input
 * definition from a CSV row.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillInputLogic
{
    Skill m_skill;
    SkillInputPrototype m_inputPrototype;

    BaseRole m_role;//持有该技能施法者

    /// <summary>
    /// Last input received; Clone gives a snapshot that later input will not change.
    /// </summary>
    public class Info
    {
        public Vector3 drawBegin = Vector3.zero;
        public Vector3 drawEnd = Vector3.zero;
        public Vector3 point = Vector3.zero;
        public int clickCount ;

        public Info Clone()
        {
            return new Info()
              {
                  drawBegin=drawBegin,
                  drawEnd=drawEnd,
                  point=point,
                  clickCount=clickCount,
              };
        }
    }

    Info m_inputInfo=new Info();
    public Info GetInputInfo()
    {
        return m_inputInfo;
    }
    /// <summary>
    /// 先simple处理一下，没有加缓冲队列
    /// </summary>

    public bool OnPress(Vector3 point)
    {
        if (m_skill==null || !IsAvailable()) 
            return false;
        if (m_inputPrototype.type != SkillInputPrototype.Type.Click)
            return false;
        m_inputInfo.point = point;
        m_inputInfo.clickCount++;
        HandelEvent();
        return true;
    }

    public bool OnDoubleClick(Vector3 point)
    {
        if (m_skill == null || !IsAvailable())
            return false;

        if (m_inputPrototype.type != SkillInputPrototype.Type.DoubleClick)
            return false;

        m_inputInfo.point = point;
     
        HandelEvent();
        return true;
    }
    public bool OnDragEnd(Vector3 b, Vector3 e)
    {
        if (m_skill == null || !IsAvailable())
            return false;
        if (m_inputPrototype.type != SkillInputPrototype.Type.Drag)
            return false;

        m_inputInfo.drawBegin = b;
        m_inputInfo.drawEnd = e;
        HandelEvent();

        return true;
    }

    public SkillInputPrototype Prototype
    {
        get{return m_inputPrototype;}
    }

    /// <summary>
    /// Must run before any handler. It resets the trigger count, the click count and the throttle
    /// clock, so even the first trigger must wait interval after the cast.
    /// </summary>
    public void Init(BaseRole role,Skill skill)
    {
        m_inputPrototype = skill.skillPrototype.inputPrototype;
        m_role = role;
        m_skill = skill;

        m_events.Clear();
        m_triggerCnt = 0;
        m_inputInfo.clickCount = 0;
        m_lastTime = MainTime.instance.timePass;//起始时间为释放技能时刻

        if (m_inputPrototype.eventList != null)
        {
            foreach (var p in m_inputPrototype.eventList)
            {
                BaseEvent be = EventManage.CreateEvent(skill, p);
                m_events.Add(be);
            }
        }
    }

    /// <summary>
    /// Calls FinishEvent on the built events but keeps the list; Init clears it on the next cast.
    /// </summary>
    public void Exit()
    {
        for (int i = 0; i < m_events.Count; i++)
        {
            m_events[i].FinishEvent();
        }
    }


    /// <summary>
    /// Inclusive frame window: begin 3 and end 10 accept frames 3 through 10.
    /// </summary>
    bool IsAvailable()
    {
        int frame=m_skill.timeFrame;
        return frame >= m_inputPrototype.frameBegin &&
               frame <= m_inputPrototype.frameEnd;
    }

    float m_lastTime = 0;
    int m_triggerCnt = 0;
    List<BaseEvent> m_events=new List<BaseEvent>();
    List<BaseRole> m_targets = new List<BaseRole>(); //目标,临时变量
    void HandelEvent()
    {
        // Input that comes too soon after the last trigger is dropped, not queued.
        if ((MainTime.instance.timePass - m_lastTime) < m_inputPrototype.interval)
        {
            return;
        }
        // The check is greater-than, so with maxTriggerCnt 2 the counts 0, 1 and 2 pass and up to
        // three triggers happen.
        if (m_triggerCnt > m_inputPrototype.maxTriggerCnt)
        {
            return;
        }

        m_triggerCnt++;
        m_lastTime = MainTime.instance.timePass;

        foreach(var p in m_events)
        {
            
            // Targets are refilled for each event. effect gets the caster's position, zero lag and
            // no handle.
            p.GetEventTargets(m_role, ref m_targets);
            foreach(var q in m_targets)
            {
                p.effect(m_role, q, m_role.transform.position, 0, null);
            }
        }
    }
}

public class SkillInputPrototype
{
    public enum Type{
        Click,      //点击
        Drag,       //拖拽
        DoubleClick,//双击
    }
    public string id;

    //技能前摇3帧，后摇7帧
    //[令技能10帧时有效][技能16帧无效][完全在3帧前后到7帧的取消]
    //技能在前摇3帧，后摇7帧有输入操作，可打断
    public int frameBegin; //有输入效果的帧范围
    public int frameEnd;

    public Type type ;

    public List<EventPrototype> eventList;

    public float interval ;
    public int maxTriggerCnt ; //最大触发次数

    public static SkillInputPrototype Create(Csv.CsvReader reader, int i, SkillManager skillmanage)
    {
        SkillInputPrototype skillInputProto = new SkillInputPrototype();

        int index = 0;
        skillInputProto.id = reader.getStr(i, index++);
        // A row without an id yields null.
        if (string.IsNullOrEmpty(skillInputProto.id))
            return null;

        // frameBegin stays 0 if it cannot be parsed. An empty or -1 frameEnd becomes int.MaxValue,
        // meaning the window has no end.
        int.TryParse(reader.getStr(i, index++), out skillInputProto.frameBegin);
        if(!int.TryParse(reader.getStr(i, index++), out skillInputProto.frameEnd))
        {
            skillInputProto.frameEnd = -1;
        }
        if (skillInputProto.frameEnd == -1)
        {
            skillInputProto.frameEnd = int.MaxValue;
        }
        int temType;
        if (int.TryParse(reader.getStr(i, index++),out temType))
        {
            skillInputProto.type = (Type)temType;
        }
        skillInputProto.eventList = skillmanage.GetEventGroup(reader.getStr(i, index++));
        // An empty interval means no throttle; an empty max count means triggers are unlimited.
        if (!float.TryParse(reader.getStr(i, index++), out skillInputProto.interval))
        {
            skillInputProto.interval = 0;
        }
        if (!int.TryParse(reader.getStr(i, index++), out skillInputProto.maxTriggerCnt))
        {
            skillInputProto.maxTriggerCnt = int.MaxValue;
        }

        return skillInputProto;
    }
}
