/*
 * Launches a projectile on a parabolic arc toward a point picked at construction, then moves it
 * each frame by the offset that ParabolicMove returns. The constructor reads the arc height, the
 * duration in frames and three distances from the prototype's type fields. It then picks the
 * target through GetTarget and starts the arc, and OnUpdate only applies the per-frame offsets.
 * When GetTarget falls back to a point straight ahead, m_finish is set, the arc is never started
 * and IsDestroy reports true at once.
 */
using UnityEngine;

public class UFOParabolicAutoType : UFOBaseType
{
    Vector3 m_target;
    bool m_finish;
    float m_height;
    float m_tlen;

    float m_disDef;
    float m_disMin;
    float m_disMax;

    /// <summary>
    /// A type[6] of 0 aims at an enemy found by ObjectHelp.GetRiskEnemy; any other value aims at a
    /// random point between the minimum and maximum distance from the source.
    /// </summary>
    int m_targetType;

    public UFOParabolicAutoType(UFO ufo)
    {
        m_ymove = new ParabolicMove();

        string[] data = ufo.m_ufoPrototype.type;
        if (data.Length < 2 || !float.TryParse(data[1], out m_height))
        {
            m_height = 5;
        }
        if (data.Length < 3 || !float.TryParse(data[2], out m_tlen))
        {
            m_tlen = 20;
        }
        if (data.Length < 4 || !float.TryParse(data[3], out m_disDef))
        {
            m_disDef = 8;
        }
        if (data.Length < 5 || !float.TryParse(data[4], out m_disMin))
        {
            m_disMin = 5;
        }
        if (data.Length < 6 || !float.TryParse(data[5], out m_disMax))
        {
            m_disMax = 20;
        }
        if (data.Length < 7 || !int.TryParse(data[6], out m_targetType))
        {
            m_targetType = 0;
        }
        // The clamps keep the range ordered: a minimum of 10, a maximum of 6 and a default of 4
        // become a maximum of 10 and a default of 10.
        if (m_disMax < m_disMin)
        {
            m_disMax = m_disMin;
        }
        if (m_disDef < m_disMin)
        {
            m_disDef = m_disMin;
        }

        m_target = GetTarget(ufo);

        if (m_finish)
        {
            return;
        }
        m_target.y = ufo.transform.position.y;
        if (string.IsNullOrEmpty(ufo.m_ufoPrototype.m_bindBone) || !ufo.m_ufoPrototype.m_rotateFollowBone)
        {
            m_way = (m_target - ufo.transform.position).normalized;
            ufo.m_rotation = Quaternion.LookRotation(m_way);
        }
        float distance = Vector3.Distance(ufo.transform.position, m_target);
        // Converts frames to seconds at 24 per second, so the default of 20 becomes about 0.83.
        m_tlen /= 24;// 时间是总帧*每帧秒
        float beginY = (ufo.transform.position - ufo.m_source.transform.position).y;
        m_ymove.PlaySpeed(distance, m_height, beginY, m_tlen, AccelerationMove.Type.FIX, m_way);
    }
    ParabolicMove m_ymove;
    Vector3 GetTarget(UFO ufo)
    {
        // The target search only runs when the UFO's target is its own source; otherwise the given
        // target's position is used.
        if (ufo.m_source == ufo.m_target)
        {
            if (m_targetType == 0)
            {
                BaseRole target = ObjectHelp.GetRiskEnemy(ufo.m_source, m_disMin, m_disMax);
                if (target != null)
                {
                    return target.transform.position;
                }
            }
            else
            {
                return ObjectHelp.GetRandomPosDis(ufo.m_source.transform.position, m_disMin, m_disMax);
            }
        }
        else if (ufo.m_target != null)
        {
            return ufo.m_target.transform.position;
        }
        // Reached when no target is found, which marks the projectile finished before any arc is
        // set up.
        m_finish = true;
        return ufo.transform.position + ufo.transform.forward * m_disDef;
    }
    public override void OnUpdate()
    {
        if (m_finish)
        {
            return;
        }
        if (m_ymove != null)
        {
            m_ufo.transform.position += m_ymove.UpdateMove();
        }
    }
    public override bool IsDestroy()
    {
        return m_finish;
    }
}
