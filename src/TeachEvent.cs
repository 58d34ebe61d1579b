/*
 * Runs a dodge tutorial. OnCreate reads a teach type and a sub-parameter. For type 0 with a
 * sub-parameter from "0" to "3", effectImpl pauses the game and the source's animation and shows a
 * double-click prompt at a point beside the player. The prompt callback resumes the source's
 * animation and marks the hedge guide as played.
 */
using System;
using Csv;
using UnityEngine;

public class TeachEvent : BaseEvent
{
	public const string NAME = "教学";

	private int m_teachType;

	private BaseRole m_sourceRole;

	private string m_typePara = string.Empty;

	public TeachEvent()
	{
	}

	public override bool OnCreate(string para)
	{
		string[] array = para.Split('|');
		if (array.Length > 0)
		{
			m_teachType = Util.IntParse(array[0], 0);
		}
		if (array.Length > 1)
		{
			m_typePara = array[1];
		}
		return true;
	}

	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		m_sourceRole = source;
		if (m_teachType == 0 && Array.IndexOf(new string[] { "0", "1", "2", "3" }, m_typePara) >= 0)
		{
			MainTime.instance.SetGamePause();
			source.baseController.GetAniCtrl().SetPause(true, string.Empty);
			if (m_typePara.Equals("0"))
			{
				DedgeDoubleClick(Vector3.left);
				return true;
			}
			if (m_typePara.Equals("1"))
			{
				DedgeDoubleClick(Vector3.right);
				return true;
			}
			if (m_typePara.Equals("2"))
			{
				DedgeDoubleClick(Vector3.left);
				return true;
			}
			if (m_typePara.Equals("3"))
			{
				DedgeDoubleClick(Vector3.right);
				return true;
			}
		}
		return true;
	}

	private void DedgeDoubleClick(Vector3 dir)
	{
		Role battlePlayer = MainThread.instance.roleManager.battlePlayer;
		// The player turns toward the source only to get a side direction relative to that line,
		// and its rotation is then restored; for example, left gives a point 10 units to the
		// player's left when facing the source.
		Quaternion rotation = battlePlayer.transform.rotation;
		battlePlayer.transform.LookAt(m_sourceRole.transform.position);
		Vector3 direction = battlePlayer.transform.TransformDirection(dir);
		direction.Normalize();
		battlePlayer.transform.rotation = rotation;
		Vector3 worldPos = battlePlayer.transform.position + direction * 10f;
		// Touch input shows the double-click hint. Otherwise the player faces the point, the dodge
		// skill is enabled and a guide tip is shown, and both paths use the same callback.
		if (RoleInput.IsTouchInput)
		{
			HudManager.ShowDedgeDoubleClick(worldPos, DoubleClickCallback);
		}
		else
		{
			ObjectHelp.LookAt(battlePlayer.transform, worldPos);
			MainThread.instance.nguiManager.battleAgent.GLPanel.SetDuosanSkillActive();
			HudManager.ShowGuideMaskTips("544", 1, -1, string.Empty, DoubleClickCallback);
		}
		Debuger.LogWarning("--->>双击躲闪，Direction：" + direction);
	}

	private void DoubleClickCallback()
	{
		if (m_sourceRole != null)
		{
			m_sourceRole.baseController.GetAniCtrl().SetPause(false, string.Empty);
		}
		HUDHedge.HasPlayHedgeGuide = true;
	}
}
