/// <summary>
/// Picks the level logic object for a room. A match on level id is tried first, then one on scene
/// type, and if neither yields an object a plain LevelLogicBase with default hooks is used. Scene
/// type Duplicate splits on level type into the teaching variant or the normal duplicate. Routines
/// maps many level types to their own classes and falls back to the normal duplicate. MainCity,
/// Rodeo and Denglu each map straight to one class. Whatever is chosen gets the room assigned
/// before it is returned, which GetTimePass and GetTimeLeft in the base depend on.
/// </summary>
public class LevelLogicFactory
{
	public const string YINDAO = "100000";
	public static LevelLogicBase GetLevelLogic(Room room)
	{
		MapLevelInfo levelInfo = room.mMapLevelInfo;

		// Because the level id is checked first, an id listed in CreateByLevelId overrides
		// whatever its scene type would select.
		LevelLogicBase logic = CreateByLevelId(levelInfo);
		if (logic == null)
			logic = CreateBySceneType(levelInfo);

		if (logic == null)
		{
			logic = new LevelLogicBase(); //没有任何逻辑时
		}
		logic.mRoom = room;
		return logic;
	}

	static LevelLogicBase CreateByLevelId(MapLevelInfo levelInfo)
	{
		// Matches string constants; any id not listed returns null and hands the choice to the
		// scene type.
		switch (levelInfo.levelId)
		{
			case LevelLogicLevelIdNames.kLevelIdQiYu:
				return new LevelLogicQiyuCoffer();
			case LevelLogicLevelIdNames.kLevelIdBossBuffRed1:
			case LevelLogicLevelIdNames.kLevelIdBossBuffRed2:
			case LevelLogicLevelIdNames.kLevelIdBossBuffRed3:
			case LevelLogicLevelIdNames.kLevelIdBossBuffBlue1:
			case LevelLogicLevelIdNames.kLevelIdBossBuffBlue2:
			case LevelLogicLevelIdNames.kLevelIdBossBuffBlue3:
				// All six red and blue buff boss ids share one class.
				return new LeveLogicBossBuffRedOrBlue();
			case LevelLogicLevelIdNames.kLevelIdBossCatchEscaped1:
			case LevelLogicLevelIdNames.kLevelIdBossCatchEscaped2:
			case LevelLogicLevelIdNames.kLevelIdBossCatchEscaped3:
			case LevelLogicLevelIdNames.kLevelIdBossGold1:
			case LevelLogicLevelIdNames.kLevelIdBossGold2:
			case LevelLogicLevelIdNames.kLevelIdBossGold3:
				// The three escaped and three gold boss ids share one class.
				return new LevelLogicBossGoldOrEscaped();
			case LevelLogicLevelIdNames.kLevelIdBossBigDragon:
				return new LevelLogicBossBigDragon();
			case LevelLogicLevelIdNames.kLevelIdBossSerect:
				return new LevelLogicBossSerect();
		}
		return null;
	}

	static LevelLogicBase CreateBySceneType(MapLevelInfo levelInfo)
	{
		// Scene types not listed return null, which leads to the plain base logic.
		switch (levelInfo.sceneType)
		{
			case MapLevelInfo.SceneType.Duplicate:
				return CreateDuplicate(levelInfo);
			case MapLevelInfo.SceneType.Routines:
				return CreateRoutines(levelInfo);
			case MapLevelInfo.SceneType.MainCity:
				return new LevelLogicMainCity();
			case MapLevelInfo.SceneType.Rodeo:
				return new LevelLogicRodeo();
			case MapLevelInfo.SceneType.Denglu:
				return new LevelLogicLogin();
		}
		return null;
	}

	static LevelLogicBase CreateRoutines(MapLevelInfo levelInfo)
	{
		// Unlike CreateBySceneType, this never returns null: unlisted level types fall back to
		// LevelLogicDuplicateNormal.
		switch (levelInfo.levelType)
		{
			case MapLevelInfo.LevelType.ChaoShenZhiLu:
				return new LevelLogicChaoShenZhiLu();
			case MapLevelInfo.LevelType.FriendTeam:
				return new LevelLogicFriendTeam();
			case MapLevelInfo.LevelType.MobaPVP:
			case MapLevelInfo.LevelType.MobaNpc:
				// Both Moba level types share LevelLogicMoba.
				return new LevelLogicMoba();
			case MapLevelInfo.LevelType.GuildBoss:
				return new LevelLogicGuildBoss();
			case MapLevelInfo.LevelType.GuildWar:
				return new LevelLogicGuildWar();
			case MapLevelInfo.LevelType.Fuwen:
				return new LevelLogicBossRune();
			case MapLevelInfo.LevelType.Leitai:
				return new LevelLogicRing();
			case MapLevelInfo.LevelType.CrossServerPVP:
				return new LevelLogicCrossServerPvP();
            case MapLevelInfo.LevelType.SuoYaoTa:
                return new LevelLogicSuoYaoTa();
            case MapLevelInfo.LevelType.PVPTest:
                return new LevelLogicPvPTest();
            case MapLevelInfo.LevelType.Play_XiaoLong:
                return new LevelLogicBossSmallDragon();
        }
		return new LevelLogicDuplicateNormal();
	}

