/*
 * Places a projectile at a random point around a target position and sends it toward that position
 * at the prototype speed. type[3] chooses the target position: 1 is the skill point, 2 is the
 * UFO's target position, and anything else is a role found by FindTarget. Up to 50 random spots
 * between the type[1] and type[2] distances are tried. The first spot for which
 * ObjectHelp.GetTerrainY does not return float.MinValue is kept, or else the last one tried.
 */
using UnityEngine;

public class UFOTargetRandomType : UFOBaseType
{
    Vector3 m_begin, m_may;
    Vector3 m_targetPos = Vector3.zero;
    public UFOTargetRandomType(UFO ufo)
    {
        float minDis;
        if (ufo.m_ufoPrototype.type.Length < 2 || !float.TryParse(ufo.m_ufoPrototype.type[1], out minDis))
        {
            minDis = 5;
        }
        float maxDis;
        if (ufo.m_ufoPrototype.type.Length < 3 || !float.TryParse(ufo.m_ufoPrototype.type[2], out maxDis))
        {
            maxDis = 30;
        }
        int targetPos;
        if (ufo.m_ufoPrototype.type.Length < 4 || !int.TryParse(ufo.m_ufoPrototype.type[3], out targetPos))
        {
            targetPos = 0;
        }
        if (targetPos == 1)
        {
            m_targetPos = ufo.m_skill.m_skillPoint;
        }
        else if (targetPos == 2)
        {
            m_targetPos = ufo.m_targetPos;
        }
        else
        {
            Transform target = FindTarget(ufo);
            if (target == null)
            {
                // When no target is found, m_targetPos stays zero, the projectile is not
                // repositioned, and OnUpdate does not move it.
                return;
            }
            m_targetPos = target.position;
        }
        for (int i = 0; i < 50; i++)
        {
            Quaternion rotate = Quaternion.Euler(0, Random.Range(0f, 359f), 0) * Quaternion.Euler(Vector3.forward);
            m_begin = m_targetPos + rotate * Vector3.forward * UnityEngine.Random.Range(minDis, maxDis);
            if (ObjectHelp.GetTerrainY(m_begin) != float.MinValue)
            {
                break;
            }
        }
        m_way = m_targetPos - m_begin;
        ufo.gameObject.transform.position = m_begin + Vector3.up * ufo.m_ufoPrototype.position.y;
        ufo.gameObject.transform.forward = m_way;
        ufo.m_rotation = ufo.gameObject.transform.rotation;
    }
    Transform FindTarget(UFO ufo)
    {
        BaseRole target = null;
        // Targets are tried in order: the closest enemy when the source's m_isMe is set, then
        // m_hartred.GetTarget, then m_hartred.FindTarget.
        if (ufo.m_source.m_isMe)
        {
            target = ObjectHelp.GetClosestEnemy(ufo.m_source);
            if (target != null)
            {
                return target.transform;
            }
        }
        target = ufo.m_source.m_hartred.GetTarget();
        if (target != null)
        {
            return target.transform;
        }
        target = ufo.m_source.m_hartred.FindTarget();
        if (target != null)
        {
            return target.transform;
        }
        return null;
    }
    public override void OnUpdate()
    {
        // A target position at the exact origin is also treated as having no target.
        if (m_targetPos == Vector3.zero)
        {
            return;
        }
        m_ufo.transform.position += m_way * Time.deltaTime * m_ufo.m_ufoPrototype.speed;
    }
    public override bool IsDestroy()
    {
        return false;
    }
}
