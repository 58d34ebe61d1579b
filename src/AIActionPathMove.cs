/*
 * Moves the target role to a point offset from where the owning role stood when Init ran. Init
 * parses the numbers and computes that point once from m_role's position and facing. Action forces
 * the controller registered under this action's TYPE, passing the point, speed, time limit, rotate
 * flag and animation. IsFinish reports done once m_role's controller is no longer a
 * PathMoveController.
 */
using Csv;
using UnityEngine;
using System;

/// <summary>
/// 相对移动.
/// </summary>
public class AIActionPathMove : AIActionBase
{
    public const string TYPE = "相对移动";

    private float    m_angle          = 0;                  //角度.
    private float    m_distance       = 1;                  //位移.
    private float    m_moveSpeed      = 1;                  //移动速度.
    private float    m_moveTimeLimit  = 1;                  //移动时间.
    private bool     m_isRotateByMove = true;               //是否执行移动的朝向设置.
    private string   m_moveAnim       = string.Empty;       //移动动作.  
    private Vector3  m_targetPosition = Vector3.zero;       //目标坐标.

    public AIActionPathMove()
	{
	}

    /// <summary>
    /// -Para 参数为>=4的字段，用|分割,例：
    /// 0  :<目标角色自身的相对角度>|
    /// 1  :<move的距离>|
    /// 2  :<移动速度>|
    /// 3  :<移动时间>|
    /// 4  :<是否继承移动开始的角度(1:是 0:否))>|
    /// 5  :<移动动作>
    /// </summary>
	public override bool Init(string para)
	{
		string[] strs = para.Split('|');

        // Fewer than four fields fails Init; fields 4 and 5 are optional.
        if (strs.Length < 4)
        {
            Debuger.LogError("相对移动行为参数出错：" + para);
            return false;
        }

        m_angle = Util.FloatParse(strs[0], 0.0f);
        m_distance = Util.FloatParse(strs[1], 1);
        m_moveSpeed = Util.FloatParse(strs[2], 1);
        m_moveTimeLimit = Util.FloatParse(strs[3], 1);
        m_isRotateByMove = true;
        if (strs.Length > 4)
        {
            // Only the exact text "1" enables facing the move direction; any other value,
            // including empty, disables it.
            m_isRotateByMove = (strs[4] == "1") ? true : false;
        }

        m_moveAnim = string.Empty;
        if (strs.Length > 5)
        {
            m_moveAnim = strs[5];
        }

        m_targetPosition = m_role.transform.position;
        // The forward vector is rotated by m_angle degrees about the world up axis and then scaled
        // by the distance. With forward (0,0,1), angle 90 and distance 2, the offset is (2,0,0).
        // Because this runs in Init, later moves of the role do not shift the target point.
        m_targetPosition += Quaternion.AngleAxis(m_angle, Vector3.up) * m_role.transform.forward * m_distance;

		return true;
	}

    public override bool Action(BaseRole source, BaseRole target)
    {
        target.baseController.controller.ForceChangeController(TYPE, new object[] { m_targetPosition, m_moveSpeed, m_moveTimeLimit, m_isRotateByMove, m_moveAnim });
        return true;
    }
	
	public override bool IsFinish()
	{
        Controller curController = m_role.baseController.controller.GetCurController();
        if (curController is PathMoveController)
        {
            return false;
        }

		return true;
	}

}
