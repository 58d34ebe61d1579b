/*
 * Turns skill event prototypes, which are table rows, into pooled event objects, applies them to
 * roles, and keeps ongoing event updates in a per-frame list. EventPrototype parses one row into
 * timing, chance, level and target settings. CreateEvent asks the pool for an event: its factory,
 * CreateFactory, picks a concrete class from the event type name through GetEvent, then applies
 * the prototype and its param. The two static group players apply each event in a group once and
 * then finish it. EventUpdate objects add themselves to the shared s_instance through Play, and
 * Update later calls OnUpdate on them or removes them through OnExit.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class EventManage
{
	/// <summary>
	/// The one shared manager instance: EventUpdate.Play always registers with this instance, so
	/// Update and ClearEvents must be called on it.
	/// </summary>
	public static EventManage s_instance = new EventManage();
    /// <summary>
    /// The pool receives each prototype's id plus the prototype itself, and CreateFactory builds
    /// the object from that prototype.
    /// </summary>
    public static NewObjectPool<BaseEvent> objpool = new NewObjectPool<BaseEvent>(CreateFactory);

    private List<EventUpdate> m_events = new List<EventUpdate>();
    /// <summary>
    /// Scratch list reused by Update and ClearEvents so that m_events is never changed while it is
    /// being walked.
    /// </summary>
    private List<EventUpdate> m_delEvents = new List<EventUpdate>();

    private EventPrototype m_ufoEventPrototype;

    public EventManage()
    {
        // A fixed prototype whose type name maps to UFOEvent in GetEvent, so GetUFOEvent gets that
        // class through the pool.
        m_ufoEventPrototype = new EventPrototype("!!飞出物", "飞出物体");      
    }

    public UFOEvent GetUFOEvent()
    {
        // No skill is bound, so an EventUpdate started from this event has a null m_skill and
        // counts as finished unless it overrides IsFinishUpdateBySkill.
        return CreateEvent(null, m_ufoEventPrototype) as UFOEvent;
    }

    public void Update()
    {
        m_delEvents.Clear();
        // Count is read on every pass, so events added by an OnUpdate call during this loop are
        // also updated in the same frame.
        for (int i = 0; i < m_events.Count; i++)
        {
            EventUpdate e = m_events[i];
            if (e.IsFinishUpdate())
            {
                m_delEvents.Add(e);
            }
            else
            {
                e.OnUpdate();
            }
        }
        // Finished events get OnExit and are removed only after the first loop has ended, so the
        // indexes above stay valid.
        for (int i = 0; i < m_delEvents.Count; i++)
        {
            EventUpdate e = m_delEvents[i];
            e.OnExit();
            m_events.Remove(e);
        }
    }

    public void ClearEvents()
    {
        // Each registered event gets OnExit before the lists are emptied.
        m_delEvents.Clear();
        foreach( EventUpdate e in m_events)
        {
            m_delEvents.Add(e);
        }
        foreach (EventUpdate e in m_delEvents)
        {
            e.OnExit();
            m_events.Remove(e);
        }
        m_events.Clear();
        m_delEvents.Clear();
    }
    public void AddEventNeedtoUpdate(EventUpdate e)
    {
        // No duplicate check: an object added twice is updated twice per frame and gets OnExit
        // twice.
        m_events.Add(e);
    }

    /// <summary>
    /// Does nothing when skill is null. For each prototype in the group, it collects targets around
    /// role, applies the effect to each target at role's position, and then finishes the event.
    /// </summary>
    public static void PlayEventGrounp(Skill skill, BaseRole role,string eventidground)
    {
        if (skill != null)
        {
            List<EventPrototype> bs = MainThread.instance.skillManager.GetEventGroup(eventidground);

            foreach (EventPrototype b in bs)
            {
                BaseEvent e = CreateEvent(skill, b);
                // A new list per prototype, filled by GetEventTargets; if it stays empty, no
                // effect runs, but FinishEvent is still called.
                List<BaseRole> targets = new List<BaseRole>();
                e.GetEventTargets(role, ref targets);
                foreach (BaseRole target in targets)
                {
                    e.effect(role, target, role.transform.position, 0);
                }
                e.FinishEvent();
            }
        }
    }

    public static void TargetPlayEventGroup(Skill skill, BaseRole target, string eventidground)
    {
        // Requires a skill and a target that still has a transform, because the target's position
        // is used as the effect point.
        if (skill != null&& target!=null&&target.transform!=null)
        {
            List<EventPrototype> bs = MainThread.instance.skillManager.GetEventGroup(eventidground);
            if (bs != null)
            {
                foreach (EventPrototype b in bs)
                {
                    BaseEvent e = CreateEvent(skill, b);
                    // With no target group set, the effect goes to the skill's own role as both
                    // source and target, still at the target's position.
                    if (e.prototype.effectTarget.type == SkillEffectTarget.Type.NONE)
                    {
                        e.effect(skill.m_role, skill.m_role, target.transform.position, 0);
                    }
                    else
                    {
                        e.effect(skill.m_role, target, target.transform.position, 0);
                    }
                    e.FinishEvent();
                }
            }
        }
    } 


    public static BaseEvent CreateEvent(Skill skill, EventPrototype prototype)
    {
        // CreateFactory has already applied the prototype and its param; Init and SetEventSkill
        // then run on whatever object the pool returns.
        BaseEvent e = objpool.Create(prototype.id, prototype);
        e.Init();
        e.SetEventSkill(skill); 
        return e;
    }

    static BaseEvent GetEvent(string eventType)
    {
       // Maps a table event type name to its event class; the case strings must match the type
       // column of the event table exactly.
       switch(eventType)
       {
            case "前进":  
                 return new RushEvent ();	
            case "划动前进":  
                 return new InputRushEvent ();	               
            case "双击前进":  
                 return new ClickRushEvent ();	
            case "被击":  
                 return new BeHitEvent ();	
            case "击退":  
            case "击飞":  
            case "击倒":  
            case "后退":  
            case "击进":  
                 // Several type names share one class, which receives the name so it can tell the
                 // variants apart.
                 return new BeatbackEvent (eventType);	 
            case "浮空":  
                 return new FloatEvent ();	 
            case "触发状态":  
                 return new TriggerBuffEvent ();		 
            case "播放特效":  
                 return new PlayEffectEvent ();	
            case "播放声音":  
                 return new PlaySoundEvent ();	
            case "震动":  
                 return new VibrateEvent ();	
            case "伤害":  
                 return new DamageEvent ();	  
            case "损血":  
                 return new DamageExEvent ();	                            
            case "召唤角色":  
                 return new CallEvent ();	 
            case "召唤角色2":  
				return new CallExEvent ();	
            case "召唤备战":  
				return new CallHeroEvent ();
            case "队伍图片":
                return new HeroImageEvent();
            case "飞出物体":  
                 return new UFOEvent ();	
            case "飞出多个":  
                 return new UFOExEvent ();	                         
            case "推镜":  
                 return new PushCameraEvent ();	
            case "推镜2":
                    return new PushCameraEvent2 ();					
            case "技能":  
                 return new SkillEvent ();	
            case "卡帧":  
                 return new PauseFrameEvent ();	
            case "空事件":  
                 return new BaseEvent ();
            case "闪现":
                return new FlashEvent();
            case "刷新怪":
                return new RefreshSceneObjectEvent();
            case "被击移动":
                return new HurtMoveEvent();
            case "警示":
                return new SkillRangeTipEvent();
            case BaTiEvent.NAME:
                return new BaTiEvent();
            case "追踪":
                return new FollowEvent();
            case "销毁自己":
                return new DestroySelfEvent();
            case "切换技能":
                return new SwitchUISkillEvent();
            case "禁用技能":
                return new DisableSkillEvent();
            case "减少冷却":
                return new MinusSkillCDEvent();
            case "销毁飞出物":
                return new DestroyUFOEvent();
            case AniUFOEvent.NAME:
                return new AniUFOEvent();
            case "移动":
                return new MoveToEvent();
            case "换人进场":
                return new ChangeRoleInEvent();
            case "CG效果":
                return new CGEvent();
            case "挑飞":
                return new TiaoFeiEvent();
            case "朝向相机":
                return new FaceToCameraEvent();
            case "朝向移动":
                return new MoveSpeedEvent();
            case "投掷":
                return new CatchEvent();
            case "被击2":
                return new BeHit2Event();
            case "阴影":
                return new HideProjectionEvent();
            case "抓取":
                return new GrabEvent();
            case "摄像机效果":
                return new CameraEvent();
            case "教学":
                return new TeachEvent();
            default:
                // An unknown name is logged, and a plain BaseEvent is returned so that callers
                // still get a usable object.
                Debuger.LogError("程序没有定义事件:" + eventType);
                return new BaseEvent();
        }
    }
    static BaseEvent CreateFactory(string id, object para)
    {
        // para is always an EventPrototype, because CreateEvent passes one to objpool.Create.
        EventPrototype p = (EventPrototype)para;
        BaseEvent e = GetEvent(p.eventType);
        e.prototype = p;
        e.SetParam(p.param);
        e.OnCreate(p.param);
        return e;
    }
}


/// 技能事件原型
public class EventPrototype
{
    public string eventType = string.Empty;
    public string id = string.Empty;
    public string groupId = string.Empty;  //事件组id
    public int frame;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_intervalTime = 0.0f;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_timeRange = 0.0f;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString param;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat rate = 1.0f;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt triggerLevel = Int32.MaxValue;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat triggerLevelRate = 0.0f;  //触发等级的概率
    public bool keyEvent;
    public string preSkillEventid;
    
    public bool preSkillEventNeedTrigger = true;
    public string preTargetEventid;
    public bool preTargetEventNeedTrigger = true;
    
    public string lable = string.Empty; //特效标签
    
    public string skillEventNeedTriggerId;  //前某个技能事件对目标有作用且未触发，则无此事件的作用
    public int triggerCount = -1;  //一个技能实例连续触发特效次数限制，-1为无限制
    public bool force; //作用无视免疫
    public SkillEffectShape effectShape;
    public SkillEffectTarget effectTarget;  //作用目标组
    public EventDefine.Info eventDefine = null;   //校验事件填得是否合法

    /// <summary>
    /// 关于param，不知道怎么填可以参考EventDefine，以及对应的Event代码
    /// </summary>
    public EventPrototype(string id, string eventType)
    {
        this.id = id;
        this.eventType = eventType;
    }

    public EventPrototype( Csv.CsvReader reader, int i )
    {
        // Column cursor: every read moves it on by one, so the statement order below sets which
        // column each field comes from.
        int index = 0;
        id = reader.getStr(i, index++);
        if(id.Length == 0)
        {
            // A row with an empty id keeps every default, such as triggerLevel Int32.MaxValue and
            // triggerCount -1.
            return;
        }
        groupId = reader.getStr(i, index++);
        // The column after the group id is skipped.
        index++;
		eventType = reader.getStr(i, index++);
        string str = reader.getStr(i, index++);
        // An empty frame cell counts as frame 0.
        str = str.Length == 0 ? "0" : str;
        if (!int.TryParse(str, out frame))
        {
            Debuger.LogError("skill.xlsx内事件表配置出错,触发帧列含有不规范内容. " + id);
        }
        param = reader.getStr(i, index++);
        effectShape = new SkillEffectShape(reader.getStr(i, index++));
        // Timing cell "interval|range" in milliseconds, where -1 means float.MaxValue. For
        // example, "500|2000" gives interval 0.5 and range 2; "500" alone gives interval 0.5 and
        // range float.MaxValue; "0" gives range 0, so IsLoop is false.
        str = reader.getStr(i, index++);
        float time = 0f;
        if (str.Length != 0)
        {
            string[] strs = str.Split('|');
            if (float.TryParse(strs[0], out time))
            {
                if (time == -1)
                {
                    time = float.MaxValue;
                }
                else
                {
                    time = time / 1000.0f;
                }
                if (strs.Length == 1)
                {
                    if (time == 0)
                    {
                        m_timeRange = 0;
                    }
                    else
                    {
                        m_timeRange = float.MaxValue;
                    }
                }
                m_intervalTime = time;
                // If the second part fails to parse, m_timeRange keeps its earlier value, 0 by
                // default.
                if (strs.Length == 2 && float.TryParse(strs[1], out time))
                {
                    if (time == -1)
                    {
                        time = float.MaxValue;
                    }
                    else
                    {
                        time = time / 1000.0f;
                    }
                    m_timeRange = time;
                }
            }
        }
        effectTarget = new SkillEffectTarget(reader.getStr(i, index++));
        // The error is only logged; the row is still loaded with target type NONE.
        if (effectTarget.type == SkillEffectTarget.Type.NONE)
        {
            Debuger.LogError("事件表作用对象填错 id=" + id);
        }
        str = reader.getStr(i, index++);
        // Chance is in ten-thousandths: "5000" gives rate 0.5. On a parse failure, rate stays at
        // 1.
        if (float.TryParse(str, out time))
        {
            time = time / 10000.0f;
            rate = time;
        }
        else
        {
            Debuger.LogError("skill.xlsx内事件表配置出错,触发机率列含有不规范内容. " + id);
        }
        //触发等级
        string[] strs2 = reader.getStr(i, index++).Split('|');
        int level = 0;
        // Level cell "level|chance": "3|2500" gives level 3 and triggerLevelRate 0.25. An
        // unparsable level becomes 0, because TryParse writes 0 on failure.
        int.TryParse(strs2[0],out level);
        triggerLevel = level;
        if (strs2.Length == 2 && float.TryParse(strs2[1], out time) )
        {
            time = time / 10000.0f;
            triggerLevelRate = time;
        }

        int keyEventInt=0;
        str = reader.getStr(i, index++);
        int.TryParse(str, out keyEventInt);
        // Only the exact value 1 sets keyEvent; any other value or text leaves it false.
        keyEvent = keyEventInt == 1;
        strs2 = reader.getStr(i, index++).Split('|');
        preSkillEventid = strs2[0];
        // "id|0" makes the earlier skill event optional, while "id" alone keeps the default
        // need-trigger value of true. The target cell below follows the same rule.
        if(strs2.Length == 2 && int.TryParse(strs2[1], out keyEventInt) )
        {
            preSkillEventNeedTrigger = keyEventInt == 1;
        }
        strs2 = reader.getStr(i, index++).Split('|');
        preTargetEventid = strs2[0];
        if(strs2.Length == 2 && int.TryParse(strs2[1], out keyEventInt) )
        {
            preTargetEventNeedTrigger = keyEventInt == 1;
        }
        lable = reader.getStr(i, index++);
        
        skillEventNeedTriggerId = reader.getStr(i,index++);
        
        str = reader.getStr(i,index++);
        // An empty or non-numeric cell means no limit (-1).
        if(string.IsNullOrEmpty(str) || !int.TryParse(str,out triggerCount))
        {
            triggerCount = -1;
        }
        force=reader.getStr(i,index++) == "1";
        // Looks up the definition used to check the event's fields, using the type name read
        // above.
        eventDefine = EventDefine.GetType(eventType);
    }

    /// <summary>
    /// 是否循环event
    /// </summary>
    /// <returns></returns>
    public bool IsLoop()
    {
        // Any non-zero range loops, including the float.MaxValue range from a single non-zero
        // timing value or -1.
        return (float)m_timeRange != 0;
    }
}

/// <summary>
/// 事件动画
/// </summary>
public class EventUpdate
{
    /// <summary>
    /// Set only by FinishUpdate; Play clears it, so one object can be played again after it has
    /// been removed.
    /// </summary>
    private bool m_finishUpdate;
    protected Skill m_skill;

    public EventUpdate()
    {
    }

    /// <summary>
    /// Takes the skill from the event, or null, and adds this object to the shared manager's update
    /// list; each call adds another entry.
    /// </summary>
    public virtual void Play(BaseEvent e)
    {
        if (e != null)
        {
            m_skill = e.GetEventSkill();
        }
        else
        {
            m_skill = null;
        }
        m_finishUpdate = false;
        EventManage.s_instance.AddEventNeedtoUpdate(this);
    }

    public virtual void OnExit()
    {
    }

    public void FinishUpdate()
    {
        m_finishUpdate = true;
    }

    /// <summary>
    /// Done when FinishUpdate was called. Otherwise, by default, it is done once the bound skill is
    /// null or has stopped playing.
    /// </summary>
    public bool IsFinishUpdate()
    {
        if(m_finishUpdate)
        {
            return true;
        }
        if (IsFinishUpdateBySkill())
        {
           return m_skill == null || !m_skill.IsPlaying;
        }
        return false;
    }

    /// <summary>
    /// Overriding this to return false keeps the update running after the skill ends, until
    /// FinishUpdate is called.
    /// </summary>
    protected virtual bool IsFinishUpdateBySkill()
    {
        return true;
    }
    public virtual void OnUpdate()
    {
       
    }
}

public class AniUFOEvent : BaseEvent
{
    public const string NAME = "飞出物效果";
    
    public AniUFOEvent()
    {

    }
    
    public override bool effectImpl( BaseRole source, BaseRole target, string param, Vector3 point)
    {
        // Entries are separated by '|' and fields by ','. The fields are UFO id, type (0 show or
        // hide a child, 1 Animator, 2 Animation), child name, show flag, animation name and wrap
        // mode; a field of "0" for the child or animation name means none.
        string[] strs = param.Split('|');
        if( strs.Length < 1)
        {
            LogEventError(string.Format("参数不足"));
            return false;
        }

        string id;
        int type;
        // A bad entry is logged and skipped, and the next entry is still processed; the method
        // returns true in every case.
        for( int i = 0; i < strs.Length; i ++)
        {
            string[] paramStrs = strs[i].Split(',');
            if (paramStrs.Length < 2 || String.IsNullOrEmpty(paramStrs[0]) || !int.TryParse(paramStrs[1], out type))
            {
                LogEventError(string.Format("参数不足"));
                continue;
            }
            id = paramStrs[0];
            string childname = paramStrs.Length < 3 ? string.Empty : paramStrs[2] == "0" ? string.Empty : paramStrs[2];
            bool show = StringUtils.ParseBool(paramStrs, 3);
            string parama = paramStrs.Length < 5 ? string.Empty : paramStrs[4] == "0" ? string.Empty : paramStrs[4];
            int wrapModeValue;
            // A missing or non-numeric wrap mode field falls back to WrapMode.Once. Any other
            // number is cast directly to WrapMode.
            WrapMode wm = paramStrs.Length < 6 || !int.TryParse(paramStrs[5], out wrapModeValue) ? WrapMode.Once : (WrapMode)wrapModeValue;
            // Type 0 needs a child name, and types 1 and 2 need an animation name. Other type
            // numbers pass these checks but change nothing for each UFO.
            if (type == 0 && string.IsNullOrEmpty(childname))
            {
                LogEventError(string.Format("对于特效 一定要填要显示的特效名"));
                continue;
            }
            else if (type == 2 || type == 1)
            {
                if (string.IsNullOrEmpty(parama))
                {
                    LogEventError(string.Format("对于animation 一定要填动作名"));
                    continue;
                }
            }
            
            // Only the source role's UFOs with this id are changed. For example,
            // "ufoA,2,body,1,fly" shows child body on each of them and plays fly.
            List<UFO> ufos = UFOManage.instance.GetRoleUFOsById(source,id);
            foreach (UFO ufo in ufos)
            {
                Transform childtran = ufo.transform;
                if (!String.IsNullOrEmpty(childname))
                {
                    childtran = UIHelper.FindChild(childtran, childname);
                    // A missing child skips only this UFO; the others are still processed.
                    if (childtran == null)
                    {
                        LogEventError(string.Format("找不到{0}", childname));
                        continue;
                    }
                }
                if (type == 0)
                {
                    if (show)
                    {
                        childtran.gameObject.SetActive(true);

                    }
                    else
                    {
                        childtran.gameObject.SetActive(false);
                    }
                }
                else if (type == 1)
                {
                    Animator anima = childtran.GetComponent<Animator>();
                    if (anima == null)
                    {
                        LogEventError(string.Format("找不到animator.{0}", childname));
                        continue;
                    }
                    if (show)
                    {
                        childtran.gameObject.SetActive(true);
                        anima.enabled = true;
                        anima.Play(parama);

                        SkillEventHandle h = GetEventHandle();
                        if (h != null && h.Tran != null)
                        {
                            // For this one animation name, the UFO on the event handle's
                            // transform, if its type is UFOFireExType, gets m_notChangeStage set.
                            if (parama == "mod_jinkesi_paodan_02")
                            {
                                UFO ufoBase = h.Tran.GetComponent<UFO>();
                                if (ufoBase != null)
                                {
                                    UFOFireExType nufo = ufoBase.UfoType as UFOFireExType;
                                    if (nufo != null)
                                    {
                                        nufo.m_notChangeStage = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        anima.enabled = false;
                    }
                }
                else if (type == 2)
                {
                    Animation anima = childtran.GetComponent<Animation>();
                    if (anima == null)
                    {
                        LogEventError(string.Format("找不到Animation.{0}", childname));
                        continue;
                    }
                    if (show)
                    {
                        childtran.gameObject.SetActive(true);
                        anima.enabled = true;
                        // Stopping first makes Play start from the first frame even if the clip
                        // was already playing.
                        anima.Stop(); //原本动在在1F，停止播放从第1F开始播放
                        anima.wrapMode = wm;
                        anima.Play(parama);
                    }
                    else
                    {
                        anima.enabled = false;
                    }
                }
            }
        }
        return true;
    }

}

public class BaTiEvent : BaseEvent
{
	public const string NAME="霸体";
    private string buffpara;
    private float m_time;

    public BaTiEvent()
    {
    }
    public override bool OnCreate(string param)
    {
        // Param is "buff|time|extra|extra": "a|48|b|c" gives m_time 48 and buffpara "a|b|c". With
        // one field, m_time stays 0.
        string[] paramStrs = param.Split('|');
        m_time = 0;
        // A non-numeric time makes OnCreate return false before buffpara is set.
        if( paramStrs.Length>1 && !System.Single.TryParse(paramStrs[1],out m_time))
        {
            return false;
        }
        buffpara = paramStrs[0];
        if( paramStrs.Length > 2 )
            buffpara = buffpara + "|" + paramStrs[2];
        if (paramStrs.Length > 3)
            buffpara = buffpara + "|" + paramStrs[3];
        return true;
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, UnityEngine.Vector3 point)
    {
        // A new buff is made from the fixed prototype "default_baoti" each time the event takes
        // effect, and it is given the parsed parameters.
        BuffBaTi buff = MainThread.instance.buffManager.CreateBuff("default_baoti", null) as BuffBaTi;
        buff.SetParam(buffpara);
        float x=m_time;
        // A time of -1 gives a buff that is tied to the event's skill, with a length of 1000 and
        // the BySkill destroy type.
        if(x==-1)
        {
            buff.SetTimeLen(1000,BuffPrototype.DestroyType.BySkill);
            buff.SetBuffSkill(GetEventSkill());
        }
        else
        {
            // Otherwise, the time is divided by 24, so 48 gives a length of 2 with the ByTime
            // destroy type, and 0 gives 0.
            x=x/24.0f;
            buff.SetTimeLen(x, BuffPrototype.DestroyType.ByTime);
        }
        // The buff is added to the target, not to the source.
        target.buffAgent.AddBuffTemp(buff, null);
        return true;
    }
}
