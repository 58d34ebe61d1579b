/*
 * Shared battle behaviour for level logics. Each frame, OnUpdate refreshes the remaining-time tip,
 * declares a loss once the time left reaches zero, and otherwise drives the auto-play update.
 * OnFinishLoad reads the tip threshold from config, initialises the player's battle team and
 * attaches a skill UI manager under the scene's default destroy root. Player death acts only when
 * the level manager is in Lost: it moves to WaitContinue and reports the loss after a three-second
 * coroutine. Static helpers place enemy roles on the room's born points and test whether a team
 * still has any role that is not destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelLogicBattle : LevelLogicBase
{
	/// <summary>
	/// Last whole-second value sent to the tip, so SetLeftTime is called once per change of second
	/// rather than every frame.
	/// </summary>
	int m_timeLeftRecord = 0;
	/// <summary>
	/// Seconds at or below which the countdown tip shows; replaced from config in OnFinishLoad.
	/// </summary>
	int m_timeLeftNeddTip = 30;

	public LevelLogicBattle()
	{
	}

	/// <summary>
	/// 是否可以补血复活
	/// </summary>
	/// <returns></returns>
	protected virtual bool IsCanRevive()
	{
		return true;
	}

	protected void SetTimeLeftTip()
	{
		Room room = MainThread.instance.roomManager.GetCurrentRoom();
		if (room == null)
			return;
		if (MainThread.instance.roomManager.isYinDaoType)
			return;

		// Truncates the remaining time, e.g. 29.7 becomes 29; with a threshold of 30 the tip fires
		// at 30, 29, 28 and so on, each value once.
		int left = (int)GetTimeLeft();

		if (left <= m_timeLeftNeddTip && left != m_timeLeftRecord)
		{
			m_timeLeftRecord = left;
			MainThread.instance.nguiManager.battleAgent.SetLeftTime(left);
		}
	}

	public override void OnFinishLoad()
	{
		// Reads DuplicateTimeLeftTip into the threshold field, with 30 passed as the fallback
		// argument.
		Config.instance.TryGetIntValue("DuplicateTimeLeftTip", out m_timeLeftNeddTip, 30);
		Role role= MainThread.instance.roleManager.battlePlayer;
		role.m_battleTeam.BattleInit();
        
		// The UISkillManage component is hosted on a new object parented under the default
		// SceneDestroy root.
		GameObject obj = new UnityEngine.GameObject("battleUiManage");
		GameObject manage = PackTool.SceneDestroy.GetDefault().cacheTrans.gameObject;
		obj.transform.parent = manage.transform;
		obj.AddComponent<UISkillManage>();
	}

	public override void  OnRelease()
	{
		MainLogic.instance.BattleLeave();
	}

	public override void OnPlayerDead()
	{
		// Acts only when the manager is already in Lost; switching to WaitContinue first makes any
		// later call return early, so WaitLost starts once.
		if (LevelLogicManage.instance.GetState() != LevelLogicManage.State.Lost)
			return;
		LevelLogicManage.instance.SetState(LevelLogicManage.State.WaitContinue);
		RoomRoot.instance.StartCoroutine(WaitLost());
	}

	System.Collections.IEnumerator WaitLost()
	{
		yield return new WaitForSeconds(3f);
		LevelLogicManage.instance.SetWinLost(false);
	}

	public override void OnUpdateProgressBar(float jdRate)
	{
		MainThread.instance.nguiManager.battleAgent.setProgress(jdRate);
	}

	public override void OnUpdate()
	{
		SetTimeLeftTip();
		// A timeout counts as a loss and skips auto-play for this frame; SetTimeLeftTip runs first
		// so the final tip value is still shown.
		if (GetTimeLeft() <= 0)
		{
			LevelLogicManage.instance.SetWinLost(false);
			return;
		}

		AutoPlayManage.instance.DuplicateUpdate();
	}

	public override void OnEndingUpdate()
	{
		AutoPlayManage.instance.DuplicateEndingUpdate();
	}

	public static void AddBattleInfo(JSONObject json)
	{
		LevelLogicRecord.instance.AddBattleInfo(json);
	}

	/// <summary>
	/// 战队是否全死,全死说明战斗停止
	/// </summary>
	public static bool IsBattleTeamDead(BattleLogicBase logicBase)
	{
		// A missing logic is treated as a team with no one alive.
		if (logicBase == null)
		{
			return true;
		}
		List<BaseRole> roles = logicBase.GetRoles();
		int count = roles.Count;
		BaseRole role = null;
		for (int i = 0; i < count; i++)
		{
			role = roles[i];
			// A single role not in Destroy keeps the team alive; an empty role list returns true.
			if (role.m_state != IObject.State.Destroy)
			{
				return false;
			}

		}
		return true;
	}

	public static void SetEnemyBorn(SummonerData data,Room room)
	{
		List<BaseRole> roles =data.roleData.role.m_battleTeam.battleLogic.GetRoles();
		List<SceneLogicConfig.BornData> dataList =room.GetBornList();
		// Only Rodeo scenes or CrossServerPVP levels with more than 11 born points reposition
		// roles; in every other case nothing moves.
		if (room.mMapLevelInfo.sceneType == MapLevelInfo.SceneType.Rodeo || room.mMapLevelInfo.levelType == MapLevelInfo.LevelType.CrossServerPVP)
		{
			if (dataList.Count > 11)
			{
				List<string> dbidList = new List<string>(data.GetBattleList());

				for (int i = 0; i < dbidList.Count; i++)
				{
					int bornId = 0;
					if (room.mMapLevelInfo.levelType == MapLevelInfo.LevelType.CrossServerPVP)
						bornId = data.arenaData.getCrossRolePos(dbidList[i]);
					else
						bornId = data.arenaData.getRolePos(dbidList[i]);
					// An arena position of 0 means none is set, so the list index plus one is
					// used; the +5 then skips the first five born entries, e.g. position 3 uses
					// dataList[8].
					if (bornId == 0)
						bornId = i + 1;
					//站位+5
					bornId += 5;
					// Lifted two units before grounding; the grounded position is then recorded as
					// bornPoint.
					roles[i].SetGroundPosition(Vector3.up * 2 + dataList[bornId].m_position);
					roles[i].bornPoint = roles[i].transform.position;
					roles[i].transform.eulerAngles = dataList[bornId].m_direction;
					roles[i].baseController.controller.ForceChangeController("出生", dataList[bornId].m_bornMothed);
				}
			}
		}
	}

	public static void SetEnemyBorn(RoleBattleTeam battleteam, Room room)
	{
		List<BaseRole> roles = battleteam.battleLogic.GetRoles();


		int count = roles.Count;
		// UpAll makes every own role target the first enemy and every enemy target the first own
		// role; Moba only places enemies from born index 3; other types place just the main enemy.
		if (room.mMapLevelInfo.battleType == RoleBattleTeam.BattleType.UpAll)
		{
			List<BaseRole> allmyRole =MainThread.instance.roleManager.battlePlayer.m_battleTeam.battleLogic.GetRoles();
			for(int i = 0; i < allmyRole.Count; i ++)
			{
				allmyRole[i].m_hartred.SetDefaultHartTarget(roles[0]);
			}

			for(int i = 0; i < count; i ++)
			{
				SetRolePos(roles[i], room, i + 3);
				roles[i].CreateAndSetHpBar(false);
				//手动额外加敌我仇恨
				roles[i].m_hartred.SetDefaultHartTarget(allmyRole[0]);
			}
		}
		else if (room.mMapLevelInfo.battleType == RoleBattleTeam.BattleType.Moba)
		{
		
			for (int i = 0; i < count; i++)
			{
				
				SetRolePos(roles[i], room, i + 3);
			}
		}
		
		else
		{
			// Integer Random.Range excludes the upper bound, so index is 0 or 1, and MeBornIndex
			// gets the other of the two.
			int index = Random.Range(0, 2);
			room.MeBornIndex = index == 1 ? 0 : 1;
			SetRolePos(battleteam.GetMainRole(), room, index);
		}
		
		
	}

	private static void SetRolePos(BaseRole role, Room room, int posid)
	{
		SceneLogicConfig.BornData bornData = room.GetBornData(posid);
		// Without born data the role stands two units above the origin with zero rotation; the
		// born controller is switched only for a non-negative method.
		Vector3 pos = Vector3.up * 2;

		Vector3 dir = Vector3.zero;
		if (bornData != null)
		{
			pos += bornData.m_position;
			dir = bornData.m_direction;
		}
		role.SetGroundPosition(pos);
		role.bornPoint = role.transform.position;
		role.transform.eulerAngles = dir;
		if (bornData != null && bornData.m_bornMothed >= 0)
		{
			role.baseController.controller.ForceChangeController("出生", bornData.m_bornMothed);
		}
	}

	protected void SetTimeData()
	{
		// Negative totals are clamped to 0 before reaching the UI.
		int t = this.mRoom.GetTotalTime();
		if (t < 0)
		{
			t = 0;
		}
		MainThread.instance.nguiManager.battleAgent.SetTime(t);
	}
}
