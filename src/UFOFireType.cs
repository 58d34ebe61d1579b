/*
 * Flies a pooled projectile in a straight line at the prototype speed, starting along its current
 * forward, and leaves destruction to the touch rule of UFOBaseTouchDestroyType. OnInit sets the
 * direction and the delay, so it must run before OnUpdate.
 */
using UnityEngine;
public class UFOFireType : UFOBaseTouchDestroyType
{
    public UFOFireType()
    { }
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
        m_way = m_ufo.transform.forward;
        float time;
        // A missing or unparsable type[1] gives a delay of -1.
        if (m_ufo.m_ufoPrototype.type.Length <= 1 || !float.TryParse(m_ufo.m_ufoPrototype.type[1], out time))
        {
            time = -1;
        }
        SetDelayTime(time);
        int isAngleEnemy = 0;
        if (m_ufo.m_ufoPrototype.type.Length >= 3 && int.TryParse(m_ufo.m_ufoPrototype.type[2], out isAngleEnemy) && isAngleEnemy != 0)
        {
            BaseRole target = ObjectHelp.GetClosestAngleEnemy(m_ufo.m_source, m_ufo.transform.position, m_way, 5, 100, isAngleEnemy);
            if (target != null)
            {
                // The height difference is dropped before normalizing, so the projectile stays
                // level and the speed alone sets the distance covered each second.
                m_way = target.transform.position - m_ufo.transform.position; m_way.y = 0; m_way = m_way.normalized;
            }
        }
    }
    public override void OnUpdate()
    {
        m_ufo.transform.position += m_way * Time.deltaTime * m_ufo.m_ufoPrototype.speed;
    }
    public override bool IsDestroy()
    {
        return IsDestroyByTouch();
    }
}
