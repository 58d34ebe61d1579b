namespace CE
{
	/// <summary>
	/// Ids of the events fired through GlobalEventSet.
	/// </summary>
	public enum eEventType
	{
		changeScene,
		sceneAnimEnd,
		PLAYER_BAG_FRESH,
		SOUL_PLAYER_BAG_FRESH,
		PLAYER_PATH_FINISH,
		spirit_talk_end,
		plot_enterDuplicate,
		plot_playerSceneReward,
		guide_playerGobackCity_pre,
		guide_playerGobackCity,
		guide_playerLevelChange,
		guide_playerMissionFinish,
		guide_enterSysPanel,
		guide_force_mission,
		guide_constraintEvent,
	}
}
