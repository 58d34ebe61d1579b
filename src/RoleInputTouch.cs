/*
 * Turns presses, holds and drags reported by InputHandler into actions of the controlled role. A
 * release is handled as a click: single taps move the role to the terrain point under the finger
 * or, in the main city, activate NPCs and triggers, while a second tap inside the configured time
 * and distance, or a hard enough force touch, becomes a double click. A fast enough swipe in a
 * battle level is projected onto the ground around the role and plays a sliding skill or feeds the
 * current skill's drag input. The press handler records the touch-down point, time and hold-frame
 * counter that the drag path reads later. A successful slide sets m_isDuosan, so that the click
 * raised by the following release is dropped.
 */
using System.Globalization;
using UnityEngine;

public class RoleInputTouch : RoleInputBase
{
    /// <summary>
    /// Real time of the last press, reset to 0 after a slide is handled.
    /// </summary>
    float touchDownTime;
    /// <summary>
    /// Number of hold callbacks since the last press, used to tell a quick swipe from a long hold.
    /// </summary>
    float touchDownHoldFrame;
    Vector3 touchPoint = Vector3.zero;
    Vector2 touchDownPoint = Vector2.zero;
    float doubleClickInterval = 0.35f;
    /// <summary>
    /// Maximum distance in screen pixels between two taps for them to count as a double click.
    /// </summary>
    float doubleClickDistance = 10;
    /// <summary>
    /// Measured as a fraction of the screen width, not in pixels.
    /// </summary>
    float slideDistance = 0.2f;  //滑动门槛
    float slideInterval = 0.3f;  //滑动触发间隔
    float slideIntervalJoyStick = 0.4f;
    Vector2 lastClickPos = new Vector2();
    float lastClickTime = 0;
    /// <summary>
    /// Set when a slide played a sliding skill; ImplClick clears it and drops that one click.
    /// </summary>
    bool m_isDuosan = false;

    //3d touch 压感关照
    private float _doubleClickForceTouchValue = 1f;

    /// <summary>
    /// 3dtouch判定力度 android
    /// </summary>
    public static float AndroidForceTouchValue = 0.5f;

    /// <summary>
    /// 3dtouch判定力度 ios
    /// </summary>
    public static float IosForceTouchValue = 1f;

    /// <summary>
    /// 双击屏幕的压感标准
    /// </summary>
    private float DoubleClickForceTouchValue {
        // Always yields AndroidForceTouchValue, so the threshold is 0.5 unless that static is
        // changed.
        get {
            _doubleClickForceTouchValue = 1f;
            _doubleClickForceTouchValue = AndroidForceTouchValue;
            return _doubleClickForceTouchValue;
        }
    }
            
    /// <summary>
    /// Armed when a press begins and cleared on release or after firing, so a single press triggers
    /// at most one force-touch double click.
    /// </summary>
    bool m_canForceTouchDoubleClick = false;


    private RoleController basecontroller { get { return m_role.baseController; } }

    /// <summary>
    /// A 200 by 1 by 200 box that RoleDragOperation re-centres on the role; swipe endpoints are
    /// projected onto it.
    /// </summary>
    Bounds m_bound = new Bounds(new Vector3(0, 0, 0), new Vector3(200f, 1f, 200f));  //玩家操作点击屏幕，转地图坐标

    public RoleInputTouch()
    {
        var doubleClickIntervalStr = ConfigBattleLocal.instance.GetValue("doubleClickInterval");
        if (doubleClickIntervalStr != null)
        {
            // Parsed with the invariant culture so that "0.35" reads the same on every device
            // locale; a non-numeric value throws.
            doubleClickInterval = float.Parse(doubleClickIntervalStr, CultureInfo.InvariantCulture);
        }

        var doubleClickDistanceStr = ConfigBattleLocal.instance.GetValue("doubleClickDistance");
        if (null != doubleClickDistanceStr)
        {
            doubleClickDistance = float.Parse(doubleClickDistanceStr, CultureInfo.InvariantCulture);
        }

        ConfigBattleLocal.instance.TryGetFloatValue("slideDistance", out slideDistance, 0.2f);
        ConfigBattleLocal.instance.TryGetFloatValue("slideInterval", out slideInterval, 0.3f);
        ConfigBattleLocal.instance.TryGetFloatValue("slideIntervalJoyStick", out slideIntervalJoyStick, 0.4f);

        // Handlers are registered here, so they become active as soon as the object is
        // constructed, even though Init is empty.
        InputHandler.Instance.RegisterPressDragEvent(OnPressHold);
        InputHandler.Instance.RegisterDragEvent(OnPressDrag, false);
        InputHandler.Instance.RegisterDragEndEvent(OnPressDragEnd, false);
        InputHandler.Instance.RegisterPressEvent(OnPress, false);
    }

