/// <summary>
/// Command codes for the little dragon mode: requests 1 to 5 cover battle, results, buffs, ranks
/// and gold gems, and push -1 reports area state.
/// </summary>
public class MODULE_LITTLE_DRAGON
{
	//命令
	public const int COMMAND_LITTLE_DRAGON_BATTLE = 1; //点击开始战斗
	public const int COMMAND_LITTLE_DRAGON_OVER_STATUS = 2; //结算界面
	public const int COMMAND_LITTLE_DRAGDON_ADD_BUFF = 3; //捡到buff
	public const int COMMAND_LITTLE_DRAGON_RANK_LIST = 4; //排行榜
	public const int COMMAND_LITTLE_DRAGON_ADD_GOLD_GEM = 5;
	public const int PUSH_LITTLE_DRAGON_INFO = -1; //推送每个area的状态

}
