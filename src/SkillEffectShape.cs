using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 作用范围: the area an event, AI condition or AI action looks for its roles in, around the role that
/// owns it. The table text is "shape|a|b|maxTriggerTime", numbers in world units and degrees:
///   0 (or empty)   no area: the role itself and its hatred target;
///   1|distance|angle  a sector in front of the role (angle 360 is a circle);
///   2|length|width    a strip in front of the role;
///   3|radius          a circle around the point of the role's current skill (the role when it has none);
///   4                 every role of the scene.
/// maxTriggerTime caps how many roles one pass may work on (no cap when left out or 0).
/// </summary>
public class SkillEffectShape
{
    public enum ShapeType
    {
        Point = 0,
        Sector = 1,
        Line = 2,
        Round = 3,
        All = 4,
    }

    public ShapeType shapeType = ShapeType.Point;
    public float distance;
    public float angle = 360f;
    public float width;
    public int maxTriggerTime = int.MaxValue;

    public SkillEffectShape(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        string[] strs = text.Split('|');
        int t;
        if (int.TryParse(strs[0], out t) && t >= 0 && t <= (int)ShapeType.All)
        {
            shapeType = (ShapeType)t;
        }
        else
        {
            Debuger.LogError("作用范围填错 " + text);
        }
        float a = strs.Length > 1 ? Csv.Util.FloatParse(strs[1], 0) : 0;
        float b = strs.Length > 2 ? Csv.Util.FloatParse(strs[2], 0) : 0;
        distance = a;
        if (shapeType == ShapeType.Sector)
        {
            angle = b;
        }
        else if (shapeType == ShapeType.Line)
        {
            width = b;
        }
        int max = strs.Length > 3 ? Csv.Util.IntParse(strs[3], 0) : 0;
        if (max > 0)
        {
            maxTriggerTime = max;
        }
    }

    Vector3 GetCenter(BaseRole role)
    {
        if (shapeType == ShapeType.Round && role.skillAgent != null)
        {
            Skill skill = role.skillAgent.GetCurSkill();
            if (skill != null && skill.m_skillPoint != Controller.nullV3)
            {
                return skill.m_skillPoint;
            }
        }
        return role.transform.position;
    }

    /// <summary>
    /// Fills targets (made when null) with the roles of effectTarget inside the shape, nearest first, at
    /// most maxTriggerTime of them.
    /// </summary>
    public void GetRoleTargetsByShape(BaseRole role, SkillEffectTarget effectTarget, ref List<BaseRole> targets)
    {
        if (targets == null)
        {
            targets = new List<BaseRole>();
        }
        targets.Clear();
        if (role == null || role.transform == null || effectTarget == null)
        {
            return;
        }

        if (shapeType == ShapeType.Point)
        {
            if (effectTarget.IsTargetType(role, role, null))
            {
                targets.Add(role);
            }
            BaseRole hatred = role.m_hartred != null ? role.m_hartred.GetTarget() : null;
            if (hatred != null && hatred != role && effectTarget.IsTargetType(role, hatred, null))
            {
                targets.Add(hatred);
            }
            return;
        }

        Vector3 center = GetCenter(role);
        List<BaseRole> roles = MainThread.instance.roleManager.GetRoles();
        for (int i = 0; i < roles.Count; i++)
        {
            BaseRole r = roles[i];
            if (r == null || r.transform == null || !effectTarget.IsTargetType(role, r, null))
            {
                continue;
            }
            if (IsInShape(role, center, r.transform.position))
            {
                targets.Add(r);
            }
        }
        targets.Sort((x, y) => ObjectHelp.GetRoleDistance(center, x.transform.position).CompareTo(ObjectHelp.GetRoleDistance(center, y.transform.position)));
        if (targets.Count > maxTriggerTime)
        {
            targets.RemoveRange(maxTriggerTime, targets.Count - maxTriggerTime);
        }
    }

    bool IsInShape(BaseRole role, Vector3 center, Vector3 pos)
    {
        switch (shapeType)
        {
            case ShapeType.Sector:
                return IsInSector(role.transform, Vector3.zero, pos, distance, angle);
            case ShapeType.Line:
                {
                    Vector3 local = Quaternion.Inverse(Quaternion.Euler(0, role.transform.eulerAngles.y, 0)) * (pos - role.transform.position);
                    return local.z >= 0 && local.z <= distance && Mathf.Abs(local.x) <= width / 2;
                }
            case ShapeType.Round:
                return ObjectHelp.GetRoleDistance(center, pos) <= distance;
            case ShapeType.All:
                return true;
        }
        return false;
    }

    static bool IsInSector(Transform trans, Vector3 offset, Vector3 pos, float distance, float angle)
    {
        Vector3 from = trans.position + trans.rotation * offset;
        if (ObjectHelp.GetRoleDistance(from, pos) > distance)
        {
            return false;
        }
        if (angle >= 360)
        {
            return true;
        }
        Vector3 dir = pos - from;
        dir.y = 0;
        Vector3 forward = trans.forward;
        forward.y = 0;
        return dir == Vector3.zero || Vector3.Angle(forward, dir) <= angle / 2;
    }

    /// <summary>
    /// A random point of the shape around the role, for things born somewhere in it.
    /// </summary>
    public Vector3 GetRandomPos(BaseRole role)
    {
        Transform trans = role.transform;
        Vector3 pos = trans.position;
        switch (shapeType)
        {
            case ShapeType.Sector:
                {
                    float a = Random.Range(-angle / 2, angle / 2);
                    Vector3 dir = Quaternion.Euler(0, trans.eulerAngles.y + a, 0) * Vector3.forward;
                    return pos + dir * Random.Range(0f, distance);
                }
            case ShapeType.Line:
                {
                    Quaternion rot = Quaternion.Euler(0, trans.eulerAngles.y, 0);
                    return pos + rot * new Vector3(Random.Range(-width / 2, width / 2), 0, Random.Range(0f, distance));
                }
            case ShapeType.Round:
                {
                    Vector2 c = Random.insideUnitCircle * distance;
                    return GetCenter(role) + new Vector3(c.x, 0, c.y);
                }
        }
        return pos;
    }

    /// <summary>
    /// Whether target is a role of effectTarget within distance of the role (its hit radius counted) and
    /// within angle degrees around the role's facing, seen from the role's position moved by offset.
    /// </summary>
    public static bool IsTarget(BaseRole role, BaseRole target, float angle, float distance, SkillEffectTarget effectTarget, Vector3 offset)
    {
        if (role == null || target == null || role.transform == null || target.transform == null)
        {
            return false;
        }
        if (!effectTarget.IsTargetType(role, target, null))
        {
            return false;
        }
        float hitRadius = target.m_roleModel != null ? target.m_roleModel.m_beHitDistance : 0;
        return IsInSector(role.transform, offset, target.transform.position, distance + hitRadius, angle);
    }
}
