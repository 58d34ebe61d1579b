/*
 * Moves and turns the battle player from an on-screen joystick relative to the camera's yaw, and
 * fires normal attacks while the J key or the attack button is held. Update idles on a win and
 * skips paused or movement-blocked frames; otherwise it moves from the stick, falls back to the
 * auto-play standby logic when the stick gives no direction and auto-play is on, then checks
 * attack input.
 */
using UnityEngine;

public class JoyStickController : Controller
{
    public const string ST_NAME = "摇杆";

    override public bool CanChangeMove() { return true; }

    override public bool OnChangeController(string ctrlname, object[] para)
    {
        return true;
    }

    override public void OnInitState(string preCtrl, object[] para)
    {
        baseController.AniPlayDaijiLoop();
    }

	public JoyStickController() {
	}

    /// <summary>
    /// Maps stick x and y onto world x and z, rotates by the camera's yaw alone and normalizes,
    /// returning false with a zero vector when the stick is not held or centred; axis (0, 1) under
    /// a camera yawed 90 degrees gives (1, 0, 0).
    /// </summary>
    static bool GetInput(out Vector3 move)
    {
        move = Vector3.zero;
        if (Joystick.instance != null && Joystick.instance != null && Joystick.instance.IsHolding)
        {
            move.x = Joystick.instance.JoystickAxis.x;
            move.z = Joystick.instance.JoystickAxis.y;

            if (move != Vector3.zero)
            {
                Quaternion cof = Quaternion.Euler(0f, MainThread.instance.m_cameraCtrl.CurCam.transform.rotation.eulerAngles.y, 0f);
                move = cof * move;
                move.Normalize();
                return true;
            }
        }

        return false;
    }

    // 设置攻击方向，只用于自动攻击时辅助 摇杆攻击方向判断
    static public bool SetRoleRotate(BaseRole role)
    {
        // Only joystick play turns the role; with touch input or an idle stick it returns false
        // without turning.
        if (!RoleInput.IsTouchInput)
        {
            Vector3 move;
            if (GetInput(out move))
            {
                role.transform.LookAt(role.transform.position + move);
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Returns true only when the stick gives a direction. rotate faces that way, move sets a run
    /// velocity of direction times true move speed, so a speed of 5 gives length 5, and playAni
    /// false resets the move animation afterwards; with no input and playAni true the idle loop
    /// plays.
    /// </summary>
    static public bool JoyStickMove(bool playAni = true, bool move = true, bool rotate = true)
    {
        var role = MainThread.instance.roleManager.battlePlayer;
        if (!role.baseController.CtrlCanMove())
        {
            return false;
        }
        Vector3 vec;
        if (GetInput(out vec))
        {
            if (rotate)
            {
                role.transform.LookAt(role.transform.position + vec);
            }

            if (move)
            {
                vec = vec * role.m_attriAgent.GetRoleTrueMoveSpeed();
                role.baseController.movectrl.SetRunSpeed(vec);
            }
            

            if (!playAni)
            {
                role.baseController.movectrl.ResetMoveAnimation();
            }
            return true;
        }
        else if(playAni)
        {
            role.baseController.AniPlayDaijiLoop();
        }
        return false;
    }

    override public void Update()
    {
        if (LevelLogicManage.instance != null && LevelLogicManage.instance.GetState() == LevelLogicManage.State.Win)
        {
            m_baseController.AniPlayDaijiLoop();
            return;
        }

        if (MainTime.instance.IsGamePause())
        {
            return;
        }

        if (!m_baseController.CtrlCanMove())
        {
            return;
        }

        if (!JoyStickMove())
        {
            if (AutoPlayManage.instance.IsAutoPlay())
            {
                AutoPlayManage.instance.UpdateStandbyLogic(baseController.character);
            }
        }
        PlayNormalAttack(m_baseController);
    }

    /// <summary>
    /// While the attack input is held, four gates must pass in order, the AI interval, no skill
    /// already effecting, the controller allowing attacks and the common cooldown, or nothing
    /// happens. With no current attack the sequence is initialised and firing waits for the next
    /// call.
    /// </summary>
    static public void PlayNormalAttack(RoleController baseController)
    {
        if (Input.GetKey(KeyCode.J) || RoleInputJoyStick.IsAttackHold())
        {
            SkillBaseAgent skillAgent = baseController.character.skillAgent;
            if (!skillAgent.AIInterval())
            {
                return;
            }

            if (skillAgent.SkillEffecting())
            {
                return;
            }

            if (!baseController.CtrlCanAttack())
            {
                return;
            }

            if (!skillAgent.IsCanEffectByCommonCD())
            {
                return;
            }
            var curattack = skillAgent.attackImpl.GetCurAttack();
            if (curattack == null)
            {
                skillAgent.attackImpl.InitAttackSeq();
                return;
            }
            // The angle-judged first target wins; otherwise an automatic search uses the range
            // from GetNormalAttackRange, and the skill is fired even if both find nothing.
            var target = SkillPrepareController.GetFirstJudgeAngleTarget(baseController.character, curattack);
            if (target == null)
            { 
                float attackAngle;
                float attackDistance;
                GetNormalAttackRange(curattack, out attackAngle, out attackDistance);

                target = skillAgent.FindTargetByAuto(attackAngle, attackDistance);
            }
            skillAgent.EffectSkill(curattack, target);
        }
    }

    /// <summary>
    /// Touch play keeps the skill's angle and distance; joystick play uses the configured angle and
    /// lifts the distance to at least the configured value, so 2 against a configured 3 gives 3,
    /// while 5 stays 5.
    /// </summary>
    static public void GetNormalAttackRange(Skill skill, out float angle, out float distance)
    {
        // 移动中攻击，距离固定
        distance = skill.skillPrototype.attackDistance;
        if (RoleInput.IsTouchInput)
        {
            angle = skill.skillPrototype.attackAngle;
        }
        else
        {// 使用摇杆攻击时，攻击方向只根据按住方向判断，距离使用摇杆配置的值。（使得有特定方向的普通技能也能使用方向鎖定）
            angle = ConfigBattleLocal.instance.JoystickAttackAngle;
            if (distance < ConfigBattleLocal.instance.JoystickAttackDistance)
            {
                distance = ConfigBattleLocal.instance.JoystickAttackDistance;
            }
        }
    }

}
