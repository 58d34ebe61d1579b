/*
 * Flies straight, or turns once toward the target. Without a target, or when the target is the
 * source, it moves at prototype speed per Time.deltaTime. Otherwise, after a start delay it turns
 * yaw at a fixed rate in a chosen direction until the target bearing falls within one step or a
 * timeout passes, then flies straight. type[1] to type[7] supply turn rate, delay frames, touch
 * time, the three phase speeds and the timeout, each with a default.
 */
using UnityEngine;

public class UFOTurnSingleType : UFOBaseTouchDestroyType
{
    bool m_finish;
    Transform m_tran; // 自身
    Transform m_targetTran; // 目标，为空时直行。
    float m_stageStartTime; // 阶段开始时间。
    float m_turnSpeed; // 转弯速度（角度每秒）
    int m_startFrame; // 开始帧数（如果p参数填0，则帧数从飞出物播放开始算），>0时等待x帧后开始转向。
    float m_startEuler; // 开始播放时的朝向角度
    float m_speedBegin; // 转弯前速度
    float m_speedTurn; // 转弯速度
    float m_speedEnd; // 转弯结束后速度
    float m_turnTime; // 最大转弯时间（超时后停止转弯）
    bool m_turnBegin; // 开始转弯（用于判断是否是刚转过180度，此时由于目标点会突变，不能用目标点来判断）
    bool m_turnOver; // 转弯结束（目标点则用开始点，此值为true）
    int m_sign; // 左转右转标志（左转为正、右转为负）

    public override void OnInit()
    {
        m_finish = false;
        m_tran = m_ufo.transform;
        m_stageStartTime = MainTime.instance.timePass;
        m_targetTran = m_ufo.m_target != null && m_ufo.m_target != m_ufo.m_source ? m_ufo.m_target.transform : null;
        m_startEuler = -1f;
        m_turnBegin = false;
        m_turnOver = false;
        m_sign = 1;

        // type[1] is the turn rate in degrees per second; it defaults to 10 when missing or
        // unparsable.
        if (m_ufo.m_ufoPrototype.type.Length < 2 || !float.TryParse(m_ufo.m_ufoPrototype.type[1], out m_turnSpeed))
        {
            m_turnSpeed = 10f; // 默认值10度每秒（10秒转一圈）。
        }
        if (m_ufo.m_ufoPrototype.type.Length < 3 || !int.TryParse(m_ufo.m_ufoPrototype.type[2], out m_startFrame))
        {
            m_startFrame = 0; // 默认值为0帧（无须等待）。
        }
        float touchTime;
        if (m_ufo.m_ufoPrototype.type.Length < 4 || !float.TryParse(m_ufo.m_ufoPrototype.type[3], out touchTime))
        {
            touchTime = -1f; // 默认值为-1时表示无碰撞点。
        }
        // 第5个参数为转弯前的速度，第6个参数为转弯中的速度，第7个参数为转弯后的速度。

        if (m_ufo.m_ufoPrototype.type.Length < 5 || !float.TryParse(m_ufo.m_ufoPrototype.type[4], out m_speedBegin))
        {
            m_speedBegin = m_ufo.m_ufoPrototype.speed;
        }
        if (m_ufo.m_ufoPrototype.type.Length < 6 || !float.TryParse(m_ufo.m_ufoPrototype.type[5], out m_speedTurn))
        {
            m_speedTurn = m_ufo.m_ufoPrototype.speed;
        }
        if (m_ufo.m_ufoPrototype.type.Length < 7 || !float.TryParse(m_ufo.m_ufoPrototype.type[6], out m_speedEnd))
        {
            m_speedEnd = m_ufo.m_ufoPrototype.speed;
        }
        if (m_ufo.m_ufoPrototype.type.Length < 8 || !float.TryParse(m_ufo.m_ufoPrototype.type[7], out m_turnTime))
        {
            m_turnTime = -1f;
        }

        // touchTime is passed on as -1 when type[3] is absent or unparsable.
        SetDelayTime(touchTime);
    }

    // 防止出现负角度或大于360度的角度。
    float Cut360(float val)
    {
        // Example: 370 gives 10 and -30 gives 330; values from 0 to 360 come back unchanged.
        if (val > 360f)
        {
            return val % 360f;
        }
        if (val < 0f)
        {
            return 360f + val % 360f;
        }
        return val;
    }

