/*
 * A lazily created singleton that owns the two input modes, touch and joystick, and the role they
 * drive. The saved preference picks the mode at construction. SetInput exits the previous mode,
 * initializes the new one and saves the choice. ChangeInputType also resets the role's controller
 * and skill UI.
 */
using UnityEngine;

public class RoleInput
{
	private static RoleInput _instance;

	private RoleInputBase[] m_input;

	private RoleInputBase m_curInput;
	
	public BaseRole m_role;	

	private bool m_isTouch;

	private RoleInput ()
	{
		// Index 0 is touch and index 1 is joystick; SetInput relies on this order.
		m_input = new RoleInputBase[]{
            new RoleInputTouch(),
            new RoleInputJoyStick()
        };

        //这里暂时直接对控制方式进行设置
        int type = PlayerPrefs.GetInt("SysSetingInputMode", 1);
        // A missing preference defaults to 1, which selects touch.
        SetInput(type == 1 ? true : false);
	}

	private static RoleInput instance
	{
		get
		{
			if (_instance == null) {
				_instance = new RoleInput();
			}
			
			return _instance;
		}
	}

    public static BaseRole role
    {
        get
        {
            return instance.m_role;
        }
    }
	
	public static void SetInputRole(BaseRole role)
	{
		instance.m_role = role;
	}

    /// <summary>
    /// 当前正在使用Touch
    /// </summary>
    public static bool IsTouchInput
    {
        get
        {
            return instance.m_isTouch;
        }
    }

    /// <summary>
    /// 当前正在使用虚拟摇杆并且不在自动战斗
    /// </summary>
    public static bool IsJoyStickAndNotAutoPlay
    {
        get
        {
            return (instance.m_isTouch == false) && !AutoPlayManage.instance.IsAutoPlay();
        }
    }

	/// <summary>
	/// After toggling, the role's controller is switched and forced idle unless it is in its "攻击"
	/// state. Then the skill logic and skill UI are rebuilt for the new mode.
	/// </summary>
	public static void ChangeInputType()
    {
        instance.SetInput(!instance.m_isTouch);
        BaseRole role = instance.m_role;
        if (role != null && role.baseController != null)
        {
            role.baseController.controller.SwitchMe();
            if (role.baseController.controller.GetCurStateName() != "攻击")
            {
                role.baseController.controller.ForceMeDaiji();
            }
            role.skillAgent.InitLogic();
            UISkillManage.SetRole(role);
        }
    }

    /// <summary>
    /// 离开释放掉单例
    /// </summary>
    public static void Exit()
    {
        // The next access builds a new instance, which reapplies the saved mode and has no role
        // until SetInputRole is called.
        _instance = null;
    }

    /// <summary>
    /// 当前是否不接受输入，比如主城的聊天界面打开的时候
    /// </summary>
    /// <returns></returns>
    public static bool IsNoInput()
    {
        // In the main city, more than one active panel blocks input; input is also blocked while
        // paused or auto-playing.
        if (LevelLogicManage.instance.IsMainCity() && NGUIManager.instance.GetActivePanelCnt() > 1)
        {
            return true;
        }
        return MainTime.instance.IsGamePause() || LevelLogicManage.instance.m_isAutoPlay;
    }

	private void SetInput(bool istouch)
	{
		RoleInputBase oldInput = m_curInput;
		if (istouch)
        {
			m_curInput = m_input[0];
		}
        else
        {
			m_curInput = m_input[1];
		}

        if (oldInput != m_curInput && oldInput != null)
        {
			oldInput.Exit();	
		}

		// Init runs even when the mode is unchanged.
		m_curInput.Init();
		
		m_isTouch = istouch;

        PlayerPrefs.SetInt("SysSetingInputMode", m_isTouch ? 1 : 0);
	}
}
