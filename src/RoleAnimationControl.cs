/*
 * Drives a role's legacy Animation component: RoleAnimationControl chooses and plays clips, and
 * AnimationSkillControl changes a clip's playback speed over time from per-frame rate tables. Play
 * resets the speed to 1, stops the previous rate table and, for clips other than PAOBU, starts the
 * table matched by clip name. Update is then called every frame: a pending pause-frame time
 * freezes the clip, and otherwise the rate table advances. AniMove picks the run or idle clip from
 * movement and scales the run speed. SetPause and SetPauseTime each save the current speed and
 * restore it later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Applies a list of (begin frame, rate) entries to one AnimationState; Play must come before
/// UpdateRate, and Stop detaches the state so later calls do nothing.
/// </summary>
public class AnimationSkillControl{
	public ConfigAnimationRate m_rate;
	string m_modId;
	int m_rateId;
	float m_speed;
	bool m_loop;
	bool m_finish;
	AnimationState m_st;
	public AnimationSkillControl(){
	}

	/// <summary>
	/// Loads the rate list keyed by the role's model id, the skill's animation and the skill id.
	/// </summary>
	public AnimationSkillControl(BaseRole role,SkillPrototype prototype){
		m_rate = ConfigAnimationRateLoad.GetAnimationRateList (role.prototype.modId, prototype.animation, prototype.id);
	}

	public void Play(AnimationState st, string name,bool isloop){
		m_loop = isloop;
		m_st = st;
		m_rateId = 0;
		m_finish = false;
		// Applies the first entry's rate at once, before its begin frame is reached.
		RefreshRate ();
	}

	public void Stop(){
		m_st = null;
	}
	/// <summary>
	/// 刷新速度
	/// </summary>
	void RefreshRate(){
		if (m_st == null)
			return;
		// With no table, an empty one or an exhausted index, the clip plays at normal speed.
		if (m_rate == null || m_rate.rateList.Count == 0 || m_rateId >= m_rate.rateList.Count) {
			m_st.speed = 1;
			return;
		}
		m_speed = m_rate.rateList [m_rateId].rate;
		m_st.speed = m_speed;
	}
	
	/// <summary>
	/// 更新速度
	/// </summary>
	public void UpdateRate(){
		if (m_st == null || m_finish)
			return;
		if (MainTime.instance.IsGameAnimPause ())
			return;
		// A zero speed means something froze the clip; RefreshRate applies the current entry's
		// rate again.
		if (m_st.speed == 0)		//动作恢复正常需刷新速度
			RefreshRate ();
		if (m_rate == null || m_rate.rateList.Count == 0)
			return;
		// Clip time is turned into a frame at 24 per second; for example 0.5 s gives frame 12, so
		// an entry with begin 10 is applied and the index moves on.
		int frame = (int)(m_st.time * RoleAnimationControl.FRAME_RATE);
		if (frame >= m_rate.rateList[m_rateId].begin) {
			m_speed = m_rate.rateList[m_rateId].rate;
			m_st.speed = m_speed;
			m_rateId++;
			// A looping clip starts the table again from entry 0; a one-shot clip stops changing
			// speed after the last entry.
			if(m_rateId >= m_rate.rateList.Count){
				if(m_loop){
					m_rateId = 0;
				}else{
					m_finish = true;
				}
			}
		}
	}
}

//角色动画相关的控制
public class RoleAnimationControl {
	//动作类型
	enum AniType
	{
		Other,		//其他动作
		Daiji,			//待机
		Run,			//跑的动作
	}

	public const string ZHUCHENG_DAIJI = "zhuchengdaiji";
	public const string SIWANG = "siwang";
	public const string JIFAN = "jifan";// 0.9秒;
	public const string JIDAO = "jidao";// 1秒;
	public const string QISHEN = "qishen"; // 0.5秒;

	public string ZHANDOU_DAIJI = "zhandoudaiji";
	public string PAOBU = "paobu";
	public string JIFEI = "jifei";  // 0.867秒;
	public string BEIJI = "beiji";  // 0.633秒;

	public const int FRAME_RATE = 24;
	/// <summary>
	/// Run speeds are divided by this base, so moving at 6 plays the run clip at speed 1.
	/// </summary>
	public const float DEF_MOVE_ANIM_SPEED = 6f;	//跑步动作标准配置的移动速度
	private const float PAOBU_MIN_SPEED = 0.1f;		//跑步动作最小可设置的速度	
	private BaseController m_baseController;
	private string m_modId;
	private Animation m_ani;
	private AnimationState m_st;
	private AniType m_aniType = AniType.Other;

	private float m_tmpMoveSpeed = 0;
	private EffectTriggerManage m_effectManage;
	private float m_pauseSpeed = 1;

	private float m_pauseFrameTime = 0;		//暂停帧动作持续时间
	private float m_pauseFrameSpeed = 0;	//暂停帧动作之前的播放速度
	private float m_defPaobuAnimSpeed = DEF_MOVE_ANIM_SPEED;	//跑动动作播放速度的基础值 , 最大不能超过原始值
	private string m_curAniName = string.Empty;
	private bool m_isPause = false;
	public WingsManage m_wingsManage;

	public AnimationSkillControl m_aniConfig = new AnimationSkillControl ();
	public bool isActive = true;
	private float m_playAniTimeRecord = 0f;
	private Dictionary<string, ConfigAnimationRate> m_animationRates;

	/// <summary>
	/// If model is null or has no Animation, the constructor returns early and m_animationRates
	/// stays null; Play checks m_ani first, so the dictionary is never read in that case.
	/// </summary>
	public RoleAnimationControl(BaseController baseController,string modId,GameObject model){
		if (model == null)
			return;
		this.m_baseController = baseController;
		this.m_modId = modId;
		this.m_ani = model.GetComponent<Animation>();
		if (m_ani!=null) {
			m_ani.playAutomatically = false;
			m_ani.Stop();
			// AlwaysAnimate keeps the clip advancing while the renderer is off screen.
			m_ani.cullingType = AnimationCullingType.AlwaysAnimate;
			m_effectManage = m_ani.GetComponent<EffectTriggerManage>();
			AnimationState st = m_ani[ZHANDOU_DAIJI];
			if (st != null) {
				m_ani.clip = st.clip;
			}
		} else {
		    return;
		}
		ResetPaobuAnimRate ();
		m_animationRates = ConfigAnimationRateLoad.GetModelAniRoleList (modId);
	}
	
	/// <summary>
	/// Uses the model's configured base speed, or the default, times the controller's x scale; for
	/// example a base of 6 at scale 1.5 gives 9. Needs m_baseController to be set.
	/// </summary>
	public void ResetPaobuAnimRate(){
		MoveAnimSpeedConfig config = MoveAnimPrototype.GetMoveSpeed(m_modId,PAOBU);
		this.m_defPaobuAnimSpeed = DEF_MOVE_ANIM_SPEED;
		if(config != null){
			this.m_defPaobuAnimSpeed = config.m_defMoveSpeed;
		}
		this.m_defPaobuAnimSpeed = this.m_defPaobuAnimSpeed * m_baseController.transform.localScale.x;
	}
	
	public void SetEffectManage(EffectTriggerManage effectManage)
	{
		m_effectManage = effectManage;
	}

	/// <summary>
	/// The idle clip name depends on the map: ZHUCHENG_DAIJI in the main city, ZHANDOU_DAIJI
	/// elsewhere.
	/// </summary>
	public string DAIJI{
		get{
			if(LevelLogicManage.instance.GetMapType() == MapLevelInfo.SceneType.MainCity)
				return ZHUCHENG_DAIJI;
			else
				return ZHANDOU_DAIJI;
		}
	}

	//是否需要预备动作
	public bool IsNeedQishen(string name){
		return name == JIDAO || name == JIFEI || name == JIFAN;
	}
	public bool IsPlayDaiji(){
		return m_aniType == AniType.Daiji;
	}
	public bool IsRun(){
		return m_aniType == AniType.Run;
	}
	/// <summary>
	/// Moves an idle, disabled or running role to the idle loop with a crossfade, and does the same
	/// for a clip held on its last frame by ClampForever; other clips keep playing.
	/// </summary>
	public void GamePause(){
		if (m_ani == null || m_isPause)
			return;
		string showAni = null;
		if (m_st == null || !m_st.enabled || m_st.name == PAOBU) {
			showAni = DAIJI;
		} else if (m_st.name != DAIJI) {
			if(m_ani.wrapMode == WrapMode.ClampForever){
				m_ani.Stop();
				showAni = DAIJI;
			}
		}
		if (showAni != null)
			Play (showAni, WrapMode.Loop, true);
	}
	//播放移动动作
	public void AniMove(Vector3 speed){
		if (m_ani == null)
			return;
		if (!m_ani.gameObject.activeSelf)
			return;
		string aniName = null;
		speed.y = 0;
		float magnitude = speed.magnitude;
		if (magnitude > 0f) {
			if (m_aniType != AniType.Run || !m_st.enabled)
				aniName = PAOBU;
		} else {
			if (m_aniType != AniType.Daiji || !m_st.enabled)
				aniName = DAIJI;
		}
		if (aniName != null) {
			Play (aniName, WrapMode.Loop, false);
		}
		if (m_aniType == AniType.Run)
			UpdateRunRate (magnitude);
	}

	public void Stop(){
		m_ani.Stop ();
		m_st = null;
		m_aniType = AniType.Other;
	}

	//判断是否有这个动作
	public bool HasAnimation(string ani){
		if (m_ani == null || ani == null)
			return false;
		return m_ani [ani] == null ? false : true;
	}

	public string GetCurAniState(){
		return m_curAniName;
	}
	/// <summary>
	/// Returns null without playing when the controller is inactive, there is no Animation, the
	/// name is empty, the object is inactive or the clip does not exist.
	/// </summary>
	public AnimationState Play(string name, WrapMode mode, bool isfade = true, bool useEffect =true){
		if (!isActive)
			return null;
		if (m_ani == null || string.IsNullOrEmpty(name) || !m_ani.gameObject.activeSelf) {
			return null;
		}
		// Clears any pause first; this puts the saved speed back on the previous state before m_st
		// is replaced.
		SetPause (false);
		if (m_baseController.debugAni) {
			Debuger.LogError (" 播放动作= " + name + " " + mode + " " + isfade + " 上个动作=" + m_curAniName + " time="+(Time.realtimeSinceStartup - m_playAniTimeRecord));
		}
		m_playAniTimeRecord = Time.realtimeSinceStartup;
		m_ani.wrapMode = mode;
		AnimationState st = m_ani[name];
		if (st == null) {
			return null;
		}
		//this.curAniName 只用于增加战斗延迟判定的日志
		m_curAniName = name;
		m_st = m_ani[name];
		m_st.speed = 1f;
		//播放的动作
		m_aniConfig.Stop ();
		if (m_curAniName == PAOBU) {
			m_aniType = AniType.Run;
		} else {
			if(m_curAniName == DAIJI){
				m_aniType = AniType.Daiji;
				RoleController controller = m_baseController as RoleController;
				if(controller != null)
					controller.character.m_roleModel.m_renderManage.ResetBone();
			}else{
				m_aniType = AniType.Other;
			}
			// On a miss, TryGetValue sets m_rate to null and Play is skipped, so the detached
			// control stays idle.
			if(m_animationRates.TryGetValue(m_curAniName,out m_aniConfig.m_rate)){
				m_aniConfig.Play(m_st,name,mode == WrapMode.Loop);
			}
		}
		//播放增加特效
		if (m_wingsManage != null) {
			if (m_aniType == AniType.Run)
				m_wingsManage.SetAniSpeed (1.5f);
			else
				m_wingsManage.SetAniSpeed (1);
		}

		// Crossfading blends from the current clip; otherwise all clips stop and this one starts
		// at once.
		if (isfade)
			m_ani.CrossFade (name);
		else {
			m_ani.Stop();
			m_ani.Play(name);
		}
		if (m_effectManage != null && useEffect && ComGMTest.s_modelEffect)
			m_effectManage.PlayAni (name,false);
        // Runs one update at once so that a pending pause-frame freeze or rate change applies to
        // the new clip.
        Update();
		return st;
	}

	public Animation GetAni(){
		return m_ani;
	}

	/// <summary>
	/// 是否处于暂停帧
	/// </summary>
	/// <returns></returns>
	public bool IsPauseFrame(){
		return m_pauseFrameTime > 0;
	}

	//每帧更新
	public void Update(){
		// A full pause freezes the clip on its own through SetPause, so pause-frame countdown and
		// rate tables are skipped while it lasts.
		if (m_ani == null || m_st == null || m_isPause)
			return;
		//暂停下，动作播放速度为0
		if (m_pauseFrameTime > 0){
			m_st.speed = 0;
			// The countdown uses the game clock's delta, and the clip is held at speed 0 until it
			// reaches zero.
			m_pauseFrameTime -= MainTime.instance.timeDelta;
			// A saved speed of 0 is not restored, so the clip stays frozen until something else
			// sets its speed.
			if(m_pauseFrameTime <= 0 && m_pauseFrameSpeed != 0f){
				m_st.speed = m_pauseFrameSpeed;
			}
			return;
		}
		m_aniConfig.UpdateRate ();
	}

	//跑步动作速度的动态控制
	//当前角色移动速度，在加速后会风服
	public void UpdateRunRate(float speed){
		if (m_pauseFrameTime > 0)
			return;
		if (m_st != null && m_aniType != AniType.Run)
			return;
		if (speed!= m_tmpMoveSpeed && m_st != null) {
			m_tmpMoveSpeed = speed;
			m_st.speed = speed / m_defPaobuAnimSpeed;
		}
		//角色上发出的脚步声
		if (MainThread.instance.roleManager.battlePlayer != null && MainThread.instance.roleManager.battlePlayer.baseController == m_baseController) {

			// For the battle player, a footstep plays when the frame within the current loop is a
			// multiple of half the loop length; a 1 s clip spans 24 frames, so the hit frame is
			// 12.
			int frameSpan = Mathf.RoundToInt(m_st.length * FRAME_RATE);
			int currentFrame = Mathf.RoundToInt((m_st.time - (m_st.length * (int)(m_st.time/m_st.length)))*24);
			int hitframe = Mathf.RoundToInt(frameSpan*0.5f);
			// Prevents a modulo by zero for clips shorter than one frame.
			if(hitframe == 0)
				hitframe = 1;
			if(currentFrame % hitframe == 0)
				SndManage.PlayEffectSnd("misc_act_footstep",m_baseController.transform,1);
		}
		
	}

	/// <summary>
	/// 设置暂停帧的持续时间
	/// </summary>
	/// <param name="time">Time.</param>
	public void SetPauseTime(float time){
		// Passing 0 while a pause frame is holding the clip restores the saved speed at once.
		if (m_pauseFrameTime > 0 && time == 0 && m_st != null && m_st.speed == 0){			//暂停播放结束
			m_st.speed = m_pauseFrameSpeed;
        }
		m_pauseFrameTime = time;
		if (m_st == null)
			return;
		// The speed is saved only when non-zero, so a call made while the clip is frozen keeps the
		// earlier saved speed.
		if (m_st.speed != 0)
			m_pauseFrameSpeed = m_st.speed;
	}

	public AnimationState GetCurState(){
		return m_st;
	}

	/// <summary>
	/// 暂停角色动作的播放
	/// </summary>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	public void SetPause(bool pause,string ani = "",float time=0)
	{
		if (m_st == null)
			return;
		if (m_isPause == pause)
			return;
		m_isPause = pause;
		if (pause) {
			m_pauseSpeed = m_st.speed;
			m_st.speed = 0f;
		} else {
			m_st.speed = m_pauseSpeed;
		}
	}

	/// <summary>
	/// Gets the state of the cur.
	/// </summary>
	public int GetCurStateFrame(){
		// Returns -1 with no clip, or with a zero-length clip where the modulo would be undefined;
		// otherwise gives the frame within the current loop.
		if (m_st == null || m_st.length==0)
			return -1;
		return (int)((m_st.time%m_st.length)*FRAME_RATE);
	}
}
