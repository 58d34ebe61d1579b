//游戏登陆sdk，游戏中，sdk暂时没有登陆数据登陆，游戏当前情况下使用的用户数据
//中途改变  就改这个
public class DallavikSdkAccountInfo
{
//角色的id
	public string user_info_id;
//角色的nickname
	public string user_info_name;
	//角色的等级
	public string user_info_level;

}
