/*
 * Holds a frozen role whose animation is paused on entry and resumed on exit. The state lasts
 * until no Frozen buff remains. When it ends that way, it can play an event group from the skill
 * that froze the role.
 */
using UnityEngine;
using System;

//冰冻
public class FrozenController : Controller
{

	public const string ST_NAME = "冰冻";
	private RoleAnimationControl m_animCtrl;
	private Skill m_releaseSkill;
	private string m_eventGrounp=string.Empty;
	public FrozenController()
	{
	}
	public override void Update()
	{
		int buffCount = m_baseController.character.buffAgent.GetBuffType(BuffBaseAgent.Type.Frozen);
		if (buffCount == 0)
		{
			ExitController();
			if (!string.IsNullOrEmpty(m_eventGrounp))
			{
				if (m_releaseSkill != null)
				{
					EventManage.PlayEventGrounp(m_releaseSkill, baseController.character, m_eventGrounp);
				}
				else
				{
					Debuger.LogError("冰冻:m_releaseSkill==null");
				}
			}
		}
	}
	public override void OnInitState(string preCtrl, object[] para)
	{
		// para[0] is the freezing skill and para[1] the event group name. An empty name plays
		// nothing.
		m_releaseSkill = (Skill)para[0];
		m_eventGrounp = (string)para[1];

		m_animCtrl = baseController.GetAniCtrl();
		m_animCtrl.SetPause(true, string.Empty, 0);
	}

	public override void OnExitState(string nextCtrl = null)
	{
		m_animCtrl.SetPause(false, string.Empty, 0);
        // A hit-move next keeps its own animation instead of switching to idle.
        if (nextCtrl != "被击移动")
        {
            baseController.AniPlayDaijiLoop(false);
        }
	}

	public override bool OnChangeController(string ctrlname, object[] para)
	{
		int buffCount = m_baseController.character.buffAgent.GetBuffType(BuffBaseAgent.Type.Frozen);
		// Only a hit-move may interrupt, and only once the freeze has worn off.
		if (buffCount == 0 && "被击移动" == ctrlname)
		{
			return true;
		}
		return false;
	}
	public override bool CanChangeMove()
	{
		return false;
	}
	public override bool CanAttack()
	{
		return false;
	}
	public override bool CanSkill()
	{
		return false;
	}
}
