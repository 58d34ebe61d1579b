/*
 * Battle panel shared by several PVP modes. Awake publishes the static instance; InitImp registers
 * the panel with the battle agent and wires the auto-battle button; OnDispose unregisters it and
 * clears the instance. UpdatePanel fills the left side with the local summoner. For the right side
 * it uses the parameter if given, otherwise the agent that matches the current map or level type.
 * The start and timeout animations each show an object for four seconds through a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//新战斗面板 社交战斗，名人堂战斗，跨服战都会使用这个面板
public class UIGameArenaPanel : UIPanelBase
{

	public static UIGameArenaPanel instance;

	public UIGameHead head;
	public UIGameFuj fujiang;
	public UIGameJiNeng jineng;
	public UIGameEnemy enemy;

	public UIGameTime gameTime;

	public UIGamePlayer m_leftPlayer;
	public UIGamePlayer m_rightPlayer;
	public UILabel m_playerTipsLabel;

	public GameObject aniStart;
	public GameObject aniTimeOut;

	public UIButton m_guajiBtn;

	public UIPanel uiEffectPlanel;

	private UIGameBattle battleAgent;

	protected override void OnDispose()
	{
		// Passing null clears the battle agent's reference, so the agent stops using this panel
		// after disposal.
		battleAgent.InitGAPanel(null);
		instance = null;
	}

	/// <summary>
	/// The button only shows a hint, and only in the Rodeo scene and in cross-server PVP; in other
	/// modes the click does nothing here.
	/// </summary>
	private void OnGuaji()
	{
		if (LevelLogicManage.instance.GetMapType() == MapLevelInfo.SceneType.Rodeo)
		{
			NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("排位赛中不能切换手动操作"), 0f);
		}
		else if (LevelLogicManage.instance.GetLevelType() == MapLevelInfo.LevelType.CrossServerPVP)
		{
			NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("跨服演武不能切换手动操作"), 0f);
		}
	}

	void Awake()
	{
		instance = this;
	}
	
	protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;

        isLayerOne = false;//二级GL界面
        shouldHideMainCam = false;

		//设置当前GlPanel，让战斗界面知道该显示隐藏什么
		battleAgent = mainThread.nguiManager.battleAgent;
		battleAgent.InitGAPanel(this);

		EventDelegate.Add(m_guajiBtn.onClick,OnGuaji);
	}

	public override void UpdatePanel(object parms)
	{
		m_leftPlayer.SetPlayer(GameData.instance.summoner);
		// An explicit SummonerData parameter wins over the mode-based lookups below, which are
		// tried in order.
		if (parms != null && parms is SummonerData)
		{
			m_rightPlayer.SetPlayer((SummonerData)parms);
		}
		else if (LevelLogicManage.instance.GetMapType() == MapLevelInfo.SceneType.Rodeo)
		{
			m_rightPlayer.SetPlayer(MainThread.instance.nguiManager.arenAgentNew.lastSummonerData);
		}
		else if (LevelLogicManage.instance.GetLevelType() == MapLevelInfo.LevelType.CrossServerPVP)
		{
			m_rightPlayer.SetPlayer(NGUIManager.instance.crossFightAgent.lastSummonerData);
		}
        else if (LevelLogicManage.instance.GetLevelType() == MapLevelInfo.LevelType.PVPTest)
        {
            m_rightPlayer.SetPlayer(NGUIManager.instance.gmCMDAgent.m_pvpTestData);
        }
		else
		{
			Debuger.LogError("pvp面板没有处理对方玩家数据");
		}
		
		// Stopping by name first restarts the 10-second tip timer, so an older coroutine cannot
		// hide the label early after a second update.
		StopCoroutine("ShowRoleChangeTips");
		StartCoroutine("ShowRoleChangeTips");
	}

	private IEnumerator ShowRoleChangeTips()
	{
		m_playerTipsLabel.gameObject.SetActive(true);
		yield return new WaitForSeconds(10);
		m_playerTipsLabel.gameObject.SetActive(false);
	}
	
	//播放上面的特效播放
	public void PlayUIEffect(string effectName,Vector3 pos,float destroyTime)
	{
		if(uiEffectPlanel != null)
		{
			UIHelper.CreateUIEff(uiEffectPlanel,effectName,pos,destroyTime);
		}
	}
	
	public void PlayStartAni()
	{
		//进行战斗显示倒计时
		StartCoroutine(CoStopStartAni());	
		
	}
	public void StopStartAni()
	{
		aniStart.SetActive(false);
	}
	
	IEnumerator CoStopStartAni()
	{
		// Turning the object off and then on again triggers its enable callbacks anew, so a call
		// made while the animation is showing starts it over.
		aniStart.SetActive(false);
		
		aniStart.SetActive(true);
		yield return new WaitForSeconds(4);
		StopStartAni();
	}
	
	public void PlayTimeOutAni()
	{
		StartCoroutine(CoPlayTimeOutAni());	
	}
	
	public void StopTimeOutAni()
	{
		aniTimeOut.SetActive(false);
	}
	
	IEnumerator CoPlayTimeOutAni()
	{
		var tween = aniTimeOut.GetComponent<UIPlayTweenEx>();
		
		aniTimeOut.SetActive(true);
		// Rewinding the tween before playing makes every call play from the beginning.
		tween.ResetToBeginning();
		tween.Play(true);
		
		yield return new WaitForSeconds(4);
		
		StopTimeOutAni();
	}
}
