/// <summary>
/// This module has requests 1 to 6 only and defines no push codes.
/// </summary>
public class MODULE_CSZL
{
	//命令
	public const int GET_INFO = 1;	//获取信息
	public const int CHOOSE_HERO = 2;	//选择英雄
	public const int Start_Hard = 3;	//开始战斗
	public const int WAVE_END = 4;	//完成波数
	public const int RESET_TIME = 5;	//重置时间
	public const int Sao_Dang = 6;	//扫荡
}
