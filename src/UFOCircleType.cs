/*
 * Moves a projectile in a horizontal orbit around a centre that follows its target, or a fixed
 * target position when there is no target. Each tick it spirals in or out until it sits within
 * half a unit of the configured radius. The prototype's type entries supply the radius, angular
 * speed, approach speed, destroy delay and an optional angle. When the angle is nonzero it is
 * passed to ObjectHelp.GetClosestAngleEnemy to re-aim m_way. Destruction comes from the base
 * class, counted from the first role touch.
 */
using UnityEngine;

public class UFOCircleType : UFOBaseTouchDestroyType
{
    float m_circleRadius = 1;

    float m_angleSpeed = 1;

    float m_closeSpeed = 1;

    float m_delayTime;
    Vector3 m_cirlePoint = Vector3.zero;
    Vector3 m_closeMovement = Vector3.zero;
    Vector3 m_angleMovement = Vector3.zero;

    float m_angle;
    float m_startTime;
    public override void OnInit()
    {
        string[] types = m_ufo.m_ufoPrototype.type;
        m_circleRadius = 1;
        // The default is set first, and an absent entry keeps it. An entry that is present but
        // cannot be parsed makes TryParse write 0 instead.
        if (types.Length > 1) float.TryParse(types[1], out m_circleRadius);
        m_angleSpeed = 1;
        if (types.Length > 2) float.TryParse(types[2], out m_angleSpeed);
        m_closeSpeed = 1;
        if (types.Length > 3) float.TryParse(types[3], out m_closeSpeed);
		// A delay of -1 means the projectile is never destroyed by touch. Any other value is in
		// milliseconds, so SetDelayTime turns 500 into 0.5 seconds.
		m_delayTime = -1;
		if (types.Length > 4) float.TryParse(types[4], out m_delayTime);
        m_angle = 0;
        if (types.Length > 5) float.TryParse(types[5], out m_angle);

        SetDelayTime (m_delayTime);
		if (m_angle != 0)
		{
			// When a nonzero angle is given and an enemy is found, m_way is re-aimed flat (y set
			// to zero) toward that enemy and normalized.
			var  role = ObjectHelp.GetClosestAngleEnemy(m_ufo.m_source, m_ufo.transform.position, m_way, 5.0f, 100 , (int)m_angle,null);
			if(role !=null)
			{
				m_way = role.transform.position-m_ufo.transform.position;
				m_way.y = 0;
				m_way = m_way.normalized;
			}
		}
        // m_startTime holds the time of the previous tick and serves as the baseline for each
        // frame's delta.
        m_startTime = MainTime.instance.timePass;
        m_cirlePoint = GetCirclePoint();
    }

    Vector3 GetCirclePoint()
    {
        if (m_ufo == null)
            return Vector3.zero;
        if (m_ufo.m_target != null && m_ufo.m_target.transform != null)
            return m_ufo.m_target.transform.position;
        return m_ufo.m_targetPos;
    }

    Vector3 GetTargetForward()
    {
        if(m_ufo != null && m_ufo.m_target != null&& m_ufo.m_target.transform != null)
            return m_ufo.m_target.transform.TransformDirection(Vector3.forward).normalized;
        return Vector3.forward ;
    }
    public override void OnUpdate()
    {
        m_cirlePoint = GetCirclePoint();
        // Flattening the centre to the projectile's own height keeps both the rotation and the
        // distance check horizontal.
        m_cirlePoint.y = m_ufo.transform.position.y;
        // tf is the time since the last tick. m_startTime is reset right after so the next tick
        // measures only its own frame.
        float tf = MainTime.instance.timePass - m_startTime;
        m_startTime = MainTime.instance.timePass;
        // RotateAround takes degrees, so m_angleSpeed is in degrees per second: 90 with tf 0.1
        // turns 9 degrees.
        m_ufo.transform.RotateAround(m_cirlePoint, Vector3.up, m_angleSpeed * tf);
        float distance = ObjectHelp.GetRoleDistance(m_ufo.transform.position, m_cirlePoint);
        // Exactly on the centre there is no radial direction, so it steps along the target's
        // forward instead, or world forward when there is no target.
        if (distance == 0)
        {
            m_closeMovement = GetTargetForward();
            m_ufo.transform.position += m_closeMovement * m_closeSpeed * tf;
        }
        else if (Mathf.Abs(distance - m_circleRadius) > 0.5f)
        {
            if (distance > m_circleRadius)
            {
                m_closeMovement = (m_cirlePoint - m_ufo.transform.position).normalized;
            }
            else
            {
                m_closeMovement = (m_ufo.transform.position - m_cirlePoint).normalized;
            }
            Vector3 mo = m_closeMovement * m_closeSpeed * tf;
            m_ufo.transform.position += mo;
        }
    }
    /// <summary>
    /// UFO 是否判读死亡
    /// </summary>
    /// <returns></returns>
    public override bool IsDestroy()
    {
        return IsDestroyByTouch();
    }
}
