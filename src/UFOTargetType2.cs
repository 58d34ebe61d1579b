/*
 * Moves a projectile straight to m_targetPos at the prototype speed, either level at the spawn
 * height or in full 3D. On arrival it calls OnTouchRole(null), which triggers the base class's
 * touch handling and delay.
 */
using UnityEngine;

/// <summary>
/// 移动到特定目标点（技能点），碰撞伤害检测
/// type[0]=7
/// type[1]=myoff? 是否Y轴偏移
/// type[2]=delay 碰撞后停留时间
/// </summary>
public class UFOTargetType2 : UFOBaseTouchDestroyType
{ 
    Vector3 m_target;
    bool m_move2d;
    public UFOTargetType2(UFO ufo)
    {
        int myoff;
        if (ufo.m_ufoPrototype.type.Length < 2 || !int.TryParse(ufo.m_ufoPrototype.type[1], out myoff))
        {
            // A missing or unparsable type[1] keeps the flight level, as does a value of 0.
            m_move2d = true;
        }
        else
        {
            m_move2d = myoff == 0;
        }
        if (m_move2d)
        {
            m_target = new Vector3(ufo.m_targetPos.x, ufo.transform.position.y, ufo.m_targetPos.z);
        }
        else
        {
            m_target = ufo.m_targetPos;
        }
        m_way = (m_target - ufo.transform.position).normalized;

        float delayTime;
        if (ufo.m_ufoPrototype.type.Length < 3 || !float.TryParse(ufo.m_ufoPrototype.type[2], out delayTime))
        {
            delayTime = -1;
        }
        SetDelayTime(delayTime);
    }
    bool m_finish;
    public override void OnUpdate()
    {
        if (m_finish)
        {
            return;
        }
        float dic = Vector3.Distance(m_ufo.transform.position, m_target);
        float left = Time.deltaTime * m_ufo.m_ufoPrototype.speed;
        // Snaps onto the point when this frame's step covers the remaining distance. m_finish then
        // stops any further movement.
        if (dic <= left)
        {
            m_ufo.transform.position = m_target;
            m_finish = true;
            OnTouchRole(null);
        }
        else
        {
            m_ufo.transform.position += m_way * left;
        }
    }
    public override bool IsDestroy()
    {
        return  IsDestroyByTouch();
    }
}
