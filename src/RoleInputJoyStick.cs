/*
 * Joystick input mode. Init shows the on-screen joystick, loading and instantiating its prefab if
 * none exists yet, and Exit hides it. The static helpers track whether the move stick or the
 * attack button is held, so AutoPlayUpdate can hand the player to the "摇杆" controller during
 * auto-play.
 */
using UnityEngine;

public class RoleInputJoyStick : RoleInputBase
{
    private static bool s_isHoldAttack = false;
    /// <summary>
    /// Reads the button currently changing state and records whether it is pressed.
    /// </summary>
    public static void AttackUIChangeState()
    {
        UIButton btn = UIButton.curSetState;
        if (btn.state == UIButtonColor.State.Pressed)
        {
            s_isHoldAttack = true;
        }
        else
        {
            s_isHoldAttack = false;
        }
    }

    public static bool IsAttackHold()
    {
        return s_isHoldAttack;
    }

    public static void AutoPlayUpdate()
    {
        if (MainThread.instance == null)
        {
            return;
        }
        BaseRole player = MainThread.instance.roleManager.battlePlayer;
        if (player == null || player.baseController == null)
        {
            return;
        }
        // Holding either control switches to "摇杆" when the current controller allows it. During
        // auto-play, an attack hold plays a normal attack instead, and nothing changes if the
        // player is already in "摇杆".
        if (IsMoveHold() || IsAttackHold())
        {
            if (AutoPlayManage.instance.IsAutoPlay())
            {
                if (player.baseController.controller.GetCurController().IsCanJoyStickWhenAutoPlay())
                {
                    if (player.baseController.controller.GetCurStateName() != "摇杆")
                    {
                        if (IsAttackHold())
                        {
                            JoyStickController.PlayNormalAttack(player.baseController);
                        }
                        else
                        {
                            player.baseController.controller.SetController("摇杆", null);
                        }
                    }
                }
            }
            else
            {
                if (player.baseController.controller.GetCurController().IsCanJoyStickWhenAutoPlay())
                {
                    player.baseController.controller.SetController("摇杆", null);
                }
            }
        }
        // A stick move during auto-play also switches to "摇杆", unless a skill is in effect.
        if (JoyStickController.JoyStickMove(false, false, false))
        {
            if (player.skillAgent.SkillEffecting())
            {
                return;
            }
            if (AutoPlayManage.instance.IsAutoPlay())
            {
                if (player.baseController.controller.GetCurStateName() != "摇杆")
                {
                    player.baseController.controller.SetController("摇杆", null);
                    return;
                }
            }
        }
    }

    public static bool IsMoveHold()
    {
        return Joystick.instance != null && Joystick.instance.IsHolding;
    }

    public override void Init()
    {
        base.Init();
        if (Joystick.instance == null)
        {
            PackTool.PrefabLoad.Load("NguiJoystick", new PackTool.ResourcesEnd<GameObject>(this.ResourcesEnd), null, false, false);
            return;
        }
        Joystick.instance.SetJoyStickActive(true);
    }

    public override void Exit()
    {
        base.Exit();
        if (Joystick.instance != null)
        {
            Joystick.instance.SetJoyStickActive(false);
        }
    }

    /// <summary>
    /// Instantiates only when no joystick exists yet, placing it under the NGUI manager at zero
    /// position and unit scale. It is shown only when touch input is off.
    /// </summary>
    public void ResourcesEnd(GameObject obj, object p)
    {
        if (obj == null)
        {
            return;
        }
        if (Joystick.instance == null)
        {
            GameObject joystickObject = Object.Instantiate(obj) as GameObject;
            joystickObject.transform.parent = MainThread.instance.nguiManager.transform;
            joystickObject.transform.localPosition = Vector3.zero;
            joystickObject.transform.localScale = Vector3.one;
            Joystick.instance.SetJoyStickActive(!RoleInput.IsTouchInput);
        }
    }
}