    public override void Init()
    {
    }

    public override void Exit()
    {
    }

    /// <summary>
    /// 走动 (input 输入点 isGround ？) 处理器为AStarPathFind.目标点
    /// </summary>
    /// <param name="target"></param>
    /// <param name="isGround"></param>
    /// <returns></returns>
    bool SetGroundTarget(Vector3 target, bool isGround = true)
    {
        // Returns true only when the controller can move and accepts the move.
        if (!RoleInput.IsTouchInput) return false;
        if (m_role == null || !m_role.afterCreateAndAlive)
        {
            return false;
        }

        // Only real ground targets show the move cursor, lifted 0.2 above the point.
        if (isGround)
            PlayerMoveCursor.ShowPlayMoveCursor(target + Vector3.up * 0.2f);


        if (this.basecontroller.CtrlCanMove())
        {

            return this.basecontroller.SetCityMove(target);
        }

        return false;
    }

    void OnPress(GameObject obj, bool state)
    {
        if (RoleInput.IsNoInput())
        {
            return;
        }
        // The touch-down data is stored before the checks below, so it is kept even when the press
        // is then ignored.
        touchDownPoint = UICamera.lastEventPosition;

        touchDownTime = Time.realtimeSinceStartup;
        touchDownHoldFrame = 0;

        // The flag is consumed here so that it swallows exactly one press.
        if (ComGMTest.s_execGm)
        {
            //新手引导点击按钮后发ReqGmSetmap 会导致第二个总指挥手册打开之前会有1s的手指点击遮罩，会导致操控人物误触发技能
            //因此在按钮上追加标记s_execGm
            //点击按钮后，会关闭手册打开改Gm界面,此处重置改标记，标记使用后重置原因是防止打开界面后人物一直不能操控。
            ComGMTest.s_execGm = false;
            return;
        }


        //屏蔽小地图点击
        if (m_role == null || !m_role.afterCreateAndAlive)
        {
            return;
        }

        if (state) {
            //开始压屏可以触发双击效果
            m_canForceTouchDoubleClick = true;
            touchPoint = UICamera.lastEventPosition;
            basecontroller.controller.CtrlScreenMouseDown(touchPoint);
        }
        else {
            //停止压屏禁止触发双击效果
            m_canForceTouchDoubleClick = false;

            // The click is evaluated before the controller receives the mouse-up.
            ImplClick();
            touchPoint = UICamera.lastEventPosition;
            basecontroller.controller.CtrlScreenMouseUp(touchPoint);
        }
    }

    void OnPressHold(GameObject obj, Vector2 vec)
    {
        if (m_role == null || !m_role.afterCreateAndAlive)
        {
            return;
        }
        if (RoleInput.IsNoInput())
        {
            return;
        }

        {

            touchPoint = vec;
            basecontroller.controller.CtrlScreenMouseHold(touchPoint);

            // Each hold callback counts as one frame for the long-hold test in RoleDragOperation.
            touchDownHoldFrame++;

            OnForceTouch(InputHelp.GetCurrentTouchForce());
        }
        return;

    }

