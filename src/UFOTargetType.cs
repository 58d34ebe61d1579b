/*
 * Moves a pooled projectile straight to the skill point at the prototype speed and finishes on
 * arrival, adding an optional vertical arc in mode 2. type[1] chooses the mode, and modes 1 and 2
 * keep the target at the spawn height. The constructor parses the fields. OnInit aims at the skill
 * point, starts the arc and sets the delay. OnUpdate steps toward the point and then adds the arc
 * offset.
 */
using UnityEngine;

public class UFOTargetType : UFOBaseTouchDestroyType
{
    Vector3 m_target;
    bool m_finish;
    float m_speed = 1;

    int type;
    float height;
    float delayTime;

    ParabolicMove m_ymove = new ParabolicMove();
    public UFOTargetType(UFO ufo)
    {
        // With a three-entry type array, type[2] sets the arc height (in mode 2), the delay and
        // m_speed at the same time.
        type = int.Parse(ufo.m_ufoPrototype.type[1]);
        if (type == 1 || type == 2)
        {
            if (type == 2 && ufo.m_ufoPrototype.type.Length == 3)
            {
                height = float.Parse(ufo.m_ufoPrototype.type[2]);
            }
        }
        // A missing third field or an unparsable value sets -1; a parsed value is kept as the delay.
        if (ufo.m_ufoPrototype.type.Length <= 2 || !float.TryParse(ufo.m_ufoPrototype.type[2], out delayTime))
        {
            delayTime = -1;
        }
        if (ufo.m_ufoPrototype.type.Length == 3)
        {
            if (!float.TryParse(ufo.m_ufoPrototype.type[2], out m_speed))
            {
                Debuger.LogError("目标点的速度参数出错 " + ufo.m_ufoPrototype.id);
            }
        }
        else
        {
            m_speed = ufo.m_ufoPrototype.speed;
        }
    }
    /// <summary>
    /// 是否使用对象池
    /// </summary>
    /// <returns></returns>
    public override bool IsObjectPool()
    {
        return true;
    }
    public override void OnInit()
    {
        base.OnInit();

        UFO ufo = this.m_ufo;
        m_target = ufo.m_skill.m_skillPoint;
        if (type == 1 || type == 2)
        {
            m_target.y = ufo.transform.position.y;
            if (type == 2 && ufo.m_ufoPrototype.type.Length == 3)
            {
                float distance = Vector3.Distance(ufo.transform.position, m_target);
                // The arc lasts as long as the straight flight, so 12 units at speed 6 gives 2 s.
                // It is passed a zero distance and Vector3.up as its direction.
                float fTotal = distance / ufo.m_ufoPrototype.speed;
                float beginY = (ufo.transform.position - ufo.m_source.transform.position).y;
                m_ymove.PlaySpeed(0, height, beginY, fTotal, AccelerationMove.Type.FIX, Vector3.up);
            }
        }
        SetDelayTime(delayTime);
        if (ufo.m_ufoPrototype.m_rotateFollowBone)
        {
            // The direction is only recomputed here when m_rotateFollowBone is set; otherwise the
            // value m_way already holds is used.
            m_way = (m_target - ufo.transform.position).normalized;
        }
        float dic = Vector3.Distance(m_target, ufo.transform.position);
        if (dic < 0.1f)
        {
            Debuger.LogError("飞出物的目标点和出生点太近,id=" + ufo.m_ufoPrototype.id + " 距离=" + Vector3.Distance(m_target, ufo.transform.position));
        }
        m_finish = false;
    }
    public override void OnUpdate()
    {
        if (m_finish)
        {
            return;
        }
        float dic = Vector3.Distance(m_ufo.transform.position, m_target);
        float left = Time.deltaTime * m_ufo.m_ufoPrototype.speed;
        // Snaps to the point when one frame's step would reach or pass it.
        if (dic <= left)
        {
            m_ufo.transform.position = m_target;
            m_finish = true;
        }
        else
        {
            m_ufo.transform.position += m_way * left;
        }
        if (m_ymove != null)
        {
            m_ufo.transform.position += m_ymove.UpdateMove();
        }
    }
    public override bool IsDestroy()
    {
        return m_finish || IsDestroyByTouch();
    }
}
