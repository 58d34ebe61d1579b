/// <summary>
/// Integer command codes for the guild war module, held as compile-time constants. Names beginning
/// with PUSH take negative values from -1 to -3. The other codes run from 1 to 14 with no gaps or
/// repeats, so a new request code would take 15.
/// </summary>
public class MODULES_GUILDWAR
{
	//命令
    public const int PUSH_COMMAND_FACTION_OCCUPY = -1;//推送，陷入战斗
    public const int COMMAND_FACTION_IOFO  = 1;//个人基本信息
	public const int COMMAND_FACTION_SET_FIGHT  = 2;//部署
	public const int COMMAND_FACTION_SPOT_INFO  = 3;//战场信息
	public const int COMMAND_FACTION_HERO_INFO  = 4;//英雄信息
	public const int COMMAND_FACTION_ADD_TEAM  = 5;//前往战场
	public const int COMMAND_FACTION_ENTERE_FIGHT  = 6;//战斗
	public const int COMMAND_FACTION_END_FIGHT  = 7;//战斗
	public const int COMMAND_FACTION_FALLING  = 8;//后退
    public const int COMMAND_FACTION_RANK = 9;//战场排行
    public const int COMMAND_FACTION_PLAYER_RANK = 10;//玩家排行
    public const int COMMAND_FACTION_ALL_SCHEDULE = 11;//全部日程
    public const int COMMAND_FACTION_BOSS_DEL_TEAM = 12;//击败BOSS返回
    public const int COMMAND_FACTION_FOCUS_SPOT = 13;//关注跨服据点
    public const int COMMAND_FACTION_HERO_RELIVE = 14;//英雄复活

	public const int PUSH_COMMAND_FACTION_NOTICE = -2; // 推送，军团印记即将删除
	public const int PUSH_COMMAND_FOCUS_SPOT = -3;//关注战场可竞选
}
