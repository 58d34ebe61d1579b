/*
 * Moves a role through its existing CharacterController, adding the timed extra speed and a
 * constant downward pull in each move. Where the path grid height check fails, it undoes a full
 * drop. Collider sizes are stored divided by the x scale and reported multiplied by it, so callers
 * work in world units. IsColliderOther reads the side flag of the last Move. Without a
 * CharacterController, every override does nothing or returns a zero default.
 */
using UnityEngine;

public class RoleMoveControl2 : RoleMoveControl
{
    /// <summary>
    /// Step height is 2 in the main city and 1 elsewhere; the constructor reads it once.
    /// </summary>
    static public float moveStepOffset
    {
        get
        {
            if (LevelLogicManage.instance.IsMainCity())
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }
    }

    private CharacterController m_characterController;
    private float m_scale=1;

    public RoleMoveControl2(BaseController basecontroller):base(basecontroller)
    {
        CharacterController characterController = m_characterController = basecontroller.GetComponent<CharacterController>();
        if (characterController == null) return;
        characterController.stepOffset = moveStepOffset;
        characterController.slopeLimit = 45;
    }

    protected override void OnMove()
    {
        if (m_characterController == null) return;

        if (m_setMoveSpeed || m_speedExtra != Vector3.zero)
        {
			Vector3 moveDirection = m_speed + m_speedExtra;
			// Adds 5 units per second downward, so each Move also pulls the role down.
			moveDirection.y -= 5;

            moveDirection *= Time.deltaTime;

            float oldY = m_characterController.transform.position.y;
            m_characterController.Move(moveDirection);
			if (PathInit.s_pathGrid == null)
			{
				return;
			}
			// If the grid check fails and the role dropped at least the requested fall, the height
			// is restored. For example, oldY 3 with a step of -0.1 ending at 2.9 goes back to 3. A
			// smaller drop or a rise is kept.
			if (PathInit.s_pathGrid.GetHeigth(m_characterController.transform) == false && (m_characterController.transform.position.y - oldY) <= moveDirection.y)
			{
				Vector3 pos = m_characterController.transform.position;
				pos.y = oldY;
				m_characterController.transform.position = pos;
			}
        }
    }

    public override float GetColliderRadiu()
    {
        if (m_characterController == null) return 0;

        return m_characterController.radius * m_scale;
    }

    public override float GetColliderHeight()
    {
        if (m_characterController == null) return 0;
        return m_characterController.height * m_scale;
    }

    public override Vector3 GetColliderCenter()
    {
        if (m_characterController == null) return Vector3.zero;

        return m_characterController.center * m_scale;
    }

    public override void SetCollider(float hight, float radius, Vector3 center)
    {
        if (m_characterController == null) return;

        m_characterController.height = hight / m_scale;
        m_characterController.radius = radius / m_scale;
        m_characterController.center = center / m_scale;
    }

    /// <summary>
    /// 按照身上的坐标系大小修正碰撞大小 有些动作会调用此函数以适应形态
    /// </summary>
    public override void ResetColliderSize()
    {
        if (m_characterController == null) return;
        // Only lossyScale.x is read; with scale 2 the stored height is 4 and radius 0.5 (world 8
        // and 1), and the center is half the stored height.
        m_scale = m_characterController.transform.lossyScale.x;
		m_characterController.height = 8 / m_scale;
		m_characterController.radius = 1 / m_scale;
        m_characterController.center = new Vector3(0, m_characterController.height / 2, 0);
    }

    public override void OnColliderOtherRole(bool colOther)
    {
        if (m_characterController == null) return;
    }

    public override bool IsColliderOther()
    {
        if (m_characterController == null) return false;
        // Side collision flag from the most recent Move call.
        return (((int)m_characterController.collisionFlags) & ((int)CollisionFlags.CollidedSides)) != 0;
    }
}