    /// <summary>
    /// 触发拖动屏幕操作
    /// </summary>
    /// <param name="vec"></param>
    void PlayDragSkill(Vector2 vec)
    {
        if (m_role == null || !m_role.afterCreateAndAlive)
        {
            return;
        }
        // Drags are ignored during guide rooms, while guide "102" is unfinished and after the
        // level is won.
        if (MainThread.instance.roomManager.isYinDaoType) return;

        if (UIGuideCheckFinish.IsUnfinishGuide("102"))
            return;

        //屏蔽小地图点击
        if (RoleInput.IsNoInput() || LevelLogicManage.instance.GetState() == LevelLogicManage.State.Win)
        {
            return;
        }

        touchPoint = UICamera.lastEventPosition;
        basecontroller.controller.CtrlScreenMouseDrag(touchPoint);

    
        // The swipe spans from the stored touch-down point to the latest event position, timed
        // from touchDownTime.
        RoleDragOperation(touchDownPoint, touchPoint, Time.realtimeSinceStartup - touchDownTime);

    }

    /// <summary>
    /// Live drags are processed only for touch input.
    /// </summary>
    void OnPressDrag(GameObject obj, Vector2 vec)
    {
        if (!RoleInput.IsTouchInput) return;

        PlayDragSkill(vec);
    }

    /// <summary>
    /// Drag ends are processed only when the input is not touch; PlayDragSkill reads the last event
    /// position rather than the vector built here.
    /// </summary>
    void OnPressDragEnd(float time, Vector2 bvec, Vector2 evec)
    {
        if (RoleInput.IsTouchInput) return;

        Vector2 vec = evec - bvec;
        PlayDragSkill(vec);

    }

    /// <summary>
    /// Fires DoubleClick once per press when the press force reaches the threshold.
    /// </summary>
    void OnForceTouch(float forceValue) {
        if (m_canForceTouchDoubleClick && RoleInput.IsTouchInput && forceValue >= DoubleClickForceTouchValue) {
            DoubleClick();
            m_canForceTouchDoubleClick = false;
        }
    }

/**
* @b 射线检测，检测有效的输入点
*/
    bool GetRayTouch(Bounds bound, Vector3 screenPos, out Vector3 grounds)
    {

        if (Camera.main == null)
        {
            grounds = Vector3.zero;
            return false;
        }

        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        float enter = 0f;
        // IntersectRay gives the distance along the ray, and GetPoint turns it into the world hit
        // point; a miss returns false and the zero vector.
        if (bound.IntersectRay(ray, out enter))
        {
            grounds = ray.GetPoint(enter);
            return true;
        }
        grounds = Vector3.zero;


        return false;
    }

    void RoleDragOperation(Vector2 startPos, Vector2 endPos, float timePass)
    {
        if (m_role == null || !m_role.afterCreateAndAlive)
        {
            return;
        }

        //屏蔽小地图点击
        if (RoleInput.IsNoInput())
        {
            return;
        }


        // Joystick-style input gets the longer 0.4 s window by default.
        float f = 0;
        if (RoleInput.IsTouchInput)
        {
            f = slideInterval;
        }
        else
        {
            f = slideIntervalJoyStick;
        }
        // A swipe is rejected only when it is both slower than the window and held for more than 3
        // hold frames.
        if (timePass >= f && touchDownHoldFrame > 3) return;
        
        float s = Vector2.Distance(startPos, endPos);//获取滑动的距离

        // Example on a screen 1080 pixels wide: a 300-pixel swipe gives 0.28 and passes, while a
        // 200-pixel swipe gives 0.19 and is dropped at the 0.2 default.
        if (s/Screen.width < slideDistance) return;
        if (LevelLogicManage.instance.IsBattleLevel())
        {
            // Both endpoints must hit the box around the role, or the swipe is abandoned.
            m_bound.center = m_role.transform.position;
            Vector3 fromVec, toVec;
            if (!GetRayTouch(m_bound, startPos, out fromVec) || !GetRayTouch(m_bound, endPos, out toVec))
            {
                return;
            }

            Vector3 dVec = toVec - fromVec;
            // A current skill whose input accepts the drag end consumes the swipe and nothing else
            // happens.
            if (m_role.skillAgent.GetCurSkill() != null && m_role.skillAgent.GetCurSkill().m_input.OnDragEnd(fromVec, toVec))
            {

            }
            else
            {
                // The swipe direction is applied from the role's own position to get the slide
                // target.
                toVec = dVec + m_role.transform.position;
                Skill skill = m_role.skillAgent.GetCurSkill();
                // A running skill that cannot be stopped blocks the slide.
                if (null != skill && skill.skillPrototype.stopType != SkillPrototype.SkillStopType.CanStop)
                {
                    return;
                }
                // Plays only where the level allows sliding skills.
                if (LevelLogicManage.instance.GetMapLevelInfo().IsValidSlidingSkill)
                {
                    m_role.skillAgent.extraSkillImpl.PlaySlidingSkill(toVec);
                    m_isDuosan = true;
                }
                // Zeroing the time makes later drags in the same press count as slow, so they are
                // dropped once more than 3 hold frames have passed.
                touchDownTime = 0;
            }
        }
    }