	static LevelLogicBase CreateDuplicate(MapLevelInfo levelInfo)
	{
		// Only YinDao differs; every other duplicate level type gets the normal duplicate logic.
		switch (levelInfo.levelType)
		{
			case MapLevelInfo.LevelType.YinDao:
				return new LevelLogicDuplicateTeach();
		}
		return new LevelLogicDuplicateNormal();
	}
}

/// <summary>
/// Level id strings compared with MapLevelInfo.levelId. Only the QiYu, buff, escaped, gold, big
/// dragon and secret ids are used in CreateByLevelId; the classes for small dragon, ring, guild
/// war, rune and cross-server levels are chosen by level type in CreateRoutines.
/// </summary>
public class LevelLogicLevelIdNames
{
	/// <summary>
	/// 奇遇场景id
	/// </summary>
	public const string kLevelIdQiYu = "qiyuCoffer";
	/// <summary>
	/// 红色BufBossid
	/// </summary>
	public const string kLevelIdBossBuffRed1 = "play_huoquan1";
	public const string kLevelIdBossBuffRed2 = "play_huoquan2";
	public const string kLevelIdBossBuffRed3 = "play_huoquan3";
	/// <summary>
	/// 蓝色BufBossid
	/// </summary>
	public const string kLevelIdBossBuffBlue1 = "play_bingguan1";
	public const string kLevelIdBossBuffBlue2 = "play_bingguan2";
	public const string kLevelIdBossBuffBlue3 = "play_bingguan3";
    /********************************小龙BOSS*******************************/
	public const string kLevelIdBossSmallDragon1 = "play_xiaolong1";
    public const string kLevelIdBossSmallDragon2 = "play_xiaolong2";
    public const string kLevelIdBossSmallDragon3 = "play_xiaolong3";
    public const string kLevelIdBossSmallDragon4 = "play_xiaolong4";
    public const string kLevelIdBossSmallDragon5 = "play_xiaolong5";
    public const string kLevelIdBossSmallDragon6 = "play_xiaolong6";
    public const string kLevelIdBossSmallDragon7 = "play_xiaolong7";
    public const string kLevelIdBossSmallDragon8 = "play_xiaolong8";
    public const string kLevelIdBossSmallDragon9 = "play_xiaolong9";
    public const string kLevelIdBossSmallDragon10 = "play_xiaolong10";
	/// <summary>
	/// 抓叛徒BOSS
	/// </summary>
	public const string kLevelIdBossCatchEscaped1 = "play_taofan_1";
	public const string kLevelIdBossCatchEscaped2 = "play_taofan_2";
	public const string kLevelIdBossCatchEscaped3 = "play_taofan_3";
	/// <summary>
	/// 打方块财神boss
	/// </summary>
	public const string kLevelIdBossGold1 = "play_jinbi_1";
	public const string kLevelIdBossGold2 = "play_jinbi_2";
	public const string kLevelIdBossGold3 = "play_jinbi_3";
	/// <summary>
	/// 双人本
	/// </summary>
	public const string kLevelIdTeam2 = "play_team_2";
	/// <summary>
	/// 屠龙boss
	/// </summary>
	public const string kLevelIdBossBigDragon = "play_dalong";
	/// <summary>
	/// 神秘副本boss
	/// </summary>
	public const string kLevelIdBossSerect = "shenmiboss";
	/// <summary>
	/// 符文副本boss
	/// </summary>
	public const string kLevelIdBossRune = "jingjichang_taem";
	/// <summary>
	/// 竞技场
	/// </summary>
	public const string kLevelIdArena = "jingjichang";
	/// <summary>
	/// 擂台
	/// </summary>
	public const string kLevelIdRing = "play_leitai";
	/// <summary>
	/// 工会战
	/// </summary>
	public const string kLevelGuildWar = "play_unionWar";
	/// <summary>
	/// 跨服
	/// </summary>
	public const string kLevelCrossServerPVP = "play_CrossServerPVP";
    //PVP测试场景
    public const string kLevelPVPTest = "test_play_CrossServerPVP";
}