    // 判断val图处于begin-end之间。
    bool IsIn(float begin, float end, float val)
    {
        // 判断是向左转还是向右转。
        float a = Cut360(m_sign == 1 ? begin : end);
        // The arc always runs from a up to b in increasing degrees. With sign -1 the ends swap,
        // and a wrap past 0 is handled by adding 360. Example: sign 1, begin 350, end 10, val 5
        // gives a 350, b 370, and val plus 360 is 365, which is inside.
        float b = Cut360(m_sign == 1 ? end : begin);
        val = Cut360(val);
        if (a > b)
        {
            b += 360f;
        }
        return (val >= a && val <= b) || (val + 360f >= a && val + 360f <= b);
    }

    // 获取转弯方式。
    // from from朝to角度转弯。
    // return 返回左转或右转。
    int GetTurnSign(float from, float to)
    {
        // A difference that is a multiple of 180 means the same or the opposite heading, where the
        // cross product gives no direction, so the side is picked at random.
        if ((from - to) % 180f == 0)
        {
            return Random.Range(0, 2) == 0 ? 1 : -1;
        }
        else
        {
            Vector3 v1 = Quaternion.Euler(0, from, 0) * Vector3.forward;
            Vector3 v2 = Quaternion.Euler(0, to, 0) * Vector3.forward;
            // A positive y means yaw increases toward the target; for example, from 0 to 90
            // returns 1.
            return Vector3.Cross(v1, v2).y > 0 ? 1 : -1;
        }
    }

    public override void OnUpdate()
    {
        // This branch uses Time.deltaTime and prototype speed, not MainTime or the phase speeds.
        if (m_targetTran == null)
        {
            m_ufo.transform.position += m_tran.forward * Time.deltaTime * m_ufo.m_ufoPrototype.speed;
            return;
        }
        // 检测转弯是否开始。
        float nowTime = MainTime.instance.timePass;
        // Turning starts startFrame/24 seconds after OnInit; for example, 12 frames means 0.5 s.
        if ((nowTime > (m_stageStartTime + m_startFrame / 24f)) && m_targetTran != null && !m_turnOver)
        {
            Vector3 eular = m_tran.eulerAngles;
            // -1 marks the first turning frame, when the start heading and turn side are fixed
            // once.
            if (m_startEuler == -1)
            {
                m_startEuler = Cut360(eular.y);
                m_sign = GetTurnSign(m_startEuler, Cut360(Quaternion.LookRotation(m_targetTran.position - m_tran.position).eulerAngles.y));
                m_turnBegin = true;
            }

            float from = eular.y;
            // 根据转向速度获取转弯结束时角度。
            float toBase = Cut360(from + m_sign * m_turnSpeed * MainTime.instance.timeDelta);
            // 目标角度。
            float toLook = Cut360(Quaternion.LookRotation(m_targetTran.position - m_tran.position).eulerAngles.y);
            // When the target bearing lies within this step's arc, the heading snaps to it and
            // turning ends.
            if (IsIn(from, toBase, toLook)) // 如果目标在要转的角度范围内，则目标角度为最终角度。
            {
                m_turnOver = true;
                toBase = toLook;
            }
            else if (!m_turnBegin && IsIn(from, toBase, m_startEuler)) // 如果转向正好转回原方向，则结束。
            {
                m_turnOver = true;
            }
            else if (m_turnTime != -1 && nowTime > m_stageStartTime + m_turnTime) // 如果超时则结束。
            {
                m_turnOver = true;
            }
            // Only yaw changes; pitch and roll are kept from the current rotation.
            eular.y = toBase;
            m_tran.rotation = Quaternion.Euler(eular);
        }
        // Speed follows the phase: after the turn, during it, or before it starts.
        if (m_turnOver)
        {
            m_tran.position += m_tran.forward * m_speedEnd * MainTime.instance.timeDelta;
        }
        else if (m_turnBegin)
        {
            m_tran.position += m_tran.forward * m_speedTurn * MainTime.instance.timeDelta;
        }
        else
        {
            m_tran.position += m_tran.forward * m_speedBegin * MainTime.instance.timeDelta;
        }
    }

    public override bool IsDestroy()
    {
        return m_finish || IsDestroyByTouch();
    }
}