    void RoleClickOperation(Vector2 pos)
    {
        if (m_role == null || !m_role.afterCreateAndAlive)
        {
            return;
        }
        if (RoleInput.IsNoInput())
        {
            return;
        }
        if (LevelLogicManage.instance.IsBattleLevel())
        {
            Vector3 hitPos;
            if (ScreenToGround(pos, out hitPos, false))
            {
                if (m_role.skillAgent.GetCurSkill() != null)
                {
                    // The current skill's double-click input gets the ground point; its result
                    // only decides whether to return early.
                    if (m_role.skillAgent.GetCurSkill().m_input.OnDoubleClick(hitPos))
                        return;
                }
            }
        }
    }

    void ImplClick(bool checkSkillInput = true)
    {
        if (RoleInput.IsNoInput())
        {
            return;
        }

        //屏蔽小地图点击
        if (Camera.main == null)
        {
            return;
        }
        if (m_role == null || !m_role.afterCreateAndAlive)
        {
            return;
        }

        // Drops the release that ends a slide, so it does not also move the role.
        if (m_isDuosan)
        {
            m_isDuosan = false;
            return;
        }
        // 技能触发中，不处理移动  
        if (checkSkillInput && IsSkillInput()) return;

        // Example with the 0.35 s default: taps at 10.00 s and 10.20 s less than 10 pixels apart
        // form a double click.
        bool isRightDoubleClick = false;//判断双击
        if (lastClickTime + doubleClickInterval > Time.realtimeSinceStartup && Vector2.Distance(lastClickPos, UICamera.lastEventPosition) < doubleClickDistance)
        {
            // Clearing the time stops a third quick tap from pairing with the second.
            lastClickTime = 0;
            lastClickPos = UICamera.lastEventPosition;
            DoubleClick();
            RoleClickOperation(lastClickPos);
        }
        else
        {
            lastClickTime = Time.realtimeSinceStartup;
            lastClickPos = UICamera.lastEventPosition;
            Ray ray = Camera.main.ScreenPointToRay(lastClickPos);
            // RaycastAll collects every collider along the ray; later code scans the whole array.
            RaycastHit[] rhs = Physics.RaycastAll(ray);

            if (LevelLogicManage.instance.IsMainCity())
            {
                for (int i = 0; i < rhs.Length; i++)
                {
                    Transform dest = rhs[i].transform;
                    if (dest.parent != null)
                    {
                        // Only objects directly under ExtraObjRoot are considered for main-city
                        // interaction.
                        if (dest.parent == ExtraObjectManage.ExtraObjRoot)
                        {
                            CityNpcController npcCon = dest.GetComponent<CityNpcController>();
                            if (npcCon != null)
                            {
                                // An NPC hit ends the click handling, so the role does not also
                                // walk.
                                npcCon.PlayNpcBehaviour();
                                return;
                            }
                            else
                            {
                                var onTrigger = dest.GetComponent<SceneOnTriggerEnter>();
                                if (onTrigger != null)
                                {
                                    // A trigger click does not end the handling; the role still
                                    // moves if terrain was hit.
                                    onTrigger.Click();
                                }
                            }
                        }
                    }
                }
            }
            Vector3 pos;
            if (SceneToTerrain(rhs, out pos))
            {
                SetGroundTarget(pos);
            }
            else
            {
                // Without terrain, the first hit tagged "Player" becomes the target, with no move
                // cursor.
                for (int i = 0; i < rhs.Length; i++)
                {
                    if (rhs[i].transform.tag == "Player")
                    {
                        //需要判断是否点到自己
                        SetGroundTarget(rhs[i].transform.position, false);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 屏幕点击转换到地面   遍历合并SceneToTerrain
    /// </summary>
    /// <param name="screen"></param>
    /// <returns></returns>
    public static bool ScreenToGround(Vector3 screen, out Vector3 ground, bool includeRole = false)
    {
        if (Camera.main == null)
        {
            ground = Vector3.zero;
            return false;
        }
        Ray ray = Camera.main.ScreenPointToRay(screen);
        RaycastHit[] rhs = Physics.RaycastAll(ray);
        ground = Vector3.zero;
        // Terrain wins; a player hit is used only when includeRole is set and no terrain was
        // found.
        bool ret = SceneToTerrain(rhs, out ground);
        if (!ret && includeRole)
        {
            for (int i = 0; i < rhs.Length; i++)
            {
                if (rhs[i].transform.tag == "Player")
                {
                    ground = rhs[i].transform.position;
                    ret = true;
                    break;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// 场景类型转换到地形
    /// </summary>
    /// <param name="rhs">场景物体集</param>
    /// <param name="pos">转换之后的地形</param>
    /// <returns>转换成功失败</returns>
    public static bool SceneToTerrain(RaycastHit[] rhs, out Vector3 pos)
    {
        // Returns false and the zero vector when no hit belongs to an object named "[Terrains]".
        pos = Vector3.zero;
        bool hasTerrain = false;
        for (int i = 0; i < rhs.Length; i++)
        {
            if (rhs[i].transform.name.Equals("[Terrains]"))
            {
                if (!hasTerrain)
                {
                    pos = rhs[i].point;
                    hasTerrain = true;
                }
                else
                {
                    // Keeps the highest terrain point along the ray. Example: terrain hits at
                    // heights 0.5 and 2.0 give the point at 2.0.
                    if (pos.y < rhs[i].point.y)
                    {
                        pos = rhs[i].point;
                    }
                }
            }
        }
        return hasTerrain;
    }

    public void DoubleClick() {

        if (m_role == null || !m_role.afterCreateAndAlive)
        {
            return;
        }

        // In guide rooms, double clicks work only after the hedge guide has played.
        if (MainThread.instance.roomManager.isYinDaoType && !HUDHedge.HasPlayHedgeGuide) return;

        //屏蔽小地图点击
        if (RoleInput.IsNoInput() || LevelLogicManage.instance.GetState() == LevelLogicManage.State.Win) {
            return;
        }
        Vector3 pos;
        if (ScreenToGround(UICamera.lastEventPosition, out pos)) {
            // In battle levels, a double-click action of the extra skills takes priority over
            // moving.
            if (LevelLogicManage.instance.IsBattleLevel() && basecontroller.character.skillAgent.extraSkillImpl.PlayDoubleClick(pos)) {
                return;
            }
            SetGroundTarget(pos);
        }
    }

    /// <summary>
    /// True when the current skill takes click input, or drag input while a drag has started;
    /// ImplClick then skips movement.
    /// </summary>
    private bool IsSkillInput()
    {
        if (m_role == null || !m_role.afterCreateAndAlive)
        {
            return false;
        }

        if (RoleInput.IsNoInput())
        {
            return false;
        }

        var skill = m_role.skillAgent.GetCurSkill();
        if (skill == null) return false;

        var input = skill.m_input;
        if (input.Prototype == null) return false;
        if (input.Prototype.type == SkillInputPrototype.Type.Click)
        {
            return true;
        }
        else if (input.Prototype.type == SkillInputPrototype.Type.Drag)
        {
            if (UICamera.currentTouch.dragStarted)
            {
                return true;
            }
        }
        return false;
    }
}
