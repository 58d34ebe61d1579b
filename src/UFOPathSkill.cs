/*
 * Holds a collider trigger separate from the projectile's own and runs the prototype's path events
 * through it for a fixed 100-unit lifetime. Segments report trigger enter and exit here, and the
 * results tell them whether to track the collider.
 */
using UnityEngine;

public class UFOPathSkill
{
    public UFO m_ufo;
    UFOColliderTrigger m_colliderManage = new UFOColliderTrigger();

    public void Init(UFO ufo)
    {
        m_ufo = ufo;
        m_colliderManage.Init(ufo.m_source, ufo);

        // Fixed lifetime for path events, independent of the prototype's lifeTime.
        float lifetime = 100f;
        var eventPrototype = ufo.m_ufoPrototype.pathEventprototypes;
        m_colliderManage.m_eventManage.PlayEvents
            (ufo.m_source, ufo.m_skill,
            lifetime, null, ufo.m_ufoPrototype.m_patheventgroundid,
            eventPrototype, ufo.transform, m_colliderManage.m_touchTargets,true);
    }

    public void OnUpdate()
    {
        m_colliderManage.m_eventManage.Update();
    }

    public bool OnTriggerEnter(Collider other)
    {
        return m_colliderManage.OnTriggerEnter(other);
    }

    public bool OnTriggerExit(Collider other)
    {
        return m_colliderManage.OnTriggerExit(other);
    }
}
