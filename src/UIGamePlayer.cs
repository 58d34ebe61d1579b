/*
 * Shows one side of a PVP battle: the summoner's head, name and team blood bar, plus a row of role
 * slots. SetPlayer binds the component to a summoner's battle team and fills each UIGamePlayerRole
 * slot. Update averages team health every frame and ticks each slot until the team counts as dead.
 * Slots report clicks back through ChangeSelectedRole, so only one slot stays selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGamePlayer : MonoBehaviour 
{
	public UISprite m_summonerHead;
	public UILabel m_summonerName;
	public UISprite m_teamBloodBar;

	public UIGamePlayerRole[] m_playerRoles;

	private UIGamePlayerRole m_curSelectedRole;
	private RoleBattleTeam m_roleBattleTeam;
	private List<BaseRole> m_teamRoles;
	private SummonerData m_summonerData;
	/// <summary>
	/// Once this is true, Update stops refreshing the team bar and every slot; only SetPlayer
	/// clears it again.
	/// </summary>
	private bool m_hasTeamDead = false;

	public void SetPlayer(SummonerData data)
	{
		m_summonerData = data;
		m_curSelectedRole = null;
		bool isMyTeam = true;
		if (data.m_team == IObject.Team.Enemy)
		{
			isMyTeam = false;
		}
		
		m_summonerName.text = data.name;

		string headPictureName = string.Empty;
		// Enemy summoners with no icon id get a random head; all others use their own icon id.
		if (!isMyTeam && string.IsNullOrEmpty(m_summonerData.iconId))
		{
			headPictureName = SummonerHeadPictrue.GetRandomHeadName();
		}
		else
		{
			headPictureName = SummonerHeadPictrue.GetHeadPictureName(m_summonerData.iconId,0);
		}
		
		UIHelper.SetUISpriteTexture(m_summonerHead,headPictureName,false,null);

		m_roleBattleTeam = data.roleData.role.m_battleTeam;
		m_teamRoles = m_roleBattleTeam.battleLogic.GetRoles();
		if (m_teamRoles.Count == 0)
		{
			m_hasTeamDead = true;
		}
		else
		{
			m_hasTeamDead = false;
		}

		// Slots past the team's role count are hidden. On the player's own team, the first role
		// starts selected and becomes m_curSelectedRole.
		for(int i = 0;i < m_playerRoles.Length;i++)
		{
			if (i < m_teamRoles.Count)
			{
				if (i == 0 && isMyTeam)
				{
					m_playerRoles[i].SetRole(m_teamRoles[i],isMyTeam,ChangeSelectedRole,true);
					m_curSelectedRole = m_playerRoles[i];
				}
				else
				{
					m_playerRoles[i].SetRole(m_teamRoles[i],isMyTeam,ChangeSelectedRole);
				}
			}
			else
			{
				m_playerRoles[i].SetRole(null);
			}
		}
	}

	/// <summary>
	/// The clicked slot has already switched itself to Selected before this callback runs, so only
	/// the previous slot is reset here.
	/// </summary>
	private void ChangeSelectedRole(UIGamePlayerRole uiRole)
	{
		if (m_curSelectedRole != null)
		{
			m_curSelectedRole.SetRoleSelected(false);
		}
		m_curSelectedRole = uiRole;
	}

	private void UpdateTeamBlood()
	{
		if (m_teamRoles == null || m_teamRoles.Count == 0)
		{
			m_teamBloodBar.fillAmount = 0;
			m_hasTeamDead = true;
			return;
		}

		float curBlood = 0;
		for (int i = 0;i < m_teamRoles.Count;i++)
		{
			curBlood += m_teamRoles[i].getHpMul();
		}
		// The bar shows the mean of each role's getHpMul; for example, 1.0, 0.5 and 0.0 give 0.5.
		// The team counts as dead only when that mean is at most zero.
		curBlood = curBlood / m_teamRoles.Count;

		m_teamBloodBar.fillAmount = curBlood;

		if (curBlood <= 0)
		{
			m_hasTeamDead = true;
		}
	}

	private void Start()
	{
		for(int i = 0;i < m_playerRoles.Length;i++)
		{
			m_playerRoles[i].Init();
		}
	}

	private void Update()
	{
		if (m_hasTeamDead)
		{
			return;
		}

		UpdateTeamBlood();
		
		for(int i = 0;i < m_playerRoles.Length;i++)
		{
			m_playerRoles[i].Update();
		}
	}
}

[System.Serializable]
public class UIGamePlayerRole
{
	/// <summary>
	/// SetState toggles the blood, CD, selection and dead-mask objects for each state. Blood is
	/// always shown, and at most one of the other three is shown, with none for Normal.
	/// </summary>
	public enum VSRoleState
	{
		Normal = 0,
		Selected = 1,
		IsCDPlaying= 2,
		Dead = 3
	}
	public GameObject m_roleObj;
	public UIButton m_roleBtn;
	public UISprite m_roleIcon;
	
	public GameObject m_bloodObj;
	public UISprite m_blood;

	public GameObject m_selectedObj;
	public GameObject m_deadMaskObj;
	
	public GameObject m_cdObject;
	public UISprite m_cdMask;
	public UILabel m_cdTimeLabel;
	
	private BaseRole m_role;
	private System.Action<UIGamePlayerRole> RoleSelectedEvent;
	private bool m_isMine;

	private VSRoleState m_state;
	private float m_maxCDTime;
	private float m_curCDTime;

	private void SetState(VSRoleState state)
	{
		m_state = state;

		switch(m_state)
		{
		case VSRoleState.Normal:
			m_bloodObj.SetActive(true);
			m_cdObject.SetActive(false);
			m_selectedObj.SetActive(false);
			m_deadMaskObj.SetActive(false);
			break;
		case VSRoleState.Selected:
			m_bloodObj.SetActive(true);
			m_cdObject.SetActive(false);
			m_selectedObj.SetActive(true);
			m_deadMaskObj.SetActive(false);
			break;
		case VSRoleState.IsCDPlaying:
			m_bloodObj.SetActive(true);
			m_cdObject.SetActive(true);
			m_selectedObj.SetActive(false);
			m_deadMaskObj.SetActive(false);
			break;
		case VSRoleState.Dead:
			m_bloodObj.SetActive(true);
			m_cdObject.SetActive(false);
			m_selectedObj.SetActive(false);
			m_deadMaskObj.SetActive(true);
			break;
		}
	}

	private void PlayCDTime(float time)
	{
		m_curCDTime = m_maxCDTime = time;
		m_cdMask.fillAmount = 1;
		m_cdTimeLabel.text = m_maxCDTime.ToString ();
		
		SetState(VSRoleState.IsCDPlaying);
	}

	private void SetBlood(float bloodPrecent)
	{
		m_blood.fillAmount = bloodPrecent;
		if (bloodPrecent <= 0)
		{
			SetState(VSRoleState.Dead);
		}
	}

	/// <summary>
	/// Dead is final for blood updates: a null or dead role, or zero health, switches the slot to
	/// Dead, and later calls return early.
	/// </summary>
	private void UpdateBlood()
	{
		if (m_state == VSRoleState.Dead)
		{
			return;
		}

		if (m_role == null || m_role.isdeath)
		{
			SetBlood(0);
			return;
		}
		
		float bloodPrecent = m_role.getHpMul();
		SetBlood(bloodPrecent);
	}

	private void OnRoleSelected()
	{
		// Only own-team slots in the Normal state react, so a slot that is selected, cooling down
		// or dead ignores clicks.
		if (m_isMine && m_state == VSRoleState.Normal)
		{
			SetState(VSRoleState.Selected);
			
			if (RoleSelectedEvent != null)
			{
				RoleSelectedEvent(this);
			}

			// The previous battle player loses the m_isMe flag before the clicked role gets it;
			// then the role manager and the camera switch to the clicked role.
			MainThread.instance.roleManager.battlePlayer.m_isMe = false;
			m_role.m_isMe = true;
			MainThread.instance.roleManager.SetBattlePlayer(m_role as Role);
			MainThread.instance.m_cameraCtrl.SetMe(m_role,true);
		}
	}

	public void SetRole(BaseRole role, bool isMine = false, System.Action<UIGamePlayerRole> selectedFun = null, bool selected = false)
	{
		m_role = role;
		m_isMine = isMine;
		if (m_role == null)
		{
			m_roleObj.SetActive(false);
			RoleSelectedEvent = null;
		}
		else
		{
			RoleSelectedEvent = selectedFun;
			
			m_roleObj.SetActive(true); 
			UIHelper.SetUISpriteTexture(m_roleIcon,m_role.prototype.iconCircle,false,null);
			if (selected)
			{
				SetState(VSRoleState.Selected);
			}
			else
			{
				SetState(VSRoleState.Normal);
			}
			
			SetBlood(1);
		}
	}

	/// <summary>
	/// Only Normal and Selected swap with each other; a slot in the CD or Dead state keeps its
	/// state.
	/// </summary>
	public void SetRoleSelected(bool selected)
	{
		if (m_state == VSRoleState.Normal && selected)
		{
			SetState(VSRoleState.Selected);
		}
		if (m_state == VSRoleState.Selected && !selected)
		{
			SetState(VSRoleState.Normal);
		}
	}

	public void Init()
	{
		EventDelegate.Add(m_roleBtn.onClick,OnRoleSelected);
	}

	public void Update()
	{
		switch(m_state)
		{
		case VSRoleState.Normal:
		case VSRoleState.Selected:
			UpdateBlood();
			break;
		case VSRoleState.IsCDPlaying:
			// The mask shows the remaining fraction of the countdown. The label shows whole
			// seconds rounded up while at least one second remains and one decimal below that, so
			// 2.3 shows 3 and 0.46 shows 0.5.
			m_curCDTime-=MainTime.instance.logicTimeDelta;
			if (m_curCDTime <= 0)
			{
				m_cdMask.fillAmount = 0;
				m_cdTimeLabel.text = ("0");
				SetState(VSRoleState.Normal);
			}
			else if (m_curCDTime < 1)
			{
				m_cdMask.fillAmount = m_curCDTime / m_maxCDTime;
				m_cdTimeLabel.text = (m_curCDTime.ToString("0.0"));
			}
			else
			{
				m_cdMask.fillAmount = m_curCDTime / m_maxCDTime;
				m_cdTimeLabel.text = (Mathf.CeilToInt(m_curCDTime).ToString());
			}
			break;
		case VSRoleState.Dead:
			break;
		}
	}

}
