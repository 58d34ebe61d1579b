/*
 * A bouncing projectile flies straight until it touches a role. On each hit it plays an event
 * group on that role, then aims at another enemy within range, preferring enemies not hit yet, up
 * to a maximum number of hits. After a hit it waits for the stay time with its collider off, then
 * homes onto the chosen target and registers the next hit on arrival. Reaching the limit, finding
 * no candidate, or losing its target after a hit sets the count to the maximum, which IsDestroy
 * reports.
 */
using UnityEngine;
using System.Collections.Generic;

public  class UFOEjectionType : UFOBaseType
{
    //飞出物反弹类型
    float m_fireMaxDistance;
    int m_fireMaxCnt;
    string m_eventGrounpid;
    int m_fireCurCnt;
    float m_touchStayTime = 0.1f;
    float m_lastTouchTime;
    Vector3 m_way;
    float m_speed;
    float m_afterHitSpeed;
    BaseRole m_target;
    List<BaseRole> m_hitRoles = new List<BaseRole>();

    public override void OnInit()
    {
        var param = m_ufo.m_ufoPrototype.type;
        // Both speeds start at the prototype speed, and entry 5 can override the speed used after
        // hits.
        m_afterHitSpeed = m_speed = m_ufo.m_ufoPrototype.speed;
        // At least five entries are needed: 1 bounce range, 2 maximum hits, 3 event group id, 4
        // stay time in seconds. If the maximum count stays 0, IsDestroy is true at once.
        if (param.Length >= 5)
        {
            float.TryParse(param[1], out m_fireMaxDistance);
            int.TryParse(param[2], out m_fireMaxCnt);
            m_eventGrounpid = param[3];
            float.TryParse(param[4], out m_touchStayTime);
            if (param.Length > 5)
            {
                float.TryParse(param[5], out m_afterHitSpeed);
            }
        }
        else
        {
            Debuger.LogError("飞出物反弹类型参数个数不对 id" + m_ufo.m_ufoPrototype.id);
        }
        m_hitRoles.Clear();
        m_fireCurCnt = 0;
        m_target = null;
        // Until the first hit it flies along the projectile's own forward direction.
        m_way = m_ufo.transform.forward;
        SetCollider(true);
    }
    //发出
    private void FireToRole(BaseRole role)
    {
        m_target = role;
        m_way = role.transform.position - m_ufo.transform.position;
        m_way.y = 0;
        m_way.Normalize();
        m_speed = m_afterHitSpeed;
    }
    bool IsStay()
    {
        // With a stay time of 0.1 and a touch at 5.00, ticks and touches are ignored until 5.10.
        return MainTime.instance.timePass - m_lastTouchTime < m_touchStayTime;
    }
    public override void OnUpdate()
    {
        if (m_target == null || m_target.transform == null)
        {
            m_ufo.transform.position += m_way * Time.deltaTime * m_speed;
            // Lost its target after a hit, so it ends instead of flying on.
            if (m_fireCurCnt > 0)
            {
                Finish();
            }
        }
        else
        {
            if (IsStay())
                return;
            SetCollider(true);
            var endPos = m_target.transform.position;
            endPos.y = m_ufo.transform.position.y;
            float d1 = ObjectHelp.GetRoleDistance(m_ufo.transform.position, endPos);
            var dim = Time.deltaTime * m_speed;
            Vector3 way = endPos - m_ufo.transform.position;
            way.y = 0;
            way.Normalize();
            // It lands when this tick's step would reach the target: speed 10 and dt 0.02 give a
            // step of 0.2, so a distance of 0.15 lands and hits.
            if (d1 <= dim)
            {
                m_ufo.transform.position = endPos;
                SetTouch(m_target);
            }
            else
            {
                m_ufo.transform.position += way * dim;
            }
        }
    }

    private void SetCollider(bool enable)
    {
        if (m_ufo.collider != null)
            m_ufo.collider.enabled = enable;
    }

    private void SetTouch(BaseRole role)
    {
        if (role != null)
        {
            SetCollider(false);
            m_lastTouchTime = MainTime.instance.timePass;
            m_ufo.SetNoDestroyByTime();
            m_fireCurCnt++;
            m_hitRoles.Add(role);
            EventManage.TargetPlayEventGroup(m_ufo.m_skill, role, m_eventGrounpid);
            var enemies = ObjectHelp.GetEnemy(m_ufo.m_source, true);
            var notHit = new List<BaseRole>();
            var onceHit = new List<BaseRole>();
            Vector3 ufoPos = m_ufo.transform.position;
            foreach (var item in enemies)
            {
                var endPos = item.transform.position;
                // The projectile's height is set to each enemy's height, so only the horizontal
                // gap is measured.
                ufoPos.y = endPos.y;
                float d1 = Vector3.Distance(item.transform.position, ufoPos);
                // The role just hit is never chosen as the next target.
                if (d1 <= m_fireMaxDistance && role != item)
                {
                    if (!m_hitRoles.Contains(item))
                        notHit.Add(item);
                    else
                    {
                        onceHit.Add(item);
                    }
                }

            }
            // This is checked after the increment, so a maximum of 3 finishes on the third hit.
            if (m_fireCurCnt < m_fireMaxCnt)
            {
                if (notHit.Count != 0)
                {
                    role = notHit[UnityEngine.Random.Range(0, notHit.Count)];
                    FireToRole(role);
                    return;
                }
                else if (onceHit.Count != 0)
                {
                    role = onceHit[UnityEngine.Random.Range(0, onceHit.Count)];
                    FireToRole(role);
                    return;
                }
            }
        }
        // This is reached for a null role, at the hit limit, or when no enemy is in range.
        Finish();
    }

    private void Finish()
    {
        // Setting the count to the maximum is what makes IsDestroy return true.
        m_fireCurCnt = m_fireMaxCnt;
        m_target = null;
    }
    public override void OnTouchRole(BaseRole role)
    {
        if (IsStay())
            return;
        // The first touch from any role starts the chain; after that only the current target
        // counts.
        if (m_fireCurCnt == 0)
        {
            SetTouch(role);
        }
        else if (role == m_target)
        {
            SetTouch(role);
        }
    }

    public override bool IsDestroy()
    {
        return m_fireCurCnt >= m_fireMaxCnt;
    }
}
