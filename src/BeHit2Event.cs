/*
 * Parses a hit time and a speed once at creation, then on each effect switches the target's
 * controller to the 被击 state with them.
 */
using System;
using UnityEngine;

public class BeHit2Event : BaseEvent
{
    public const string NAME = "被击2";
    /// <summary>
    /// Holds add_time then speed; this same array is passed to SetController on every effect.
    /// </summary>
    object[] s_para = new object[2];

    public BeHit2Event()
    {

    }

    public override bool OnCreate(string para)
    {
        float add_time = 0, speed = 0;
        string[] p = para.Split('|');
        float.TryParse(p[0], out add_time);
        if (p.Length > 1)
        {
            if (float.TryParse(p[1], out speed))
            {
                // A speed of 2.4 becomes 0.1; an unparsable speed stays 0.
                speed = speed / 24f;
            }
        }
        s_para[0] = add_time;
        s_para[1] = speed;

        return true;
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        if (target == null || target.transform == null)
        {
            return false;
        }

        target.baseController.controller.SetController("被击", s_para);

        return true;
    }
}
