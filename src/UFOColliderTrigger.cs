/*
 * Tracks which roles currently overlap a UFO, counting enter events per role because several child
 * colliders can touch the same role. OnTriggerEnter reports enemy touches to the UFO and
 * increments the count. OnTriggerExit decrements the count and drops the role when it reaches
 * zero. Init must run first, since entering uses m_source and m_ufo. Exit also stops the skill
 * events.
 */
using UnityEngine;
using System.Collections.Generic;

public class UFOColliderTrigger
{
	UFO m_ufo;
	BaseRole m_source;
    public SkillEventHandle m_eventManage = new SkillEventHandle();
	public List<BaseRole> m_touchTargets = new List<BaseRole>();
    /// <summary>
    /// Holds the number of unmatched enter events per role, keyed by the same roles listed in
    /// m_touchTargets.
    /// </summary>
    Dictionary<BaseRole, int> m_touchTargetsCnt = new Dictionary<BaseRole, int>();
	public void Init(BaseRole role, UFO ufo)
	{
		m_ufo = ufo;
		m_source = role;
        m_touchTargets.Clear();
        m_touchTargetsCnt.Clear();
	}
	public void Exit()
    {
        m_eventManage.StopEvents();
        m_touchTargets.Clear();
        m_touchTargetsCnt.Clear();
	}
    public void Clear()
    {
        m_touchTargets.Clear();
        m_touchTargetsCnt.Clear();
    }
	public void OnUpdate()
	{
        m_eventManage.Update();
	}

    public bool OnTriggerEnter(Collider other)
	{
        if (other.transform.tag != "Player")
            return false;
		RoleController roleController = other.gameObject.GetComponent<RoleController>();
        if (roleController != null)
        {
			BaseRole role = roleController.character ;
            if (role != null && role.transform != null && role.afterCreateAndAlive)
            {
                // Only enemies whose controller allows events are reported to the UFO. Every
                // living role with the Player tag is counted, allies included.
                if (m_source.IsEnemy(roleController.character))
                {
                    if (roleController.CtrlCanBeEvent())
                        m_ufo.OnTouchRole(roleController.character);
                }
                if (m_touchTargets.Contains(role) == false)
                {
                    m_touchTargets.Add(role);
                    m_touchTargetsCnt.Add(role, 1);
                }
                else
                {
                    m_touchTargetsCnt[role]++;
                }
                return true;
            }
        }
        return false;
    }

    public bool OnTriggerExit(Collider other)
    {
        if (other == null || other.transform == null || other.transform.tag!="Player")
            return false;
        foreach (var touchTarget in m_touchTargets)
        {
            if (touchTarget == null || other.transform == touchTarget.transform)
            {
                if (m_touchTargets.Contains(touchTarget))
                {
                    // Postfix decrement: a count of 2 becomes 1 and the role stays, while a count
                    // of 1 removes it from both collections. Returning right away keeps the
                    // foreach from continuing over the changed list.
                    if (m_touchTargetsCnt[touchTarget]-- == 1)
                    {
                        m_touchTargets.Remove(touchTarget);
                        m_touchTargetsCnt.Remove(touchTarget);
                    }
                    return true;
                }
            }
        }
        return false;
    }
}
