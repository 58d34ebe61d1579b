/*
 * Applies knockback-style hit movement to a target. The constructor picks the controller name, and
 * OnCreate parses distance, time, ground time and height from a '|' string. effectImpl maps the
 * name to a movement type and animation, then hands everything to HurtMoveEvent.Play. HandelJifei
 * lets buffs on the target soften the launch case.
 */
using System;
using UnityEngine;

public class BeatbackEvent : BaseEvent
{
    private string m_ctrlName;
    private float m_movelen;
    private float m_heightlen;
    private float m_moveTime;
    /// <summary>
    /// Stays 0 when the parameter string has fewer than three parts.
    /// </summary>
    private float groundTime = 0f;

    public BeatbackEvent(string ctrlName)
    {
        this.m_ctrlName = ctrlName;
    }

    public override bool OnCreate(string param)
    {
        // Layout is movelen|moveTime|groundTime|heightlen; the first is required, the next two
        // must parse if present, and heightlen is read leniently.
        string[] p = param.Split('|');
        int idx = 0;
        if (!float.TryParse(p[idx++], out m_movelen))
        {
            LogEventError(string.Empty);
            return false;
        }
        if (p.Length > idx)
        {
            if (!float.TryParse(p[idx++], out m_moveTime))
            {
                LogEventError(string.Empty);
                return false;
            }
        }
        if (p.Length > idx)
        {
            if (!float.TryParse(p[idx++], out groundTime))
            {
                LogEventError(string.Empty);
                return false;
            }
        }
        if (p.Length > idx)
        {
            float.TryParse(p[idx++], out m_heightlen);
        }
        return true;
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        if (target == null || target.transform == null)
        {
            return false;
        }

        int move_method = 1;
        string ani_name = string.Empty;
        float ani_speed = 1.0f;
        float up_height = m_heightlen;
        float move_dis = m_movelen;
        // Working copies, so per-target changes below never alter the parsed fields that later
        // effects reuse.
        float move_time = m_moveTime;
        if (this.m_ctrlName == "击退")
        {
            move_method = 2;
            ani_name = target.baseController.GetAniCtrl().BEIJI;
        }
        else if (this.m_ctrlName == "击进")
        {
            // Negating the distance moves the target the opposite way to the 击退 case, with the
            // same animation.
            move_dis = -move_dis;
            move_method = 2;
            ani_name = target.baseController.GetAniCtrl().BEIJI;
        }
        else if (this.m_ctrlName == "击倒")
        {
            move_method = 2;
            ani_name = "jidao";
        }
        else if (this.m_ctrlName == "击飞")
        {
            move_method = 0;
            // With no configured height the arc rises half the distance, e.g. move_dis 4 gives
            // up_height 2; HandelJifei may still zero it.
            if (m_heightlen == 0)
            {
                up_height = move_dis / 2.0f;
            }
            HandelJifei(target, ref ani_name, ref up_height, ref move_dis, ref move_time, ref ani_speed);
        }

        else
        {
            // Any other controller name applies no movement.
            return false;
        }


        HurtMoveEvent.Play(source, target, point, move_dis, (AccelerationMove.Type)move_method, up_height, move_time, ani_name, ani_speed, groundTime);

        return true;
    }

    public static void HandelJifei(BaseRole target, ref string aniName, ref float heightlen, ref float movelen, ref float moveTime, ref float aniSpeed)
    {
        // Buff type 1 keeps the horizontal move but drops the lift and uses the ordinary hit
        // animation; type 2 also cancels the move and its time.
        int buff_jifei = target.buffAgent.GetBuffType(BuffBaseAgent.Type.HandelJifei);
        if (buff_jifei == 1)
        {
            aniName = target.baseController.GetAniCtrl().BEIJI;
            heightlen = 0f;
        }
        else if (buff_jifei == 2)
        {
            aniName = target.baseController.GetAniCtrl().BEIJI;
            heightlen = 0f;
            movelen = 0f;
            moveTime = 0f;
        }
        else
        {
            aniName = target.baseController.GetAniCtrl().JIFEI;
        }
        if (target.buffAgent.GetBuffType(BuffBaseAgent.Type.HandelJifeiAniRate) > 0)
        {
            // -1 is passed on as the animation speed whenever the rate buff is present, whichever
            // branch ran above.
            aniSpeed = -1;
        }
    }
}
