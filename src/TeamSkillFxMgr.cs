/*
 * Displays team-skill effects for a list of role ids. The list's size picks which m_pos group is
 * shown. Each configured role found in the list has its portrait and background effects moved
 * under that group's child at the role's list index. Roles absent from the list have their effects
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamSkillFxMgr : MonoBehaviour
{
	[System.Serializable]
	public class RoleImage
	{
		public string roleId;
		public Transform fxRole;
		public Transform fxBg;
	}

	public List<RoleImage> m_images;
	public Transform[] m_pos;

	public int[] m_testIdxs = new int[] {1, 2, 3, 4, 5, 6};

	public void Set(List<string> roles)
	{
		for (int i = 0; i < m_pos.Length; i++)
		{
			if (m_pos[i] == null)
			{
				continue;
			}

			// Switching off then on restarts the chosen group even if it was already active; every
			// other group is hidden.
			if(i == roles.Count - 1)
			{
				m_pos [i].gameObject.SetActive (false);
				m_pos [i].gameObject.SetActive (true);
			}
			else
			{
				m_pos [i].gameObject.SetActive (false);
			}
		}

		foreach (TeamSkillFxMgr.RoleImage img in m_images)
		{
			int idx = roles.IndexOf(img.roleId);
			if (idx == -1)
			{
				if (img.fxRole != null)
					img.fxRole.gameObject.SetActive(false);
				if (img.fxBg != null)
					img.fxBg.gameObject.SetActive(false);
			}
			else
			{
				// Child order follows list order, so this needs roles.Count within m_pos and at
				// least that many children in the group.
				Transform tran = m_pos[roles.Count-1].GetChild(idx);
				Transform role = tran.Find("role");
				Transform bg = tran.Find("bg");

				if (role != null)
				{
					if (img.fxRole != null)
					{
						// Hidden while reparented and reset to the slot origin, then shown again
						// so it restarts in place.
						img.fxRole.gameObject.SetActive(false);
						img.fxRole.parent = role;
						img.fxRole.localPosition = Vector3.zero;
						img.fxRole.localEulerAngles = Vector3.zero;
						img.fxRole.localScale = Vector3.one;
						img.fxRole.gameObject.SetActive(true);
					}
					else
					{
						Debuger.LogError(string.Format("{0}的头像为空", img.roleId));
					}
				}

				if (bg != null)
				{
					if (img.fxBg != null)
					{
						img.fxBg.gameObject.SetActive(false);
						img.fxBg.parent = bg;
						img.fxBg.localPosition = Vector3.zero;
						img.fxBg.localEulerAngles = Vector3.zero;
						img.fxBg.localScale = Vector3.one;
						img.fxBg.gameObject.SetActive(true);
					}
					else
					{
						Debuger.LogError(string.Format("{0}的背景为空", img.roleId));
					}
				}

				tran.gameObject.SetActive(true);
			}
		}

		gameObject.SetActive(true);
	}
}
