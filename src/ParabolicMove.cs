/*
 * Produces a jump arc, optionally followed by smaller bounces, as per-update displacement vectors
 * built from three AccelerationMove instances: one horizontal mover plus a rising and a falling
 * vertical mover. PlaySpeed splits a given duration evenly between rise and fall, while
 * PlayPhysicSpeed derives both times from a constant gravity. UpdateMove sums the movers' outputs,
 * moving from the rise to the fall, and when the arc ends it either starts a bounce through
 * PlayReBound or marks the motion finished. Callers start a motion with one of the two Play
 * methods and then call UpdateMove each frame until IsFinish returns true.
 */
using System;
using UnityEngine;

public class ParabolicMove
{
    /// <summary>
    /// Gravity in units per second squared, scaled by gmul, for the fall-time formula in
    /// GetYoffTime.
    /// </summary>
    private const float G = 40f;
    /// <summary>
    /// Each bounce covers 1/8 of the previous arc's horizontal and fall distance.
    /// </summary>
    private const float REBOUND_MUL = 8f;
    

    private float m_xoff;
    /// <summary>
    /// Fall distance of the current arc (rise height plus end offset); also the size that bounces
    /// are scaled from.
    /// </summary>
    private float m_yoff;
    private Vector3 m_forward;
    private bool m_isNeedRebound;

    private AccelerationMove m_xmove = new AccelerationMove();
    private AccelerationMove m_yrise = new AccelerationMove();
    private AccelerationMove m_ydown = new AccelerationMove();
    /// <summary>
    /// True before any Play call and after the final arc, including bounces, has ended.
    /// </summary>
    private bool m_finish = true;

    public bool IsFloat()
    {
        return m_yoff > 0;
    }

    /// <summary>
    /// 计算抛物线位移参数,速度运动
    /// </summary>
    /// <param name="xlen">x方向向前位移</param>
    /// <param name="ylen">y为方向向前位移</param>
    /// <param name="yoff">终点与起点y差段</param>
    /// <param name="time">运动时间</param>
    /// <param name="type">x方向运动方式, Fix匀速,Up加速,Down减速,UpDown先加速后减速</param>
    /// <param name="forward">x方向前进方向</param>
    /// <param name="isNeedRebound">是否需要落地反弹</param>
    public void PlaySpeed(float xlen, float ylen, float yoff, float time, AccelerationMove.Type type, Vector3 forward, bool isNeedRebound = false)
    {
        m_xmove.PlaySpeed(xlen, time, type, forward);
        // Rise decelerates upward and fall accelerates downward, each taking half the time, which
        // gives a parabola-like curve.
        m_yrise.PlaySpeed(ylen, time / 2f, AccelerationMove.Type.DOWN, Vector3.up);
        m_ydown.PlaySpeed(ylen + yoff, time / 2f, AccelerationMove.Type.UP, Vector3.down);
        m_finish = false;
        m_xoff = xlen;
        m_yoff = ylen + yoff;
        m_forward = forward;
        m_isNeedRebound = isNeedRebound;
    }

    /// <summary>
    /// 按G重力加速度运动
    /// </summary>
    public float PlayPhysicSpeed(float xlen, float ylen, float yoff, Vector3 forward, bool isNeedRebound = false, float gmul = 1f)
    {
        // For ylen 5 with gmul 1 the rise takes sqrt(2 * 5 / 40) = 0.5 s; a fall of ylen + yoff =
        // 10 takes sqrt(0.5), about 0.71 s, and the horizontal move spans both at constant speed.
        float yriseTime = GetYoffTime(ylen, gmul);
        float ydownTime = GetYoffTime(ylen + yoff, gmul);
        m_xmove.PlaySpeed(xlen, yriseTime + ydownTime, AccelerationMove.Type.FIX, forward);
        m_yrise.PlaySpeed(ylen, yriseTime, AccelerationMove.Type.DOWN, Vector3.up);
        m_ydown.PlaySpeed(ylen + yoff, ydownTime, AccelerationMove.Type.UP, Vector3.down);
        m_finish = false;
        m_xoff = xlen;
        m_yoff = ylen + yoff;
        m_forward = forward;
        m_isNeedRebound = isNeedRebound;
        return yriseTime + ydownTime;
    }

    public bool PlayReBound()
    {
        // 开始反弹
        if (m_isNeedRebound == false)
            return false;
        // Bounces only follow arcs that fell more than 3 units. A 40-unit fall bounces 5 high,
        // which bounces again 0.625 high, and then stops.
        if (m_yoff > 3)
        {
            var xlen = m_xoff / REBOUND_MUL;
            var ylen = m_yoff / REBOUND_MUL;
            if (ylen < 0.1f)
                return false;
            // The bounce ends at the height it started from and keeps the rebound flag, so
            // PlayReBound may chain another one.
            PlayPhysicSpeed(xlen, ylen, 0, m_forward, m_isNeedRebound);
            return true;
        }
        return false;
    }

    public static float GetYoffTime(float yoff, float gmul)
    {
        // A negative distance gives zero time, so that mover takes no part.
        if (yoff < 0f)
            return 0f;
        else
        {
            // Time to cover a height from rest under constant acceleration: t = sqrt(2h / g).
            return Mathf.Sqrt(2f * yoff / (G * gmul));
        }
    }

    public Vector3 UpdateMove()
    {
        // The arc ends when both the horizontal and the falling movers are done; the rise is over
        // by then, since the fall starts only after it.
        if(m_xmove.IsFinish() && m_ydown.IsFinish())
        {
            if (PlayReBound() == false)
                m_finish = true;
            // The frame that ends an arc or starts a bounce adds no displacement.
            return Vector3.zero;
        }

        var vx = m_xmove.UpdateMove();

        Vector3 vy;
        if(m_yrise.IsFinish())
        {
            vy = m_ydown.UpdateMove();
        }
        else
        {
            vy = m_yrise.UpdateMove();
            if(m_yrise.IsFinish())
            {
                // On the update where the rise ends, the fall is also stepped, so that update
                // moves on both.
                vy += m_ydown.UpdateMove();
            }
        }
        return vx + vy;
    }

    public bool IsFinishRise()
    {
        return m_yrise.IsFinish();
    }

    public bool IsFinishDown()
    {
        return m_ydown.IsFinish();
    }

	public bool IsFinish()
	{
		return m_finish;
	}
}
