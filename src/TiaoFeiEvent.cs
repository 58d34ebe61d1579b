/*
 * Throws a role into a hit flight by driving its "被击移动" controller. OnCreate parses the numbers
 * once. effectImpl passes the hit to HurtMoveEvent when the target has a HandelJifei buff.
 * Otherwise it picks a velocity pair by whether the target is already floating and calls Play,
 * which fills the controller's fields and switches to it.
 */
using UnityEngine;

public class TiaoFeiEvent : BaseEvent
{
    public const string NAME = "挑飞";

    float vx1;
    float vy1;
    float vx2;
    float vy2;
    float m_groundTime;

    /// <summary>
    /// When GetFloat exceeds 1, the role is relaunched through Play with no source and zero
    /// velocities, and the controller switch is forced. Otherwise the controller is reset instead.
    /// </summary>
    public static void PlayCatch(BaseRole target)
    {
        if (target.GetFloat() > 1)
        {
            Play(null, target, Vector3.zero, 0, 0, 0, true);
        }
        else
        {
            target.baseController.controller.Reset();
        }
    }

    public static object[] s_plist = new object[3];

    public static void Play(BaseRole source, BaseRole target, Vector3 point, float vx, float vy, float groundTime, bool force = false)
    {
        Vector3 para = Vector3.zero;
        if (source != null)
        {
            // With a source, HandlePara may rewrite vx and vy and fills the extra para vector.
            // Without a source, para stays zero.
            HurtMoveEvent.HandlePara(source, target, point, ref vx, ref vy, ref para);
        }

        HurtMoveController c = target.baseController.controller.GetController("被击移动") as HurtMoveController;
        Vector3 pos = target.model.transform.localPosition;

        float time = c.m_move.PlayPhysicSpeed(vx, vy, pos.y, para, true, 1);
        c.m_aniName = "jidao";
        c.m_aniSpeed = -1;

        c.m_moveTime = time * 2;
        c.m_groundTime = groundTime;

        if (source != null)
        {
            c.m_attackTrans = source.transform;
        }
        else
        {
            c.m_attackTrans = null;
        }
        bool doSkill = false;
        // The skill flag is set when the target is already floating or the launch is steep. For
        // example, vy 3 sets it, while vy 0.5 on a grounded target does not.
        if (target.IsFloat() || vy > 1)
        {
            doSkill = true;
        }

        // The arguments go into a static array reused by every call, so its three slots only ever
        // hold the latest call's values: 1, the skill flag and the start position.
        s_plist[0] = 1;
        s_plist[1] = doSkill;
        s_plist[2] = pos;

        if (force)
        {
            target.baseController.controller.ForceChangeController("被击移动", s_plist);
        }
        else
        {
            target.baseController.controller.SetController("被击移动", s_plist);
        }
    }

    public override bool OnCreate(string param)
    {
        string[] ss = param.Split('|');
        int index = 0;
        // The parameter is 'vx1|vy1|groundTime[|vx2|vy2]'. The first three fields must parse as
        // floats.
        if (!float.TryParse(ss[index++], out vx1))
        {
            LogEventError(string.Empty);
            return false;
        }
        if (!float.TryParse(ss[index++], out vy1))
        {
            LogEventError(string.Empty);
            return false;
        }

        if (!float.TryParse(ss[index++], out m_groundTime))
        {
            LogEventError(string.Empty);
            return false;
        }

        // The second pair defaults to the first, so '2|5|0.3' gives floating targets 2 and 5 as
        // well. A failed TryParse writes 0, so '2|5|0.3|x' sets vx2 to 0.
        vx2 = vx1;
        vy2 = vy1;
        if (ss.Length > index)
        {
            float.TryParse(ss[index++], out vx2);
        }

        if (ss.Length > index)
        {
            float.TryParse(ss[index++], out vy2);
        }
        return true;
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        if (target == null || target.transform == null)
        {
            return false;
        }

        if (source.transform == null)
        {
            return false;
        }

        // A HandelJifei buff reroutes the hit to HurtMoveEvent with fixed acceleration. Before
        // that, BeatbackEvent.HandelJifei may rewrite the ref values, which start from vx1, vy1
        // and a speed scale of 1.
        int hasBuff = target.buffAgent.GetBuffType(BuffBaseAgent.Type.HandelJifei);
        if (hasBuff != 0)
        {
            float paraBeat = vx1;
            float angbeat = vy1;
            float initVelocity = 0;
            string aniBeat = string.Empty;
            float speedScale = 1;
            float groundtime = m_groundTime;
            BeatbackEvent.HandelJifei(target, ref aniBeat, ref angbeat, ref initVelocity, ref paraBeat, ref speedScale);

            //被击获取y等于1时的下落时间

            float y = ParabolicMove.GetYoffTime(vx1, 1) * 2.0f;
            // The time passed here is twice what GetYoffTime returns for vx1 and 1.
            HurtMoveEvent.Play(source,
         target, point, paraBeat, AccelerationMove.Type.FIX, angbeat, y,
            aniBeat, speedScale, groundtime);
            return true;
        }

        float para;
        float ang;

        if (!target.IsFloat())
        {
            para = vx1;
            ang = vy1;
        }
        else
        {
            para = vx2;
            ang = vy2;
        }
        Play(source, target, point, para, ang, m_groundTime);

        return true;
    }
}
