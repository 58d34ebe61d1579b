/*
 * Starts a dash of the caster toward the point from the skill's input. effectImpl rejects other
 * targets and a caster already in the "前进" state. It reads collider type, initial speed, height
 * and maximum distance from the param, turns the caster toward the input point and hands a
 * parameter array to the "前进" controller.
 */
using System;
using UnityEngine;

public class ClickRushEvent : BaseEvent
{
    public const string NAME = "双击前进";

    public ClickRushEvent()
    {
    }

    public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
    {
        if (source == null || source.transform == null)
        {
            return false;
        }
        if (source != target)
        {
            Debuger.LogError("前进事件的作用对象只能是自己 eventid=" + this.prototype.id);
            return false;
        }
        if (source.baseController.controller.GetCurStateName() == "前进")
        {
            return false;
        }
        string[] parts = param.Split(new char[]
        {
            '|'
        });
        int colliderType = 0;
        float yLen = 0f;
        float maxDistance = 1f;
        float initsp = 0f;
        // Defaults when fields are missing or unreadable: collider type 5, initial speed 0, height
        // 0, maximum distance 1.
        if (parts.Length < 1 || !int.TryParse(parts[0], out colliderType))
        {
            colliderType = 5;
        }
        if (parts.Length < 2 || !float.TryParse(parts[1], out initsp))
        {
            initsp = 0f;
        }
        if (parts.Length < 3 || !float.TryParse(parts[2], out yLen))
        {
            yLen = 0f;
        }
        if (parts.Length < 4 || !float.TryParse(parts[3], out maxDistance))
        {
            maxDistance = 1f;
        }
        Skill eventSkill = base.GetEventSkill();
        if (eventSkill == null || this.m_skill.m_role == null || eventSkill.m_input == null || eventSkill.m_input.GetInputInfo() == null)
        {
            Debuger.LogError("点击前进事件没有技能或者技能操作");
            return false;
        }
        SkillInputLogic.Info inputInfo = eventSkill.m_input.GetInputInfo();
        // A zero input point is treated as having no valid input.
        if (inputInfo.point == Vector3.zero)
        {
            Debuger.LogError("点击前进事件技能操作信息不正确");
            return false;
        }
        float distance = Vector3.Distance(inputInfo.point, this.m_skill.m_role.transform.position);
        // The dash length is the distance to the input point capped at maxDistance; a point 3.2
        // away with a maximum of 2 gives a dash of 2.
        if (distance > maxDistance)
        {
            distance = maxDistance;
        }
        Vector3 forward = inputInfo.point - this.m_skill.m_role.transform.position;
        // The facing is set before the y change below, so it still includes any height difference
        // to the point.
        source.transform.forward = forward.normalized;
        forward.y = this.m_skill.m_role.transform.position.y;
        forward.Normalize();
        // Order matters to the controller: distance, collider type, initial speed, movement type
        // FIX, 0, an empty string, then the height value.
        object[] rushParams = new object[]
        {
            distance,
            colliderType,
            initsp,
            AccelerationMove.Type.FIX,
            0,
            string.Empty,
            yLen
        };
        source.baseController.controller.SetController("前进", rushParams);
        return true;
    }
}
