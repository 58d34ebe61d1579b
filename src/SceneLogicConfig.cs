/*
 * Holds a level's editable data as plain public fields: enums that name actions, trigger events
 * and modes; nested record classes for spawn points, refresh points, checks, skill refreshes,
 * areas and paths; and top-level lists and string-keyed dictionaries that hold them. Most types
 * only store values. The working logic is small: Action and ActionList turn themselves into and
 * out of a JSONObject, Area maps local offsets into world space, several classes copy their fields
 * into another instance, and GetPath looks up a path by name. A Check pairs a list of Events with
 * an ActionList, and an Area carries its own ActionList as well.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using GUIEditor;
using static GUIEditor.Enum2Type;

/// <summary>
/// 编辑器关卡数据的数据文件
/// </summary>
public class SceneLogicConfig
{
    #region
    /// <summary>
    /// 指引类型
    /// </summary>
    public enum RadarArrowMode
    {
        /// <summary>
        /// Values are fixed explicitly at 0, 1 and 2, and the int field RadarMode further down
        /// defaults to 2, the same number as Full.
        /// </summary>
        [EnumValue("不显示雷达")]
        Null = 0,
        [EnumValue("简单敌人雷达")]
        Normal = 1,
        [EnumValue("详细敌人雷达")]
        Full = 2
    }

    /// <summary>
    /// Unlike the other enums here it has no EnumValue labels, and its members take the implicit
    /// values 0, 1 and 2.
    /// </summary>
    public enum ShowType
    {
        Null,
        See,
        Anim
    }

    /// <summary>
    /// 挂机模式
    /// </summary>
    public enum AutoPlayMode
    {
        /// <summary>
        /// Null is the first member and therefore has value 0, which is what AutoPlayData.m_mode =
        /// 0 selects.
        /// </summary>
        [EnumValue("默认挂机模式")]
        Null,
        [EnumValue("线性挂机模式")]
        Normal,
        [EnumValue("护送挂机模式")]
        Guard,
        [EnumValue("守护挂机模式")]
        Protect,
        [EnumValue("Moba挂机模式")]
        Moba
    }

    public enum ActionType
    {
        /// <summary>
        /// Only Null and Max have explicit numbers, and every other member counts up from the one
        /// before it, so inserting a member mid-list renumbers all that follow. Action.json saves
        /// type by name through ToString and parses it back by name, so reordering keeps saved
        /// action lists loadable, while renaming a member changes what an old saved name maps to.
        /// </summary>
        [EnumValue("无")]
        Null = 0,               //无

        /// <summary>
        /// The "p1" and "p2" keys named in ParamValue are the same keys under which Action.json
        /// writes param1 and param2.
        /// </summary>
        [EnumValue("释放技能")]
        [ParamValue("p1", "释放技能ID", DataType.String)]
        Skill,                  //释放技能

        [EnumValue("增加飞行物")]
        [ParamValue("p1", "增加飞行物ID", DataType.String)]
        AddFly,                  //释放技能飞行物
   
        [EnumValue("移除NPC")]
        [ParamValue("p1", "移除NPCID", DataType.String)]
        [ParamValue("p2", "是否带死亡", DataType.Bool, "true")]
        RemoveNpcid,                 //移除NPC
		
		[ParamValue("p1", "移除NPC标识", DataType.String)]
		[EnumValue("移除某个指定标识的NPC")]
		
		[ParamValue("p2", "是否带死亡", DataType.Bool, "true")]
		RemoveNpcFlag,   //移除npc的标识


        [EnumValue("激活刷新点(ID)")]
        [ParamValue("p1", "激活刷新点ID", DataType.String)]
        ActivaRefresh,              //激活刷新点
        [ParamValue("p1", "关闭刷新点(ID)", DataType.String)]
        [EnumValue("关闭刷新点(ID)")]
        UnactivaRefresh,


        /// <summary>
        /// Whatever its declared DataType, each parameter is saved as text by Action.json. If
        /// param1 holds the bool true, it is written as "True" and comes back from a load as that
        /// string, not as a bool.
        /// </summary>
        [ParamValue("p1", "销毁敌人", DataType.Bool, "true")]
        [EnumValue("胜利")]
        Win,                //胜利
        [EnumValue("失败")]
        Lost,                //失败
        
        [ParamValue("p1", "激活技能刷新点ID", DataType.String)]
        [EnumValue("激活技能刷新点")]
        ActivaSkillRefresh,                     //激活技能刷新点
        [EnumValue("关闭技能刷新点")]
        [ParamValue("p1", "关闭技能刷新点ID", DataType.String)]
        UnactivaSkillRefresh,

        [ParamValue("p1", "进度", DataType.Float, "0")]
        [EnumValue("改变关卡进度")]
        SceneProgress,

        [ParamValue("p1", "基数(加上当前值)", DataType.Int, "0")]
        [EnumValue("改变关卡波数")]
        SceneBatch,                            //关卡波数

        [EnumValue("指向区域指示器")]
        [ParamValue("p1", "区域ID",DataType.String)]
		[ParamValue("p2", "引导位置", DataType.String, "0")]
        ShowAreaArrows,         //指向区域指示器

        [EnumValue("设置GO指向")]
        [ParamValue("p1", "刷新点ID",DataType.String)]
        SetDefaultGoArrow,                             //设置GO指向

        [EnumValue("开启区域")]
        [ParamValue("p1", "区域ID", DataType.String)]
        ActivaArea,                             //开启区域
        [ParamValue("p1","区域ID",DataType.String)]
        [EnumValue("关闭区域")]
        UnactivaArea,

        [EnumValue("激活刷新点(标识)")]
        [ParamValue("p1", "激活刷新点标识", DataType.String)]
        ActivaRefreshFlag,                             //激活刷新点(标识)
        [ParamValue("p1", "关闭刷新点标识", DataType.String)]
        [EnumValue("关闭刷新点(标识)")]
        UnactivaRefreshFlag,

        [ParamValue("p1", "相机天气特效名", DataType.String)]
        [EnumValue("相机天气特效")]
        CameraWeatherFx,                 //相机天气特效

		[EnumValue("标记完成新手关")]
		HasPlayGuideLevel,

        [ParamValue("p1", "事件名", DataType.String)]
        [ParamValue("p2", "参数", DataType.String)]
        [EnumValue("剧情或引导/引导相关事件")]
        CustomEvent,                            //引导相关事件

        [ParamValue("p1", "刷新点ID",DataType.String)]
        [EnumValue("剧情或引导/剧情")]
        [ParamValue("p2", "剧情ID",DataType.String)]
        Story,                                  //剧情

        [EnumValue("剧情或引导/播放过场动画")]
        [ParamValue("p1", "动画名字", DataType.String, "", -1f, -1f, "sn")]
        PlaySceneAnim,                          //播放过场动画

        [EnumValue("剧情或引导/技能引导")]
        SkillGuide,                             //技能引导

        [EnumValue("剧情或引导/挂机引导")]
        AutoPlayGuide,                          //挂机引导

        [EnumValue("剧情或引导/满级技能全开")]
        OpenAllSkills,                          //满级技能全开

        [EnumValue("剧情或引导/开启组合技能")]
        OpenAssembleSkill,                      //开启组合技能

        [EnumValue("剧情或引导/显示副本暂停按钮")]
        ShowLevelBattleButton,                  //显示副本暂停按钮

        [EnumValue("摇杆引导/点击操作")]
        PlayJoystickGuideTouch,                 //点击操作

        [EnumValue("摇杆引导/摇杆操作")]
        PlayJoystickGuideJoystick,              //摇杆操作

        [EnumValue("摇杆引导/摇杆动画")]
        PlayJoystickGuideJoystickAnim,          //摇杆动画

        [EnumValue("摇杆引导/选择操作")]
        PlayJoystickGuideSelection,             //选择操作


        [EnumValue("角色AI行为/角色能被击")]
        [ParamValue("p1", "刷新点ID",DataType.String)]
        RoleCanHit,                             //角色能被击
        [EnumValue("角色AI行为/角色不能被击")]
        [ParamValue("p1", "刷新点ID",DataType.String)]
        RoleProtect,                            //角色不能被击

        [EnumValue("角色AI行为/移动到某区域")]
        [ParamValue("p2", "区域ID",DataType.String)]
        [ParamValue("p1", "刷新点ID",DataType.String)]
        MoveToArea,                             //角色前往某区域

        [EnumValue("角色AI行为/执行刷新点AI行为")] 
        [ParamValue("p1", "刷新点ID",DataType.String)]
        [ParamValue("p2", "AI行为列表",DataType.String)]
        RefreshAddAIAction,                     //刷新点添加AI行为队列

        [EnumValue("角色AI行为/替换刷新点AI")]
        [ParamValue("p1", "刷新点ID",DataType.String)]
        [ParamValue("p2", "替换的AI",DataType.String)]
        RefreshChangeRoleAI,                    //刷新点Npc改变AI

        [ParamValue("p1", "刷新点ID",DataType.String)]
        [ParamValue("p2", "叠加的AI",DataType.String)]
        [EnumValue("角色AI行为/叠加刷新点AI")]
        RefreshAddRoleAI,                       //刷新点Npc叠加AI

        [ParamValue("p1", "替换的AI",DataType.String)]
        [EnumValue("角色AI行为/替换队友AI")]
        ChangeTeamRoleAI,                       //队友改变AI
        [EnumValue("角色AI行为/叠加队友AI")]
        [ParamValue("p1", "叠加的AI",DataType.String)]
        AddTeamRoleAI,                          //队友叠加AI
        [ParamValue("p1", "刷新点ID",DataType.String)]
        [EnumValue("角色AI行为/清除刷新点仇恨")]
        ClearRefreshHart,                       //清除npc仇恨

        [ParamValue("p1", "时间", DataType.Int, "60")]
        [EnumValue("UI设置/守护倒计时UI")]
        ShowLeftTime,                           //守护倒计时UI


        /// <summary>
        /// The p2 parameter is typed by the UITipsType enum declared further down, and its "Boss"
        /// text is the name of the member UITipsType.Boss, so renaming that member leaves this
        /// string naming nothing.
        /// </summary>
        [EnumValue("UI设置/中间UI提示")]
        [ParamValue("p1", "提示内容", DataType.String, "开始守护")]
        [ParamValue("p2", "提示类型", typeof(UITipsType), "Boss")]
        UIStartTips,                            //中间UI提示

        [EnumValue("UI设置/显示提示内容")]
        [ParamValue("p1", "提示内容",DataType.String)]
        UIContentTips,             // 显示提示内容

        [ParamValue("p2", "血条UI样式", DataType.Int, "0")]
        [EnumValue("UI设置/显示UI血条")]
        [ParamValue("p1", "刷新点ID",DataType.String)]
        ShowUIHP,                               //显示UI血条

        [EnumValue("UI设置/血条是否一直显示")]
        [ParamValue("p1", "刷新点ID",DataType.String)]
        [ParamValue("p2", "是否一直显示",DataType.Bool, "false")]
        SetHpShow,                              //不衰减血条是否显示


        [EnumValue("UI设置/BossUI提示")]
        ShowBossUITips,                         //Boss来袭


        [EnumValue("UI设置/显示波数UI")]
        ShowWaveUI,                             //显示波数UI

        [EnumValue("UI设置/321GO倒数UI")]
        Play321Fight,                           //321GO倒数

        [EnumValue("UI设置/时间到了UI")]
        ShowUI_IsTimeEnd,                       //时间到了，通知战斗判断是否成功 

        [EnumValue("场景设置/设置场景交互物状态")]
        [ParamValue("p1", "交互物名称", DataType.String)]
        [ParamValue("p2", "状态", DataType.Int, "0")]
        SetSceneInteraction,                    //场景交互物状态设置

        [EnumValue("场景设置/播放场景交互事件")]
        [ParamValue("p1", "交互事件名", DataType.String)]
        PlaySceneInteractionEvent,              //场景交互事件

        [EnumValue("场景设置/设置场景镜头")]
        [ParamValue("p1", "场景镜头名", DataType.String)]
        SetSceneCamera, 						//场景镜头设置

        [EnumValue("场景设置/激活场景区域镜头")]
        [ParamValue("p1", "场景镜头名", DataType.String)]
        ActiveSceneCamera, 						//场景区域位置镜头设置

        [ParamValue("p1", "场景镜头名", DataType.String)]
        [EnumValue("场景设置/隐藏场景区域镜头")]
        DisactiveSceneCamera, 					//隐藏场景区域镜头设置

        /// <summary>
        /// "Boss_Normal" is the name of a BGSndType member, and it goes stale the same way if that
        /// member is renamed.
        /// </summary>
        [EnumValue("声音/背景音")]
        [ParamValue("p1", "声音类型", typeof(BGSndType), "Boss_Normal")]
        [ParamValue("p2", "是否替换", DataType.Bool, "true")]
        SndBgSetting,                          //背景音乐设置

        [EnumValue("声音/事件音")]
        [ParamValue("p1", "声音ID", DataType.String)]
        [ParamValue("p2", "重复播放", DataType.Bool, "false")]
        SndEventPlay,				//播放声音
        /// <summary>
        /// Its value is set explicitly, so it stays 58 when members are added above it or removed.
        /// </summary>
        [EnumExpel]
        Max = 58,
    }
    /// <summary>
    /// 触发事件类型
    /// </summary>
    public enum EventType
    {
        /// <summary>
        /// Apart from Null = 0, the members take implicit values in declaration order, and Max
        /// follows the last real entry.
        /// </summary>
        Null = 0,       //无
        EnterTime,      //进入多少时间
        NpcIDDead,      //某个NpcID死亡
        NpcFlagDead,    //某个Npc标识死亡
        Win,            //胜利
        Lost,           //失败
        SceneProgress,  //场景进度
        NpcRefDeadID,   //刷新点里的npc死完
        RefreshIDSwitchOpen,    //刷新点开了    由点组刷新给点元素发
        RefreshIDSwitchClose,   //刷新点关了    由点组刷新给点元素发
        RefreshMoreHp,      //刷新点血量小于某个百分比
        RefreshLessHp,      //刷新点血量大于某个百分比
        RefreshArriveArea,  //刷新点有角色到了区域
        PlayerNoEnemy,      //玩家角色附件一定范围内没有敌人
        IsLevelPassed,      //检测副本是否通过
        Max,
    }

    /// <summary>
    /// Member names are referenced as text by the SndBgSetting parameter attribute above.
    /// </summary>
    public enum BGSndType
    {
        [EnumValue("普通BOSS战")]
        Boss_Normal,
        [EnumValue("章鱼BOSS战")]
        Boss_zhangyu,
    }
    #endregion
    #region 出生点结构
    /// <summary>
    /// m_bornMothed starts at -1, outside the listed values 0 to 6, so a new BornData has none of
    /// those behaviours selected until the field is set.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 出生点数据
    /// </summary>
    public class BornData
    {
		/// <summary>
		/// 出生点位置
		/// </summary>
        public Vector3 m_position = Vector3.zero;
		/// <summary>
		/// 出生点朝向
		/// </summary>
        public Vector3 m_direction = Vector3.zero;

		/// <summary>
		/// 出生wing行为
		/// 0:走出去
		/// 1:落下
		/// 2:下坠的空陆落下
		/// 3:隐藏出生效果
		/// 4:从天而降的陆地落下,并且下落和出生效果的落差高度与出生点离地面的高度一样
		/// 5:倒走出场
		/// 6：从陆地上飞出来
		/// </summary>
        public int m_bornMothed = -1;

        /// <summary>
        /// Overwrites this instance's three fields from data. Vector3 is a struct, so later changes
        /// to data's vectors do not reach this instance. A null data throws NullReferenceException
        /// on the first field read.
        /// </summary>
        public void CopyData(BornData data)
        {
            m_position = data.m_position;
            m_direction = data.m_direction;
            m_bornMothed = data.m_bornMothed;
        }
    }
    #endregion

    #region AI脚本
    /// <summary>
    /// Describes one refresh point: the npcids it creates, its positions, directions and scales
    /// lists, its spawn interval, its team and its activation condition.
    /// </summary>
    public class Refresh
    {

        public List<string> npcids = new List<string>();
        public string createParam;		//完整的数据串

		/// <summary>
		/// 刷新点是否不衰减血条状态下显示，（屏幕）true显示，false，不显示
		/// </summary>
		public bool showHpBar = false;

        public bool isBatch = false;
        public JSONObject json;
        public object json_param;
        public List<Vector3> positions = new List<Vector3>();
        public List<Vector3> directions = new List<Vector3>();
        public List<Vector3> scales = new List<Vector3>();
        public int startNum = 1;          //波数显示偏移

        public float fieldOfVision = -1;  //更改敌人的 视野范围,视野范围就是检测搜索目标的范围，超出这个范围就认为没有目标了
        
        public bool IsOriLead = true;

        /// <summary>
        /// It is not initialised, so it takes the first member, DefaultTime.
        /// </summary>
        public WarnEffCondition warnEffCondition;
        public object warnEffConTime;
		
        public enum WarnEffCondition
        {
            DefaultTime,        //预警持续默认时间
            NPCHurt,            //预警攻击命中NPC之后才消失
            NPCDead             //预警攻击NPC死亡之后才消失
        }

        public bool isRandomPoint = false;
        public string id;
        //激活条件

		/// <summary>
		/// 刷新点的激活条件
		/// </summary>
        public Condition condition;
        public float conditionParam1;
        public float conditionParam2;
        public float conditionParam3;
        public int maxNum = 1;            //波数
        public string flag;		//激活条件参数

        public enum Condition
        {
			/// <summary>
			/// 无刷新条件
			/// </summary>
            Null = 0,
			/// <summary>
			/// 刷新时间激活
			/// </summary>
            Time = 1,
			/// <summary>
			/// 当前标识的所有npc死亡后
			/// </summary>
            Dead = 2
        }

        public int lifeTotal = -1;

        //生命周期
        public bool isGroupRef = false;      //是否是组刷新点
        /// <summary>
        /// Both are read through RndIntervalTime and default to 0, so an untouched refresh point
        /// yields an interval of 0.
        /// </summary>
        public float intervalTimeMin;
        public float intervalTimeMax;
        public string earlyWarnEffect;      //提前预警特效
        public float createDelayTime;      //创建角色延时时间=特效播放时间

        //阵营

        public enum Team
        {
            Friend,           //我方
            Enemy,            //敌方
            Neutral,          //中立
            Neutral_Enemy        //中立敌
        }

        /// <summary>
        /// Because the default is Enemy, a new Refresh reports isEnemy as true and hasProgress as
        /// true.
        /// </summary>
        public Team team = Team.Enemy;
        /// <summary>
        /// Enemy and Neutral_Enemy count as enemy, while Friend and Neutral give false.
        /// </summary>
        public bool isEnemy
        {
            get
            {
                if (team == Team.Enemy || team == Team.Neutral_Enemy)
                {
                    return true;
                }
                return false;
            }

        }

        //类型
        public PosType posType = PosType.Ground;
        /// <summary>
        /// When min equals max it returns max without drawing a random number. Otherwise
        /// UnityEngine.Random.Range(float, float) returns a value with both ends included, so min 2
        /// and max 5 can yield anything from 2 to 5. Each read draws a fresh value.
        /// </summary>
        public float RndIntervalTime { get { if (intervalTimeMin == intervalTimeMax) { return intervalTimeMax; } return UnityEngine.Random.Range(intervalTimeMin, intervalTimeMax); } }

		/// <summary>
		/// 区域进度条进度
		/// </summary>
        public bool isProgress = true;
        /// <summary>
        /// True only when isEnemy and isProgress are both true, so a Friend refresh point with
        /// isProgress true still gives false.
        /// </summary>
        public bool hasProgress
        {
            get
            {
                if (isEnemy && isProgress) { return true; }
                return false;
            }
        }

        public enum PosType
        {
            Real,           //真实坐标
            Ground,         //地面坐标
        }
    }

    #endregion

    #region Action

    /// <summary>
    /// One scripted step: a type, a delay and two untyped parameters whose meaning depends on the
    /// type, as labelled by the ParamValue attributes on ActionType.
    /// </summary>
    public class Action
    {

        public ActionType type;
        public float delay;
        public object param1;
        public object param2;
        public JSONObject json
        {
            get
            {
                // Builds a new JSONObject on every read, so changing the returned object does not
                // change this Action. type is stored by name, delay as a number, and both
                // parameters as strings through ToString, with null written as an empty string.
                JSONObject json = new JSONObject();
                json.put("type", type.ToString());
                json.put("delay", delay);
                json.put("p1", param1 == null ? string.Empty : param1.ToString());
                json.put("p2", param2 == null ? string.Empty : param2.ToString());
                return json;
            }
            set
            {
                // type is read with getString, while delay and the parameters use opt reads with
                // defaults of 0 and null. Parameters come back as strings whatever their type
                // before saving: a float 1.5 is saved as "1.5" and reloads as the string "1.5",
                // and a null parameter saved as "" reloads as that empty string.
                type = Str2Enum.To(value.getString("type"), ActionType.Null);
                delay = (float)value.optDouble("delay", 0);
                param1 = value.optString("p1", null);
                param2 = value.optString("p2", null);

            }
        }
    }
    /// <summary>
    /// An ordered list of actions whose JSON form uses the list indexes, written as strings, as
    /// keys.
    /// </summary>
    public class ActionList
    {
        //行为
        public List<Action> actionList = new List<Action>();
        public JSONObject jsonP { get; set; }

        public JSONObject json
        {
            get
            {
                // Three actions give the keys "0", "1" and "2", and each value is that action's
                // own JSONObject.
                JSONObject json = new JSONObject();
                for (int i = 0; i < actionList.Count; i++)
                {
                    json.put(i.ToString(), actionList[i].json);
                }
                return json;
            }
            set
            {
                // Clearing first makes the assignment replace the current actions instead of
                // appending to them.
                actionList.Clear();
                for (int i = 0; true; i++)
                {

                    // Reading stops at the first missing index. Keys "0", "1" and "3" load only
                    // the first two actions, and an object without "0" leaves the list empty.
                    if (!value.has(i.ToString())) { break; }
                    Action ac = new Action();
                    ac.json = value.getJSONObject(i.ToString());
                    actionList.Add(ac);
                }

            }
        }
    }
    /// <summary>
    /// 激活事件
    /// </summary>
    public class Event
    {
        public EventType type;
        public object param1;
        public object param2;
        /// <summary>
        /// isOr starts as true, and param1 and param2 are untyped, as in Action.
        /// </summary>
        public bool isOr = true;
    }
    /// <summary>
    /// ai脚本
    /// </summary>
    public class CreateNpcInfo
    {

        public string npcid;
		public int bornEffectId = -1;
		/// <summary>
		/// team is not initialised, so it takes the first Team member, Friend. Refresh.team, by
		/// contrast, starts as Enemy.
		/// </summary>
		public Refresh.Team team;

    }

    #endregion

    #region Check

    /// <summary>
    /// Groups a named list of Events with an ActionList. Both collections are created empty with
    /// the object.
    /// </summary>
    public class Check
    {
        //名称
        public string name = string.Empty;
        //检测列表
        public List<Event> evList = new List<Event>();
        //行为
        public ActionList actionList = new ActionList();
    }
    #endregion

    #region 技能
    public class SkillRefresh
    {
        /// <summary>
        /// The explicit values skip 2, so RelativeCamera is 3 and PositionRole is 5. Anything that
        /// stores these values as ints must use these numbers and not the members' positions.
        /// </summary>
        public enum PosReference
        {
            [EnumValue("绝对位置")]
            Absolute = 0,
            [EnumValue("相对技能目标")]
            RelativeTarget = 1,
            [EnumValue("相对相机位置")]
            RelativeCamera = 3,
            [EnumValue("相对主角随机位置")]
            RelativeRoleRamdom = 4,
            [EnumValue("主角位置")]
            PositionRole = 5

        }
        //位置类型
        public enum PosType
        {
            FixPos,         //固定位置
            Player,         //玩家位置
            Npcid,          //npcid
            Npcflag         //npc标识
        }
        //位置作用目标引用方式
        public PosReference StartPosRef;
        public PosReference DstPosRef;
        //位置类型
        public PosType posType;
        public string posParam;  //位置参数
        //ID
        public string id;
        //触发
        public float minVal;     //MIN
        public float maxVal;     //MAX
        //释放类型
        public Vector3 startPos; //起点
        public Vector3 dstPos;   //目标
        public string skillid;
        public string flyid;
        public float cdTime;
        public bool IsActivateStart = false;

		/// <summary>
		/// 技能预警特效名字  
		/// </summary>
		public string earlyWarnEffect;	
		
		/// <summary>
		/// 技能预警特效大小。  默认为 1
		/// </summary>
		public float warnEffectSize = 1;
		
		/// <summary>
		/// 创建角色延时时间=特效播放时间，  -1表示在战场player创建时自动计算预警时间或延时时间。
		/// </summary>
		public float createDelayTime = -1;
		
		/// <summary>
		/// 使用预警长动作时的 预警特效生存时间，  -1表示默认时间  
		/// </summary>
		public float earlyLifetime = -1;
	
		/// <summary>
		/// 释放目标位置是否是以角色的出生点 为基准点进行偏移，true表示偏移
		/// </summary>
		public bool isStartPos = true;
		
        /// <summary>
        /// Copies each field declared in the class into copy, creating a new instance when none is
        /// passed, and returns it. clone() therefore makes a new object, while clone(existing)
        /// overwrites existing in place. All fields are strings, enums, numbers, bools or Vector3
        /// structs, so the copy shares no mutable state with the source.
        /// </summary>
        public SkillRefresh clone(SkillRefresh copy = null)
        {
            if (copy == null)
            {
                copy = new SkillRefresh();
            }
            copy.id = this.id;
            copy.posType = this.posType;
            copy.posParam = this.posParam;
            copy.startPos = this.startPos;
            copy.dstPos = this.dstPos;
            copy.skillid = this.skillid;
            copy.flyid = this.flyid;
            copy.cdTime = this.cdTime;
            copy.IsActivateStart = this.IsActivateStart;
            copy.StartPosRef = this.StartPosRef;
            copy.DstPosRef = this.DstPosRef;
            copy.earlyWarnEffect = this.earlyWarnEffect;
            copy.warnEffectSize = this.warnEffectSize;
            copy.createDelayTime = this.createDelayTime;
            copy.earlyLifetime = this.earlyLifetime;
            copy.isStartPos = this.isStartPos;
            copy.maxVal = this.maxVal;
            copy.minVal = this.minVal;
            return copy;
        }
    }
    #endregion
    
    #region 关卡

    /// <summary>
    /// 场景 区域属性
    /// </summary>
    public class Area
    {
        /// <summary>
        /// In ArrowPosition and Center, Rect areas go through a translate-rotate-scale matrix built
        /// from ori, rot and scale, while Round areas use ori directly.
        /// </summary>
        public enum Type
        {
            Rect,
            Round
        }

        //类型
		/// <summary>
		/// 区域类型，正方体或圆形
		/// </summary>
        public Type type;
        //名称
		/// <summary>
		/// 区域id
		/// </summary>
        public string id;
		/// <summary>
		/// 激活状态
		/// </summary>
        public bool active = true;
		/// <summary>
		/// 是否检测角色进入该区域
		/// </summary>
        public bool detectPlayer = true;
		/// <summary>
		/// 区域的位置
		/// </summary>
        public Vector3 ori;
		/// <summary>
		/// 区域的缩放值，，只有正方体区域会涉及
		/// </summary>
        public Vector3 scale;
		/// <summary>
		/// 区域的旋转角度，只有正方体区域会涉及
		/// </summary>
        public Vector3 rot;
        /// <summary>
        /// It is read in local space: Center maps bounds.center through the same matrix that
        /// ArrowPosition uses.
        /// </summary>
        public Bounds bounds;
        //角色进入销毁
		/// <summary>
		///是否销毁角色，
		/// </summary>
        public bool destroyRole = false;

        //销毁的刷新点ID
        public string destroyRefreshIds = string.Empty;
		/// <summary>
		/// 进入销毁一直到角色死亡销毁
		/// </summary>	
        public bool destroyWithDead = false;
        //引导箭头
        public Vector3 arrowPosition;
        /// <summary>
        /// For a Rect area, arrowPosition is a local point run through scale, then rotation, then
        /// translation. With ori (10,0,0), rot (0,90,0), scale (2,1,1) and arrowPosition (1,0,0),
        /// scaling gives (2,0,0), the 90 degree turn about Y gives (0,0,-2), and the shift gives
        /// (10,0,-2). For a Round area it is a plain offset from ori, neither scaled nor rotated.
        /// </summary>
        public Vector3 ArrowPosition
        {
            get
            {
                if (type == Type.Rect)
                {
                    return Matrix4x4.TRS(ori, Quaternion.Euler(rot), scale).MultiplyPoint(arrowPosition);
                }
                else
                {
                    return ori + arrowPosition;
                }
            }
        }
        /// <summary>
        /// A Round area's centre is ori itself. A Rect area's centre is bounds.center mapped like
        /// ArrowPosition, so with a default Bounds, whose centre is zero, it also equals ori.
        /// </summary>
        public Vector3 Center
        {
            get { return type == Type.Rect ? Matrix4x4.TRS(ori, Quaternion.Euler(rot), scale).MultiplyPoint(bounds.center) : ori; }
        }
        public float radius = 5;

        //激活动作
        public ActionList actionList = new ActionList();
        /// <summary>
        /// Overwrites every field of the target with this area's values. The target's action list
        /// is emptied and refilled with the same Action objects, not copies, so editing an Action
        /// through either area changes both, while adding or removing entries affects only one
        /// list.
        /// </summary>
        public void copyTo(Area area)
        {
            area.id = this.id;
            area.active = this.active;
            area.detectPlayer = this.detectPlayer;
            area.destroyRole = this.destroyRole;
			area.destroyRefreshIds = this.destroyRefreshIds;
			area.destroyWithDead = this.destroyWithDead;
            area.type = this.type;
            area.ori = this.ori;
            area.radius = this.radius;
            area.scale = this.scale;
            area.rot = this.rot;
            area.bounds = this.bounds;
            area.arrowPosition = this.arrowPosition;
            area.actionList.actionList.Clear();
            area.actionList.actionList.AddRange(this.actionList.actionList);
        }
    }
	
    /// <summary>
    /// 路线
    /// </summary>
    public class Path
    {
        public string name;
        public List<Vector3> Points = new List<Vector3>();
        public float radius;
        /// <summary>
        /// Copies the given points into this path's own list, so later changes to the list p do not
        /// alter Points. A null p makes AddRange throw ArgumentNullException.
        /// </summary>
        public Path(string n, List<Vector3> p, float r)
        {
            name = n;
            Points.AddRange(p);
            radius = r;
        }
        /// <summary>
        /// Leaves name null, Points empty and radius 0.
        /// </summary>
        public Path() { }
    }

	/// <summary>
	/// "Boss" in the UIStartTips parameter attribute is the name of the first member here.
	/// </summary>
	public enum UITipsType
	{
	    [EnumValue("BOSS")]
		Boss,
	    [EnumValue("护送")]
		Escort,
	    [EnumValue("跑酷")]
		Parkour,
	    [EnumValue("击杀")]
		Kill,
	    [EnumValue("守护")]
		Guard,
	    [EnumValue("闪避")]
		Dodge,
	    [EnumValue("塔防")]
		TowerDefense,
        [EnumValue("不能选")]
		Null
	}
	
	
    /// <summary>
    /// By default the mode is AutoPlayMode.Null (value 0), the three names are empty strings and
    /// m_guardDistance is 1.
    /// </summary>
    public class AutoPlayData
    {
        public AutoPlayMode m_mode = 0;
        public string m_pathName = string.Empty;
        public string m_refreshID = string.Empty;
        public string m_areaID = string.Empty;
        public float m_guardDistance = 1;
    }
    public AutoPlayData HangingData = new AutoPlayData();

    /// <summary>
    /// Stored as a plain int, not as RadarArrowMode, and the default 2 equals RadarArrowMode.Full.
    /// </summary>
    public int RadarMode = 2;
    /// <summary>
    /// 场景Parts
    /// </summary>
    public string SceneParts = string.Empty;
    #region 基础数据
    public List<Part<Vector3, Vector3>> BornPosAndOriList = new List<Part<Vector3, Vector3>>();
    public List<BornData> BornList = new List<BornData>();
    public string PassEffectName = string.Empty;
    public float totalTime = -1;
    public Dictionary<string, Refresh> RefreshList = new Dictionary<string, Refresh>();
    public List<string> StartActivateList = new List<string>();
    #endregion
    #region 摄像机移动数据

    public List<string> SceneAnimsName = new List<string>();
    #endregion
    #region 场景动画数据
    public string SceneResid;

    public string SceneDynid;

    public float SceneCameraY;
	 
	public string SceneCaremaCustomName;

    public string SceneCameraName;

    public string SceneEndPrefabName = string.Empty;
    #endregion
    #region 场景脚本相关数据

    #region 条件
    public bool bAutoCheckWin = true;

    public List<CreateNpcInfo> AllCreateNpcList = new List<CreateNpcInfo>();
    public List<string> AllCreateSkillList = new List<string>();

    public List<string> AllCreateUfoList = new List<string>();
    //检测
    public List<Check> CheckList = new List<Check>();

    #endregion

    #region 技能刷新
    public string SceneSkillNpcid = string.Empty;
    #endregion
    #region 怪物数量信息
	
	/// <summary>
	/// 该场景下总共刷怪数量
	/// </summary>
    public int NpcTotalNum = -1;
	
	/// <summary>
	/// 该负责场景下 不同npc id 同时存在的最大数量、
	/// </summary>
    public Dictionary<string, int> NpcidExistMaxList = new Dictionary<string, int>();
    
    /// <summary>
	/// 该场景下不同的npcid同时存在最大限制数量
	/// </summary>
	public Dictionary<string, int> NpcidLimitMaxList = new Dictionary<string, int>();
    #endregion
    #region 技能组数据

    /// <summary>
    /// SkillRefresh.clone can copy an entry here without sharing state with it.
    /// </summary>
    public Dictionary<string, SkillRefresh> SkillRefreshList = new Dictionary<string, SkillRefresh>();
    #endregion
    #region 区域
    public Dictionary<string, Area> mAreaList = new Dictionary<string, Area>();
    #endregion
    #region 路线

    /// <summary>
    /// GetPath reads from this dictionary.
    /// </summary>
    public Dictionary<string, Path> PathList = new Dictionary<string, Path>();
    #endregion
    #endregion
    #endregion
    /// <summary>
    /// It does nothing beyond the field initialisers above, which already create the nested
    /// AutoPlayData and all the empty collections.
    /// </summary>
    public SceneLogicConfig()
    {
    }
    /// <summary>
    /// Returns the path stored under name, or null when there is none. A null name makes
    /// Dictionary.TryGetValue throw ArgumentNullException instead of returning null. With the
    /// dictionary's default comparer the lookup is case-sensitive, so "Road" and "road" are
    /// different keys.
    /// </summary>
    public Path GetPath(string name)
    {
        Path p = null;
        if (PathList.TryGetValue(name, out p))
        {
            return p;
        }
        return null;
    }

}
