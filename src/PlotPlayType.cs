/// <summary>
/// Integer plot entry kinds that PlotManager derives from each id. A numeric id is divided by
/// 100000 (for example, "1300005" gives 13, SCENE_BUBBLE_CAMERA), and an id containing '#' gets -2.
/// </summary>
public class PlotPlayType
{
	public const int COMMON_TALK = 1;           //公共类型对白
	public const int SCENEANIM_PAUSE = -2;      //动画暂停点处理 
	public const int COMMON_SCENEANIM = 2;      //公用的过场动画
	public const int COMMON_BUBBLE = 3;         //公共屏幕说话文本，与2D精灵或3D无关
	public const int SPRITE_TALK = 7;			//2D精灵说话引导，配BigSprite使用
	public const int SCENEANIM = 11;            //场景过场动画
	public const int SCENE_BUBBLE = 12;         //场景元件说话文本，场景元件不移动镜头
	public const int SCENE_BUBBLE_CAMERA = 13;  //场景元件说话文本，场景元件移动镜头
	public const int BIG_SPRITE_TALK_GUIDE = 14;			//2D精灵说话引导，配BigSprite使用,摄像机关闭之前
	public const int SCENE_ACTION = 30;         //场景演出
}
