/*
 * Sends a projectile along a parabolic arc toward the first enemy found in its forward direction,
 * or to a point straight ahead when none is found. The search reach comes from the length of the
 * drawn input and cannot go below the minimum distance. GetDisMax must run before GetTarget,
 * because the target search reads m_disMax. The arc is set up once in the constructor, and
 * OnUpdate adds the per-frame offset from ParabolicMove.
 */
using UnityEngine;

public class UFOParabolicTargetType : UFOBaseType
{
    Vector3 m_target;
    bool m_finish;
    float m_height;
    float m_tlen;

    float m_disDef;
    float m_disMin;
    float m_disMax;

    public UFOParabolicTargetType(UFO ufo)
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
        if (m_disDef < m_disMin)
        {
            m_disDef = m_disMin;
        }

        m_disMax = GetDisMax(ufo);
        m_target = GetTarget(ufo); ;
        m_target.y = ufo.transform.position.y;
        if (string.IsNullOrEmpty(ufo.m_ufoPrototype.m_bindBone) || !ufo.m_ufoPrototype.m_rotateFollowBone)
        {
            m_way = (m_target - ufo.transform.position).normalized;
        }
        float distance = Vector3.Distance(ufo.transform.position, m_target);
        m_tlen /= 24;// 时间是总帧*每帧秒
        float beginY = (ufo.transform.position - ufo.m_source.transform.position).y;
        m_ymove.PlaySpeed(distance, m_height, beginY, m_tlen, AccelerationMove.Type.FIX, m_way);
    }
    ParabolicMove m_ymove;
    float GetDisMax(UFO ufo)
    {
        // A missing input, or a drawn end at the origin, falls back to the default distance.
        // Otherwise, with a minimum of 5, a drawn length of 3 gives 5 and a length of 12 gives 12.
        if (ufo.m_inputInfo == null || ufo.m_inputInfo.drawBegin == Vector3.zero || ufo.m_inputInfo.drawEnd == Vector3.zero)
        {
            return m_disDef;
        }
        float dis = Vector3.Distance(ufo.m_inputInfo.drawEnd, ufo.m_inputInfo.drawBegin);
        if (dis > m_disMin)
        {
            return dis;
        }
        return m_disMin;
    }
    Vector3 GetTarget(UFO ufo)
    {
        // The search starts two units above the projectile and spans from the minimum distance to
        // the computed maximum.
        BaseRole target = ObjectHelp.GetDirEnemy(ufo.transform.position + Vector3.up * 2, ufo.transform.forward, m_disMin, m_disMax);
        if (target != null)
        {
            return target.transform.position;
        }
        return ufo.transform.position + ufo.transform.forward * m_disMax;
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
