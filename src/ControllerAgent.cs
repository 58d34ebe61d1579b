/*
 * Keeps one role's state machine: a name-keyed table of controller instances, one main state, one
 * overlay state that runs beside it, and a queued next state. SetRoleController binds the role and
 * picks the born and default names. After that, ChangeToDefaultIfNotInit enters the born state if
 * nothing else has been entered. SetController checks a request with the current state first,
 * while ForceChangeController, Reset and ExitController switch directly. Every main switch goes
 * through ImplChangeCtrl, which ends the overlay and then the old state before starting the new
 * one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 管理各种状态
/// </summary>
public class ControllerAgent
{
    public const string ST_NULL = "null";

    [System.Serializable]
    class Info
    {
        public string ctrlName = ST_NULL;
        public object[] para;
    }

    /// <summary>
    /// Placeholder with no overrides and an empty name. It fills both the main and the overlay slot
    /// until a real state is entered, so calls on those slots need no null checks.
    /// </summary>
    private Controller m_emptyCtrl = new Controller();
    private Controller m_curCtrl;
    //与每帧调用的状态分开，否则无法跳帧
    private Controller m_addCtrl;
    private RoleController m_baseController = null;
    private Dictionary<string, Controller> m_manage = null;
    [SerializeField]
    private Info m_curInfo;
    [SerializeField]
    private Info m_nextInfo;
    [SerializeField]
    private Info m_addInfo;

    //专门对应于AddCtrl
    private Controller m_nullCtrl = null;

    /// <summary>
    /// Entered when a state exits with nothing queued, and by Reset.
    /// </summary>
    private string m_defaultCtrl = null;
    /// <summary>
    /// Entered by ChangeToDefaultIfNotInit when no state has been entered yet.
    /// </summary>
    private string m_bornCtrl = null;

    /// <summary>
    /// Each agent builds its own controller instances, so per-role data in a controller is not
    /// shared between roles. RegisterCtrl runs while m_baseController is still null, so
    /// SetRoleController must rebind every controller. Registering a name twice would throw from
    /// Dictionary.Add.
    /// </summary>
    public ControllerAgent()
    {
        m_manage = new Dictionary<string, Controller>();
        m_curInfo = new Info();
        m_nextInfo = new Info();
        m_addInfo = new Info();

        RegisterCtrl("空", new NullController());
        RegisterCtrl("出生", new BornController());
        RegisterCtrl("死亡", new DeadController());
        RegisterCtrl("换人退场", new ChangeRoleExitController());
        RegisterCtrl("起身", new GetUpController());
        RegisterCtrl("浮空", new FloatController());
        RegisterCtrl("被击", new BeHitController());
        RegisterCtrl("投掷", new CatchController());
        RegisterCtrl("静止", new StaticController());
        RegisterCtrl("攻击", new SkillController());
        RegisterCtrl("前进", new RushController());
        RegisterCtrl("移动", new PointTargetController());
        RegisterCtrl("技能准备", new SkillPrepareController());
        RegisterCtrl("仇恨寻路", new PathHartedController());
        RegisterCtrl("寻路", new PathTargetController());
        RegisterCtrl("引导跟随", new PathFollowController());
        RegisterCtrl("巡逻", new PatrolController());
        RegisterCtrl("跟随主人", new FriendController());
        RegisterCtrl("相对移动", new PathMoveController());
        RegisterCtrl("主角待机", new RoleStandbyController());
        RegisterCtrl("强制移动", new ForceMoveController());
        RegisterCtrl("世界boss", new WorldBossBattleController());
        RegisterCtrl("巨人", new GiantController());
        RegisterCtrl("被击移动", new HurtMoveController());
        RegisterCtrl("旋转", new MoveCircleController());
        RegisterCtrl("追踪", new FollowController());
        RegisterCtrl("动画播放", new AnimController());
        RegisterCtrl("冰冻", new FrozenController());
        RegisterCtrl("QTE", new QteController());
        RegisterCtrl("抓取", new GrabController());
        RegisterCtrl("友军待机", new FriendStandbyController());
        RegisterCtrl("被动陷阱", new PassiveTrapController());
        RegisterCtrl("主动陷阱", new InitiativeTrapController());
        RegisterCtrl("援军控制", new HelperController());
        RegisterCtrl("道具", new PropController());
        RegisterCtrl("守护者", new GuardianController());
        RegisterCtrl("Moba_Npc", new NpcMobaController());
        RegisterCtrl("Moba_Hero", new HeroMobaController());
        RegisterCtrl("摇杆", new JoyStickController());
    }

    private void RegisterCtrl(string name, Controller ctrl)
    {
      ctrl.m_baseController = m_baseController;
      ctrl.m_stName = name;
      m_manage.Add(name, ctrl);
    }

    public void SetRoleController(RoleController basecontroller)
    {
        // Every slot starts on the empty placeholder, whose empty name later makes
        // ChangeToDefaultIfNotInit enter the born state.
        m_addCtrl = m_nullCtrl = m_curCtrl = m_emptyCtrl;
        
        m_curInfo.ctrlName = m_nextInfo.ctrlName = ST_NULL;

        m_baseController = basecontroller;
        // Each registered controller is bound to the new role and reset before the born and
        // default names are chosen.
        foreach (Controller ctrl in m_manage.Values)
        {
            ctrl.m_baseController = basecontroller;
            ctrl.ResetController(basecontroller.character);
        }
        InitDefaultCtrl();
    }

    /// <summary>
    /// Recomputes the born and default names from the role's current m_isMe and category, and drops
    /// any queued state.
    /// </summary>
    public void SwitchMe()
    {
        InitDefaultCtrl();
        m_nextInfo.ctrlName = ST_NULL;
    }

    public void ChangeDefaultCtrl(string stname)
    {
        SetBornAndDefaultCtrl(stname);
        m_nextInfo.ctrlName = ST_NULL;
    }

    private void InitDefaultCtrl()
    {
        BaseRole role = m_baseController.character;
        // Fighting roles (heroes, minions, monsters, bosses, elites: the Npc roles); scene
        // augmentations and extra roles (traps, props, obstructions) take the branch below.
        RoleManager.RoleCategory category = role.prototype.category;
        if (category != RoleManager.RoleCategory.SCENEAGUMENTATION && category != RoleManager.RoleCategory.EXTRA_ROLE)
        {
            // The player's role uses the same input state as both born and default, so it never
            // enters "出生".
            if (role.m_isMe)
            {
                string daiji = GetMeDaijiController();
                SetBornAndDefaultCtrl(daiji, daiji);
            }
            else
            {
                Summon summon = role as Summon;
                // Both branches set "仇恨寻路" with "出生" as the born state, so a summon's born type
                // gives the same result here.
                if (summon != null && summon.HaveBornType())
                {
                    SetBornAndDefaultCtrl("仇恨寻路");
                }
                else
                {
                    SetBornAndDefaultCtrl("仇恨寻路");
                }
            }
        }
        else
        {
            DestoryableObstruction dobj = role as DestoryableObstruction;
            string ret = null;
            if (dobj != null)
            {
                ret = dobj.prototype.GetDefaultCtrl();
            }
            // Scene and extra roles use the obstruction prototype's default when it gives one, and
            // "被动陷阱" otherwise.
            SetBornAndDefaultCtrl(ret != null ? ret : "被动陷阱");
        }
    }

    public void SetBornAndDefaultCtrl(string defaultCtrl, string bornCtrl = "出生")
    {
        // The error is only logged; the value is still stored.
        if (defaultCtrl == "出生")
        {
            Debuger.LogError("角色默认控制器不能是出生控制器 " + m_baseController.character.m_initPrototypeId);
        }
        m_bornCtrl = bornCtrl;
        m_defaultCtrl = defaultCtrl;
    }

    public void ForceMeDaiji()
    {
        ForceChangeController(GetMeDaijiController(), null);
    }

    public static string GetMeDaijiController()
    {
        // Touch input selects "主角待机" and any other input "摇杆". ForceMeDaiji enters this state
        // without SetController's checks.
        if (RoleInput.IsTouchInput)
        {
            return "主角待机";
        }
        return "摇杆";
    }

    /// <summary>
    /// 首次初始化会有外界控制一次，如果没有控制就再设置为默认待机状态；
    /// 1个update或者1帧
    /// </summary>
    public void ChangeToDefaultIfNotInit()
    {
        // The placeholder's name is string.Empty, so this fires until some state has been entered.
        if (m_curCtrl.m_stName == ControllerAgent.ST_NULL || m_curCtrl.m_stName == string.Empty) 
            ImplChangeCtrl(m_bornCtrl,null);
    }
    #region 接口函数
    /// <summary>
    /// Runs the main state, then the overlay. The main state may switch states inside its own
    /// Update, so the overlay called afterwards can be a different instance. Returns false when the
    /// role has no character.
    /// </summary>
    public bool Update()
    {
        if (m_baseController.character == null) return false;

        if (m_curCtrl != null) m_curCtrl.Update();
        
        if (m_baseController == null) return false;//update 退出当前状态LOOP的时候，可能会死亡，导致返回

        if (m_addCtrl != null) m_addCtrl.Update();

        return m_baseController != null;
    }

    public Controller GetController(string ctrlName)
    {
        Controller ctrl = null;
        if (!m_manage.TryGetValue(ctrlName, out ctrl))
        {
            Debuger.LogError("找不到控制器 " + ctrlName);
        }
        return ctrl;
    }
    /// <summary>
    /// 用户发起的状态切换，外部也可通过它实现状态切换，但每个状态必须实现自己的状态切换(interrupt)判断条件
    /// </summary>
    /// <param name="state"></param>
    /// <param name="para"></param>
    /// <returns></returns>
    public bool SetController(string ctrlName, object[] para = null)
    {
        if (m_baseController.character == null)
        {
            return false;
        }
        if (m_baseController.debugCtrl)
        {
            Debuger.LogError("准备:" + ctrlName + " ");
        }
        
        //发往角色状态改变
        m_baseController.character.m_message.SendMessage(RoleMessageDefine.Type.SetCtrl, new object[] { ctrlName, para });
        //发往控制器状态改变
        if (!m_curCtrl.OnChangeController(ctrlName, para)) return false;
        
        // Movement requests ("仇恨寻路", "移动", and "寻路" for the player's role) also need the current
        // state's CanChangeMove, which the base Controller refuses. The SetCtrl message has
        // already gone to the role, even when this check or OnChangeController rejects the
        // request.
        if ((ctrlName == "仇恨寻路" || ctrlName == "移动" || (m_baseController.character.m_isMe && ctrlName == "寻路"))
            && !m_curCtrl.CanChangeMove()) return false;
        
        ImplChangeCtrl(ctrlName, para);

        return true;
    }

    public void Reset()
    {
        // Enters the default state with no parameters and skips SetController's checks.
        ImplChangeCtrl(m_defaultCtrl, null);
    }

    public void ForceChangeController(string ctrlName, params object[] para)
    {
        ImplChangeCtrl(ctrlName, para);        
    }

    private string m_setNextCtrl = null;
    /// <summary>
    /// Called by a state that has finished. m_setNextCtrl holds the exiting name during the switch,
    /// so a second exit that arrives in that window gets logged.
    /// </summary>
    public void ExitController(Controller exitCtrl)
    {
        if (!string.IsNullOrEmpty(m_setNextCtrl))
        {
            Debuger.LogError("控制器重复切换 exit=" + m_setNextCtrl + " next=" + exitCtrl.m_stName);
        }
        m_setNextCtrl = exitCtrl.m_stName;
        // An overlay that ends only clears the overlay slot; the main state keeps running.
        if (exitCtrl.m_isAdd)
        {
            ImplExitAddController();
            m_setNextCtrl = null;//ExitState会重申请一次ExitController. 到这里说明上一个已被销毁
            return;
        }
        // A dead character goes to "死亡", whatever the queued or default state is.
        if (m_baseController.character.m_state == IObject.State.Dead)
        {
            ImplChangeCtrl("死亡", null);
            m_setNextCtrl = null;
            return;
        }
        if (m_nextInfo.ctrlName != ST_NULL)
        {
            // Copied first because ImplChangeCtrl resets m_nextInfo before the new state starts.
            string ctrlname = m_nextInfo.ctrlName;
            object[] para = m_nextInfo.para;
            ImplChangeCtrl(ctrlname, para);
        }
        else
            ImplChangeCtrl(m_defaultCtrl, null);
        m_setNextCtrl = null;
    }

    #region 一些特殊的接口
    public string GetCurStateName()
    {
        return m_curInfo.ctrlName;
    }

    /// <summary>
    /// //专门为表现模块写的函数
    /// </summary>
    /// <returns></returns>
    public bool IsInDefaultState()
    {
        // False while no default name is set, since Equals(null) returns false.
        return m_curInfo.ctrlName.Equals(m_defaultCtrl);
    }

    public Controller GetCurController()
    {
        return m_curCtrl;
    }

    public string GetAddStateName()
    {
        return m_addInfo.ctrlName;
    }

    public string GetNextStateName()
    {
        return m_nextInfo.ctrlName;
    }

    public object[] GetNextStatePara()
    {
        return m_nextInfo.para;
    }

    /// <summary>
    /// Ends both states in place without switching, so no new state is entered afterwards.
    /// </summary>
    public void OnDestroy()
    {
        //非空状态强制调用OnExitState

        m_curCtrl.OnExitState();//如果停止之前需要保存状态，请使用该函数；用外界就别调用了，Destroy模块在调用什么状态下调用该函数。它对于某些状态的无意义，就不剥离了。

        m_addCtrl.OnExitState();
    }
    #endregion


    /// <summary>
    /// While skill guidance is active, input is not passed on. Otherwise the main state gets it
    /// before the overlay.
    /// </summary>
    public void CtrlScreenMouseDown(Vector3 point)
    {
        //引导技能期间，任何点击都为技能引导点击
        if (GuideManager.isSkillGuide)
        {
            return;
        }
        m_curCtrl.OnScreenMouseDown(point);
        m_addCtrl.OnScreenMouseDown(point);
    }

    public void CtrlScreenMouseHold(Vector3 point)
    {
        //引导技能期间，任何点击都为技能引导点击
        if (GuideManager.isSkillGuide)
        {
            return;
        }
        m_curCtrl.OnScreenMouseHold(point);
        m_addCtrl.OnScreenMouseHold(point);
    }

    public void CtrlScreenMouseDrag(Vector3 point)
    {
        //引导技能期间，任何点击都为技能引导点击
        if (GuideManager.isSkillGuide)
        {
            return;
        }
        m_curCtrl.OnScreenMouseDrag(point);
        m_addCtrl.OnScreenMouseDrag(point);
    }

    public void CtrlScreenMouseUp(Vector3 point)
    {
        //引导技能期间，任何点击都为技能引导点击
        if (GuideManager.isSkillGuide)
        {
            return;
        }
        m_curCtrl.OnScreenMouseUp(point);
        m_addCtrl.OnScreenMouseUp(point);
    }

    public void CtrlSendMsg(string msg, object para = null)
    {
        // Messages go only to the main state, not to the overlay.
        m_curCtrl.OnMsg(msg, para);
    }
    #endregion
    public void SetNextController(string ctrlName, object[] para = null)
    {
        // A new Info replaces the old one, so a para array read earlier through GetNextStatePara
        // is left unchanged. A later call overwrites this request, and any main switch clears it.
        m_nextInfo = new Info();
        m_nextInfo.ctrlName = ctrlName;
        m_nextInfo.para = para;
    }
    #region 隐去的接口函数
    public void ImplExitAddController()
    {
        if (m_baseController.debugCtrl && m_addInfo.ctrlName != ST_NULL)
        {
            Debuger.LogError("移除叠加状态= " + m_addInfo.ctrlName);
        }
        // The slot points at the placeholder before OnExitState runs, so an exit call made from
        // inside OnExitState finds no overlay. With no overlay, last is the placeholder and the
        // call does nothing.
        Controller last = m_addCtrl;
        m_addCtrl = m_nullCtrl;
        m_addInfo.ctrlName = ST_NULL;
        last.OnExitState();
    }

    public void SetAddController(string ctrlName, object[] para)
    {
        Controller ctrl;
        // An unknown name leaves the current overlay running. A known name replaces it, and the
        // new overlay starts with "叠加状态" as its previous-state name.
        if (m_manage.TryGetValue(ctrlName,out ctrl))
        {
            ImplExitAddController();
            if (m_baseController.debugCtrl)
            {
                Debuger.LogError("叠加状态= " + ctrlName);
            }
            m_addCtrl = ctrl;
            // This mark makes the instance's ExitController end only the overlay.
            m_addCtrl.m_isAdd = true;
            m_addCtrl.OnInitState("叠加状态", para);
            m_addInfo.ctrlName = ctrlName;
            m_addInfo.para = para;
        }
        else
        {
            Debuger.LogError("叠加状态失败，缺少状态:" + ctrlName);
        }
    }

    /// <summary>
    /// 隐藏ChangeState的具体实现逻辑，并控制一些内部接口的调用顺序
    /// </summary>
    /// <param name="st"></param>
    /// <returns></returns>
    private void ImplChangeCtrl(string ctrlName, object[] para)
    {
        if (string.IsNullOrEmpty(ctrlName)) { Debuger.LogError("切换控制器出错"); return; }
        Controller ctrl;
        if (m_manage.TryGetValue(ctrlName, out ctrl))
        {
            // Passed to the new state's OnInitState after the old state has exited.
            string pre = m_curCtrl.m_stName;
            //此时断定所有之前的状态都有意义，丢弃下一状态
            m_nextInfo.ctrlName = ST_NULL;
            //死亡状态不响应，但抓取除外
            if (ctrlName != "抓取" && pre.Equals("死亡") && m_baseController.character.isdeath)
            {
                // The queued state is already cleared when this request is dropped.
                return;
            }
            //停止之前的叠加状态
            ImplExitAddController();
            // The old state learns the next name while it is still in the slot.
            m_curCtrl.OnExitState(ctrlName);
            //组装
            if (m_baseController.debugCtrl)
            {
                Debuger.LogError("切换状态= " + ctrlName);
            }
            m_curCtrl = ctrl;
            // A controller that was the overlay and is now entered as the main state is marked
            // main again, so its ExitController switches the main state.
            m_curCtrl.m_isAdd = false;
            m_curInfo.ctrlName = ctrlName;
            m_curInfo.para = para;
            m_curCtrl.OnInitState(pre, para);
        }
        else
        {
            Debuger.LogError("切换状态失败，缺少状态:" + ctrlName);
        }
    }
    #endregion
}
