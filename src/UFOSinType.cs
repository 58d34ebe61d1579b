/*
 * Moves a projectile forward at the prototype speed while swinging it sideways along a sine wave,
 * and leaves destruction to the base touch rule. OnInit fixes the forward and sideways axes and
 * the start time. Each OnUpdate adds the forward step plus the change in the sine offset since the
 * previous frame, so the total sideways offset equals the amplitude times the sine of the elapsed
 * time.
 */
using UnityEngine;

public class UFOSinType : UFOBaseTouchDestroyType
{
    float m_cycle;
    float m_maxDis;

    Vector3 m_forwardDir;
    Vector3 m_leftDir;
    float m_startTime;
    float m_lastDelta;

    public UFOSinType()
    {
    }
    public override void OnInit()
    {
        m_way = m_ufo.transform.forward;
        if (m_ufo.m_ufoPrototype.type.Length < 2 || !float.TryParse(m_ufo.m_ufoPrototype.type[1], out m_cycle))
        {
            m_cycle = 1;
        }
        if (m_ufo.m_ufoPrototype.type.Length < 3 || !float.TryParse(m_ufo.m_ufoPrototype.type[2], out m_maxDis))
        {
            m_maxDis = 5;
        }
        float time;
        if (m_ufo.m_ufoPrototype.type.Length < 4 || !float.TryParse(m_ufo.m_ufoPrototype.type[3], out time))
        {
            time = -1;
        }
        float isAngleEnemy;
        if (m_ufo.m_ufoPrototype.type.Length < 5 || !float.TryParse(m_ufo.m_ufoPrototype.type[4], out isAngleEnemy))
        {
            isAngleEnemy = 0;
        }
        SetDelayTime(time);

        if (isAngleEnemy != 0)
        {
            BaseRole target = ObjectHelp.GetClosestAngleEnemy(m_ufo.m_source, m_ufo.transform.position, m_way, 5, 100, (int)isAngleEnemy);
            if (target != null)
            {
                m_way = target.transform.position - m_ufo.transform.position; m_way.y = 0; m_way = m_way.normalized;
            }
        }

        m_forwardDir = m_way;
        m_leftDir = Quaternion.Euler(0, 90, 0) * m_forwardDir;
        m_startTime = MainTime.instance.timePass;   // 开始时间
        m_lastDelta = 0;
    }
    // 逻辑2D
    public override void OnUpdate()
    {
        float delta = MainTime.instance.timePass - m_startTime; // 中间时间段

        // The period is m_cycle seconds and the amplitude is m_maxDis. With a cycle of 1 and a
        // maxDis of 5, the projectile sits 5 units to the side after 0.25 s and is back at 0 by
        // 0.5 s.
        m_ufo.transform.position += m_way * Time.deltaTime * m_ufo.m_ufoPrototype.speed
            + m_leftDir * m_maxDis * (Mathf.Sin(delta / m_cycle * 2 * Mathf.PI) - Mathf.Sin(m_lastDelta / m_cycle * 2 * Mathf.PI));

        m_lastDelta = delta;
    }
    public override bool IsDestroy()
    {
        return IsDestroyByTouch();
    }
}
