namespace CE
{
	/// <summary>
	/// Ids of the battle events fired through SceneEventSet.
	/// </summary>
	public enum eSceneEventType
	{
		use_skill,
		battle_player_hurt,
		battle_player_hitOut,
	}
}
