/// <summary>
/// Default rules for a level; every hook is a no-op or a permissive default, so a subclass
/// overrides only what differs. mRoom is set by LevelLogicFactory right after construction.
/// </summary>
public class LevelLogicBase
{
	public Room mRoom;

	public LevelLogicBase()
	{
	}

	/// <summary>
	/// 开始加载场景
	/// </summary>
	public virtual System.Collections.IEnumerator Load()
	{
		yield return 0;
	}

	/// <summary>
	/// 场景是否加载完成
	/// </summary>
	public virtual bool IsLoadFinish()
	{
		return true;
	}

	/// <summary>
	/// 当加载完成时调用
	/// </summary>
	public virtual void OnFinishLoad()
	{
	}

	/// <summary>
	/// 当场景加载完全(包括创建玩家和怪物)时调用
	/// </summary>
	public virtual void OnFinishLoadEnd()
	{
	}

	/// <summary>
	/// 当切换场景完成时调用(主界面比较会调用)
	/// </summary>
	public virtual void OnFinishChangeScene()
	{
	}

	/// <summary>
	/// 当此关卡已经开始,无需再去加载场景时
	/// </summary>
	public virtual bool IsCanBeginLogic()
	{
		return true;
	}

	/// <summary>
	/// 当设置召唤师出生点
	/// </summary>
	public virtual void SetSummonerRolesBorn()
	{
	}

	/// <summary>
	/// 当赢或输
	/// </summary>
	/// <param name="win">If set to <c>true</c> win.</param>
	public virtual void OnWinLost(bool win)
	{
		
	}

	/// <summary>
	/// 定期刷新
	/// </summary>
	public virtual void OnUpdate()
	{
	}
	public virtual void OnEndingUpdate()
	{
		
	}

	/// <summary>
	/// 当离开关卡,资源释放时
	/// </summary>
	public virtual void OnRelease()
	{
	}

	/// <summary>
	/// 当在此关卡创建出角色
	/// </summary>
	public virtual void OnCreateRole(BaseRole role)
	{
	}

	/// <summary>
	/// 是否有预加载资源
	/// </summary>
	public virtual bool IsNeedPreLoadResource()
	{
		return true;
	}
	/// <summary>
	/// 当角色主角色死后就播放此函数
	/// </summary>
	public virtual void OnPlayerDead()
	{
		// Default death handling sends the player back to the main city after a 3 second wait;
		// battle levels override this.
		MainThread.instance.sceneChange.ChangeZhuchengWaitSeconds(3f);
	}
	
	public virtual void OnUpdateProgressBar(float progress)
	{
	}

	/// <summary>
	/// 是否需要创建主角色(是否为z_renwu)
	/// </summary>
	public virtual bool IsNeedCreatePlayer()
	{
		return true;
	}

	/// <summary>
	/// 获取自定义主角色资源名,当不为空时则会调用这个方法获取角色资源
	/// </summary>
	public virtual System.Collections.Generic.List<string> CustomCreatePlayer()
	{
		return null;
	}

	/// <summary>
	/// 是否用地图寻路系统处理移动
	/// </summary>
	public virtual bool UsePathSystem()
	{
		return true;
	}

	/// <summary>
	/// 是否忽略一些特效,比如传送,齿轮
	/// </summary>
	public virtual bool IsIgnoreSomeEffect()
	{
		return false;
	}

	/// <summary>
	/// 是否忽略队友的输
	/// </summary>
	public virtual bool IsIgonreTeamLost()
	{
		return false;
	}

	/// <summary>
	/// 时间过了多少
	/// </summary>
	public float GetTimePass()
	{
		// Before the scene logic exists the elapsed time reads as 0, not an error.
		if (mRoom.mSceneLogic == null)
		{
			return 0;
		}
		return mRoom.mSceneLogic.timePass;
	}

	/// <summary>
	/// 剩多少时间
	/// </summary>	
	protected float GetTimeLeft()
	{
		// Returns 0 while there is no scene logic, so callers that treat 0 as "time up" will end
		// the level at once in that state.
		if (mRoom.mSceneLogic == null)
		{
			return 0;
		}
		return mRoom.mSceneLogic.timeLeft;
	}
}
