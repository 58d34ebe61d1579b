using UnityEngine;

/// <summary>
/// Rigidbody-driven mover. An existing CharacterController is disabled and its shape copied to a
/// new capsule.
/// </summary>
public class RoleMoveControl1 : RoleMoveControl
{
    private Rigidbody m_rigidbody;
    private CapsuleCollider m_collider;

    public RoleMoveControl1(BaseController basecontroller):base(basecontroller)
    {
        Rigidbody rigid=m_rigidbody = basecontroller.gameObject.AddComponent<Rigidbody>();
        rigid.useGravity = true;
        // Physics must not tip the role; facing is set directly on the transform.
        rigid.freezeRotation = true;
        CapsuleCollider collider = m_collider = basecontroller.gameObject.AddComponent<CapsuleCollider>();
        CharacterController cController= basecontroller.GetComponent<CharacterController>();
        if (cController)
        {
            collider.radius = cController.radius;
            collider.height = cController.height;
            collider.center = cController.center;
            // Disabling the controller keeps the role from having two colliders on one object.
            cController.enabled = false;
        }
    }

    protected override void OnMove()
    {
        if (m_setMoveSpeed || m_speedExtra != Vector3.zero)
        {
            // Non-kinematic only while a speed or an extra speed is set. Otherwise the body is
            // kinematic, so it neither drifts nor gets pushed.
            m_rigidbody.isKinematic = false;
            // The extra speed is added on top. Vertical velocity always comes from m_yoff,
            // replacing any y in the requested or extra speed.
            Vector3 velocity = m_speed + m_speedExtra;
            velocity.y = basecontroller.m_yoff;
            m_rigidbody.velocity = velocity;
        }
        else m_rigidbody.isKinematic = true;
    }

    public override float GetColliderRadiu()
    {
        if (m_collider == null) return 0;
        return m_collider.radius;
    }

    public override float GetColliderHeight()
    {
        if (m_collider == null) return 0;
        return m_collider.height;
    }

    public override Vector3 GetColliderCenter()
    {
        if (m_collider == null) return Vector3.zero;
        return m_collider.center;
    }

    public override void SetCollider(float hight, float radius, Vector3 center)
    {
        if (m_collider == null) return;

        m_collider.height = hight;
        m_collider.radius = radius;
        m_collider.center = center;
    }
    public override void ResetColliderSize() { }

    public override void OnColliderOtherRole(bool colOther){ }
    public override bool IsColliderOther() { return false; }
}
