/*
 * Keeps a static list of active drop objects, which RoleDropPickUp adds and removes as its objects
 * are enabled and disabled, and answers range queries against the battle player's position. Items
 * can be found by nearness, tested against a fixed 30-unit range, or collected in bulk.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

//角色剩余的掉落物最近列表
public class RoleDropItemCanSee  {
	public const float MAX_ITEM_DROP_DISTANCE = 30;
	/// <summary>
	/// Add and Remove check Contains first, so an object is listed at most once.
	/// </summary>
	static List<RoleDropPickUp> s_list = new List<RoleDropPickUp>();

	public static void Add(RoleDropPickUp go){
		if(!s_list.Contains(go))
			s_list.Add(go);
	}

	public static void Clear(){
		s_list.Clear();
	}

	public static void Remove(RoleDropPickUp go){
		if(s_list.Contains(go))
			s_list.Remove(go);
	}

	//获取最近的道具角色
	public static GameObject GetClosestItem(){
		float closeDistance = ConfigBattleLocal.instance.RoleDropPickUpDistance;
		float minDistance = float.MaxValue;
		RoleDropPickUp minItem = null;
		Vector3 playerPos = MainThread.instance.roleManager.battlePlayer.transform.position;
		for(int i = 0;i < s_list.Count;++i){
			float dis = Vector3.Distance (playerPos, s_list [i].transform.position);
			if(minItem == null || dis < minDistance){
				if(dis < MAX_ITEM_DROP_DISTANCE){
					minItem = s_list[i];
					minDistance = dis;
					if(dis < closeDistance){
						break;
					}
				}
			}
		}
		if (minItem == null)
			return null;
		return minItem.gameObject;
	}

	public static bool IsCanSee2PickUp(RoleDropPickUp data){
		Vector3 targetPos = Vector3.zero;
		Role role = MainThread.instance.roleManager.battlePlayer;
		if (role == null || role.transform == null)
		    return false;

		targetPos = role.transform.position;

		float dis = Vector3.Distance (targetPos, data.transform.position);
		if(dis < MAX_ITEM_DROP_DISTANCE){
			return true;
		}
		return false;
	}
	
	//收集范围内的道具
	public static void PickUpCloseItems(){

		// On these levels, or on any FriendTeam level, every unpicked drop is collected whatever
		// its distance.
		bool isGoldLevel = LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.levelId == "play_jinbi_1" ||
			LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.levelId == "play_jinbi_2" ||
			LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.levelId == "play_jinbi_3" || 
			LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.levelType == MapLevelInfo.LevelType.FriendTeam;

		for(int i = 0;i < s_list.Count; ++i){
			if(s_list[i].m_data.hadPickUp)
				continue;
		
			if(isGoldLevel || IsCanSee2PickUp (s_list[i])){
				RoleDropManage.PickUpItem(s_list[i].m_data);
			}
		}
	}
}
