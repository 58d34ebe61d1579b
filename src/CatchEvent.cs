/*
 * Throws a target into a catch by switching it to the "投掷" controller, or releases everything the
 * event handle has caught. OnCreate parses the config once into m_catch, a base position and a
 * random offset, and fills the shared m_pList. Each effectImpl call then jitters the position,
 * adds the event transform and passes that same array to the controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class CatchEvent : BaseEvent
{
    public const string NAME = "投掷";

    private Vector3 m_posoff;

    private Vector3 m_pos;

    private int m_catch;

    /// <summary>
    /// Reused for every trigger: slot 0 holds the position, 1 the animation name and 2 the event's
    /// transform.
    /// </summary>
    private object[] m_pList = new object[4];

    public CatchEvent()
    {
    }

    /// <summary>
    /// Config format is catch flag | x,y,z position | animation name | x,y,z random offset. A flag
    /// of 0 stops parsing because the event then only releases. A triple without exactly three
    /// parts logs an error and leaves that vector at zero.
    /// </summary>
    public override bool OnCreate(string para)
    {
        string[] parts = para.Split(new char[]
        {
            '|'
        });
        this.m_pos = Vector3.zero;
        string aniName = string.Empty;
        int index = 0;
        int.TryParse(parts[index++], out this.m_catch);
        if (this.m_catch == 0)
        {
            return true;
        }
        string[] xyz = parts[index++].Split(new char[]
        {
            ','
        });
        if (xyz.Length == 3)
        {
            int axis = 0;
            float.TryParse(xyz[axis++], out this.m_pos.x);
            float.TryParse(xyz[axis++], out this.m_pos.y);
            float.TryParse(xyz[axis++], out this.m_pos.z);
        }
        else
        {
            base.LogEventError(string.Empty);
        }
        if (parts.Length > index)
        {
            aniName = parts[index++];
        }
        this.m_posoff = Vector3.zero;
        if (parts.Length > index)
        {
            xyz = parts[index++].Split(new char[]
            {
                ','
            });
            if (xyz.Length == 3)
            {
                int axis = 0;
                float.TryParse(xyz[axis++], out this.m_posoff.x);
                float.TryParse(xyz[axis++], out this.m_posoff.y);
                float.TryParse(xyz[axis++], out this.m_posoff.z);
            }
            else
            {
                base.LogEventError(string.Empty);
            }
        }
        this.m_pList[0] = this.m_pos;
        this.m_pList[1] = aniName;
        this.m_pList[2] = null;
        return true;
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        SkillEventHandle eventHandle = base.GetEventHandle();
        if (eventHandle == null)
        {
            return false;
        }
        List<BaseRole> catchRoles = eventHandle.m_helpData.m_catchRoles;
        if (this.m_catch == 0)
        {
            eventHandle.m_helpData.ReleaseCatch();
        }
        else
        {
            // When m_frameTriggerCnt is 0, the handle's catch list is emptied before this target
            // is added.
            if (this.m_frameTriggerCnt == 0)
            {
                catchRoles.Clear();
            }
            Vector3 pos = this.m_pos;
            // Each axis gets a uniform jitter within plus or minus its offset; for example,
            // position (0,1,0) with offset (0.5,0,0) gives an x anywhere from -0.5 to 0.5.
            pos.x += UnityEngine.Random.RandomRange(-this.m_posoff.x, this.m_posoff.x);
            pos.y += UnityEngine.Random.RandomRange(-this.m_posoff.y, this.m_posoff.y);
            pos.z += UnityEngine.Random.RandomRange(-this.m_posoff.z, this.m_posoff.z);
            this.m_pList[0] = pos;
            this.m_pList[2] = base.GetTransform();
            // A target is recorded only when its controller accepts the throw, and only once.
            if (target.baseController.controller.SetController("投掷", this.m_pList) && !catchRoles.Contains(target))
            {
                catchRoles.Add(target);
            }
        }
        return true;
    }
}
