/*
 * Passes the event parameter to the current room's scene logic as an NPC refresh, and fails when
 * there is no room or no scene logic.
 */
using UnityEngine;

public class RefreshSceneObjectEvent : BaseEvent
{
	public const string NAME = "刷新怪";

	public RefreshSceneObjectEvent()
	{
	}

	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		Room currentRoom = MainThread.instance.roomManager.GetCurrentRoom();
		if (currentRoom == null || currentRoom.mSceneLogic == null)
		{
			return false;
		}
		currentRoom.mSceneLogic.NpcRefresh(param);
		return true;
	}
}
