/*
 * Flies a projectile forward from its source for a set time, then back toward the source,
 * following it if it moves, and reports destruction once it arrives. The state goes from toward,
 * to back, to end. The switch to back only recomputes the direction, and the return movement
 * starts the next frame. type[2] set to 1 keeps the return level at the projectile's current
 * height.
 */
using UnityEngine;

public class UFOTurnBackType : UFOBaseType
{
    Transform m_source;
    State m_state;
    float m_backTime;
    bool m_isBackSameY;

    enum State
    {
        end,
        toward,
        back,
    }
    public UFOTurnBackType(UFO ufo)
    {
        m_speed = 1;
        m_source = ufo.m_source.transform;
        //type[0]=8
        //type[1]=回来的延迟时间（单位毫秒）
        //type[2] 目标是否和当前Y一样高，1是 0否（默认）

        if (m_source == null)
        {
            Debuger.LogError("找不到飞出物创建者");
        }
        // type[1] is parsed without a check, and a value of 1500 gives 1.5 seconds outbound.
        m_backTime = int.Parse(ufo.m_ufoPrototype.type[1]) / 1000f;

        m_isBackSameY = false;
        int temp = 0;
        if (ufo.m_ufoPrototype.type.Length > 2 && int.TryParse(ufo.m_ufoPrototype.type[2], out temp))
        {
            m_isBackSameY = temp == 1 ? true : false;
        }
        m_speed = ufo.m_ufoPrototype.speed;
        m_way = ufo.transform.forward.normalized;
        m_state = State.toward; // 初始化飞出去状态
    }
    float m_speed;
    public override void OnUpdate()
    {
        if (m_state == State.end)
        {
            return;
        }
        if (m_state == State.toward)  // 飞出物向着前进方向飞行
        {
            // The elapsed time is measured from the UFO's PlayTime on the MainTime clock.
            if (MainTime.instance.timePass - m_ufo.PlayTime > m_backTime)  // 飞出去的时间超时
            {
                m_state = State.back; // 飞回状态
                if (m_isBackSameY)
                {
                    Vector3 pos = new Vector3(m_source.transform.position.x, m_ufo.transform.position.y, m_source.transform.position.z);
                    m_way = (pos - m_ufo.transform.position).normalized;
                }
                else
                {
                    m_way = (m_source.transform.position - m_ufo.transform.position).normalized;
                }
            }
            else
            {
                float nowDic = Time.deltaTime * m_ufo.m_ufoPrototype.speed;
                m_ufo.transform.position += m_way * nowDic;
            }
        }
        else if (m_state == State.back) // 飞出物向着玩家飞行
        {
            // A source transform that compares equal to null ends the flight at once.
            if (m_source == null)
            {
                m_state = State.end;
                return;
            }
            float dic = 0;
            if (m_isBackSameY)
            {
                dic = ObjectHelp.GetRoleDistance(m_ufo.transform.position, m_source.position); // 平面的长度
            }
            else
            {
                dic = Vector3.Distance(m_ufo.transform.position, m_source.position); // 空间的长度
            }
            float nowDic = Time.deltaTime * m_ufo.m_ufoPrototype.speed;  // 上次到这次的飞行长度
            // On arrival the projectile snaps to the source's full position, including its height
            // even in level mode, before ending.
            if (dic <= nowDic) // 飞到了玩家跟前
            {
                m_ufo.transform.position = m_source.position;
                m_state = State.end;
            }
            else
            {
                // The direction is recomputed every frame, so the projectile follows a moving
                // source.
                if (m_isBackSameY)
                {
                    Vector3 pos = new Vector3(m_source.transform.position.x, m_ufo.transform.position.y, m_source.transform.position.z);
                    m_way = (pos - m_ufo.transform.position).normalized;
                }
                else
                {
                    m_way = (m_source.transform.position - m_ufo.transform.position).normalized;
                }
                m_ufo.transform.position += m_way * nowDic;
            }
        }
    }
    public override bool IsDestroy()
    {
        return m_state == State.end;
    }
}
