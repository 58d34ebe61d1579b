/*
 * Hit-reaction ("stiff") states for a role: a base class that blocks attacks and skills and
 * decides whether another state may replace the current one, and four concrete states (a short hit
 * clip, being carried during a catch, a float-fall-ground sequence, and a parabolic hurt move with
 * optional knock-up clips). Each state reads a per-class object[] layout in OnInitState, advances
 * in Update, and usually ends through ExitController or by forcing a change to "起身". Several
 * states shift the character model's local position away from m_roleModel.m_modelInitPos and put
 * it back on exit, so that restore is what keeps the model aligned with the role's root.
 */
using System;
using UnityEngine;

public class BaseStiffController : Controller
{
    public const int LEVEL_BEHIT=0;
    public const int LEVEL_HURT_MOVE=1;
    public const int LEVEL_FLOAT=3;
    /// <summary>
    /// LEVEL_CATCH equals NO_CHANGE_FLG, so a state reporting it refuses every stiff replacement in
    /// OnChangeController.
    /// </summary>
    public const int LEVEL_CATCH=int.MaxValue;
	public const int NO_CHANGE_FLG = int.MaxValue;

    public BaseStiffController() 
    {
	
	}
	
	/// <summary>
	/// A change is accepted in two cases: a switch to the skill state whose para[0] is one of the
	/// two skills held by extraSkillImpl, or a switch to another stiff state whose level is at
	/// least the current one. Example: while floating (level 3), a HurtMoveController entered with
	/// level 1 is refused and one entered with level 3 is accepted, while a hit (level 0) accepts
	/// any stiff state. Any other controller is refused.
	/// </summary>
	public override bool OnChangeController(string ctrlname,object[] para)
	{
		// For a skill change, para must be non-null and para[0] must be a Skill, because the cast
		// runs before the comparison.
		if(ctrlname == SkillController.ST_NAME
		   && ((Skill)para[0] == m_baseController.character.skillAgent.extraSkillImpl.m_zhongjiSkill || (Skill)para[0] == m_baseController.character.skillAgent.extraSkillImpl.m_duosanSkill))
		{
			return true;
		}
		
		// The "as" cast yields null for non-stiff controllers, and those fall through to the final
		// refusal.
		BaseStiffController c = m_baseController.controller.GetController(ctrlname) as BaseStiffController;
		// When the current level is NO_CHANGE_FLG the level comparison is skipped, so only the
		// skill case above can leave this state.
		if(c != null && StiffLevel() != NO_CHANGE_FLG)
		{
			return c.StiffLevel() >= StiffLevel();
		}
		
		return false;

	}

    public override bool CanSkill()
    {
        return false;
    }
	
	public override bool CanSlave()
	{
		return CanSlaveByBattleTeam();
	}

    public override bool CanAttack()
    {
        return false;
    }
	
	/// <summary>
	/// The lowest level is the default, so a subclass that doesn't override this can be replaced by
	/// any stiff state.
	/// </summary>
	protected virtual int StiffLevel()
	{
		return LEVEL_BEHIT;
	}
}


public class BeHitController : BaseStiffController
{
	public const string ST_NAME="被击";

    private AnimationState  m_st;

    public BeHitController() 
    {
	
	}

    /// <summary>
    /// Plays the hit clip once. The optional para is [0] the time in seconds the rest of the clip
    /// must take and [1] a start offset into the clip. The offset is clamped to 0.1 s before the
    /// clip's end so some clip is always left to play, and the speed stretches what is left to fit
    /// the needed time. Example: clip length 1.0, para {0.5f, 0.2f} gives time 0.2 and speed
    /// 0.8/0.5 = 1.6, while an offset of 1.2 is clamped to 0.9 and gives speed 0.1/0.5 = 0.2.
    /// </summary>
    public override void OnInitState(string preCtrl, object[] para)
    {
			m_st = baseController.AniPlay(m_baseController.GetAniCtrl().BEIJI, WrapMode.Once, true);

			//dps应用动作速度
			if (m_st != null && para != null)
			{
				float needTime = (float) para[0];
				float falutTime = (float) para[1];

				if (falutTime >= m_st.length)
				{
					falutTime = m_st.length - 0.1f;
				}
				m_st.time = falutTime;
				m_st.speed = (m_st.length - falutTime)/needTime;
			}
	}

    /// <summary>
    /// A null state (clip not found) or a disabled state (clip no longer playing) ends the hit at
    /// once.
    /// </summary>
    public override void Update()
    {
		if(m_st == null || !m_st.enabled)
		{
			ExitController();
		}
	}
	
	protected override int StiffLevel()
	{
		return LEVEL_BEHIT;
	}
}


public class CatchController : BaseStiffController
{
	public const string ST_NAME = "投掷";
	private AnimationState m_st;
	private Transform      m_trans;
	private Vector3        m_posOff;
	float m_catchTimeBegin;
	private ShareThingDelegate                        m_layerRes;
	
	public CatchController()
	{
	}
	
	/// <summary>
	/// para layout: [0] an offset in the catcher's local space, [1] the name of the clip to play,
	/// [2] the catcher's Transform. Only the offset's y raises the model; x and z steer the root in
	/// Update. The role is put on the "noCollierRole" layer, and the returned handle is kept so
	/// OnExitState can release it.
	/// </summary>
	public override void OnInitState(string preCtrl, object[] para)
	{
		m_posOff = (Vector3) para [0];
		string op = (string) para [1];
		m_trans = (Transform) para [2];
		m_catchTimeBegin = Time.realtimeSinceStartup;

		m_st = baseController.AniPlay (op, WrapMode.Once, true);
		
		Vector3 roleOff = m_baseController.character.m_roleModel.m_modelInitPos;
		roleOff.y += m_posOff.y;
		m_baseController.character.model.transform.localPosition = roleOff;
		m_layerRes = ComLayer.SetRoleLayer (m_baseController.character, "noCollierRole");
	}
	
	/// <summary>
	/// While the catcher exists and is active, each frame pushes the role horizontally toward the
	/// catcher-space offset point, so the role follows the catcher. Once the catcher is gone or
	/// inactive, control is handed to TiaoFeiEvent.PlayCatch and no movement is applied that frame.
	/// </summary>
	public override void Update()
	{
		if (m_trans == null || !m_trans.gameObject.activeSelf)
		{
			TiaoFeiEvent.PlayCatch (m_baseController.character);
			return;
		}

		Vector3 selfPos = m_trans.TransformPoint(m_posOff);

		Vector3 mov = selfPos - m_baseController.transform.position;
		mov.y = 0;
		m_baseController.movectrl.SetMovement(mov);
	}
	
	/// <summary>
	/// Undoes both changes made in OnInitState: the model height and the collision layer.
	/// </summary>
	public override void OnExitState(string nextCtrl = null)
	{
		m_baseController.character.model.transform.localPosition = m_baseController.character.m_roleModel.m_modelInitPos;
		m_layerRes.Release ();
	}
	
	protected override int StiffLevel()
	{
		// int.MaxValue is NO_CHANGE_FLG, which blocks stiff-to-stiff changes for as long as the
		// catch lasts.
		return int.MaxValue;
	}
}

public class FloatController : BaseStiffController
{
	public const string ST_NAME="浮空";

    public FloatController() 
    {
	
	}
	
	/// <summary>
	/// m_moveFloat drives the model's vertical offset (rise, then fall), and m_moveBack drives the
	/// horizontal push applied through movectrl.
	/// </summary>
	AccelerationMove m_moveFloat = new AccelerationMove();
	AccelerationMove m_moveBack = new AccelerationMove();
	float m_downTime;
	float m_downType;
	float m_getDownTime;
	string m_fallAniName;
	/// <summary>
	/// The phases run in order: Float rises, Fall drops back to the initial height, and Ground
	/// waits for the clip, the push and the get-up delay to finish.
	/// </summary>
	enum State
	{
		Float,       
		Fall,
		Ground,
	};
	State m_state;
	float m_stateTime;
	AnimationState m_aniSt;
	
	protected override int StiffLevel()
	{
		return LEVEL_FLOAT;
	}

    /// <summary>
    /// para layout: [0] attack base position, [1] float[3] {push amount, push time, push type}, [2]
    /// float[5] {target height, rise time, fall time, fall type, ground delay}, [3] a clip name
    /// that replaces "jifan" (an empty string skips the clip), [4] a clip to play on landing. Null
    /// slots skip their part. A clip name that fails to play falls back to the hit clip and goes
    /// straight to Ground, with neither push nor float.
    /// </summary>
    public override void OnInitState(string preCtrl, object[] para)
    {
			Vector3 attackBasePos = (Vector3)para[0];
			m_aniSt = null;
			m_fallAniName = null;
			m_downTime = 0;
			
			string aniName = "jifan";
			if(para[3] != null)
			{
				aniName = (string)para[3];
			}
			if(para[4] != null)
			{
				m_fallAniName = (string)para[4];
			}
			
			if(!string.IsNullOrEmpty(aniName))
			{
				m_aniSt = m_baseController.AniPlay(aniName,WrapMode.Once,true);
				if(m_aniSt == null)
				{
					m_aniSt = m_baseController.AniPlay(m_baseController.GetAniCtrl().BEIJI,WrapMode.Once,true);
					
					m_moveFloat.Reset();
					ChangeState(State.Ground);
					
					return;
				}
			}
			
			if(para[1] != null)
			{
				float[] floatPara = (float[])para[1];
				int index = 0;
				float y = floatPara[index++];
				float time = floatPara[index++];
				float type = floatPara[index++];
				
				m_moveBack.PlaySpeed(y,time,(AccelerationMove.Type)(Int32)type,attackBasePos);
			}
			
			if(para[2] != null)
			{
				float[] downPara = (float[])para[2];
				int index = 0;
				float yFloat = downPara[index++];
				float speedFloat = downPara[index++];
				m_downTime = downPara[index++];
				m_downType = downPara[index++];
				m_getDownTime = downPara[index++];
				
				if(yFloat != 0)
				{
					// The rise covers only what is missing to reach the target height, so a role
					// that is already airborne keeps climbing from where it is. Example: target 2
					// with the model 0.5 above its initial height gives a rise of 1.5.
					float dis = yFloat - (baseController.character.model.transform.localPosition.y - baseController.character.m_roleModel.m_modelInitPos.y);
					m_moveFloat.PlaySpeed(dis,speedFloat,AccelerationMove.Type.DOWN,Vector3.up);
					// A target height of zero means no float: the role stays at ground level and
					// only waits in Ground.
					ChangeState(State.Float);
				}
				else
				{
					m_moveFloat.Reset();
					ChangeState(State.Ground);
				}
			}
			else
			{
				m_moveFloat.Reset();
				ChangeState(State.Ground);
			}
	}
	
	private void ChangeState(State s)
	{
		m_state = s;
		m_stateTime = 0;
	}
	
	/// <summary>
	/// A dead or not-yet-created role is left as it is. When the next state is another float, the
	/// height is kept so the new float's rise in OnInitState starts from the current offset.
	/// </summary>
	public override void OnExitState (string nextCtrl) 
	{
		if (!baseController.character.afterCreateAndAlive) 
		{	
			return;
		}

		//for client fixed position
		if(nextCtrl != ST_NAME)
		{
			baseController.character.model.transform.localPosition = baseController.character.m_roleModel.m_modelInitPos;
		}
	}

    private bool IsAniFinish()
    {
        return m_aniSt == null || !m_aniSt.enabled;
    }

    /// <summary>
    /// m_stateTime counts scaled seconds since the last ChangeState. m_moveFloat is advanced every
    /// frame, but its result is only applied in Float and Fall.
    /// </summary>
    public override void Update()
    {
        m_stateTime += Time.deltaTime;
		
			var mov = m_moveFloat.UpdateMove();
			
			if(!m_moveBack.IsFinish())
			{
				baseController.movectrl.SetMovement(m_moveBack.UpdateMove());
			}
			
			// jifan 阶段
			if(m_state == State.Float)
			{
				baseController.character.model.transform.localPosition += mov;
				
				if(m_moveFloat.IsFinish())
				{
					ChangeState(State.Fall);
					float y = baseController.character.model.transform.localPosition.y-baseController.character.m_roleModel.m_modelInitPos.y;
					// The fall distance is the current height above the initial position, so the
					// fall ends exactly at ground level over m_downTime.
					m_moveFloat.PlaySpeed(y,m_downTime,(AccelerationMove.Type)(Int32)m_downType,Vector3.down);
				}
			}
			// fall 阶段
			else if(m_state == State.Fall)
			{
				baseController.character.model.transform.localPosition += mov;
				
				if(m_moveFloat.IsFinish())
				{
					ChangeState(State.Ground);
					// The model is snapped to the initial position so any rounding left by the
					// move is cleared before the landing clip plays.
					baseController.character.model.transform.localPosition = baseController.character.m_roleModel.m_modelInitPos;
					if(!string.IsNullOrEmpty(m_fallAniName))
					{
						m_aniSt = m_baseController.AniPlay(m_fallAniName,WrapMode.Once,true);
					}
				}
			}
			// 地面阶段
			else if(m_state == State.Ground)
			{
				// wait ani finish
            if(IsAniFinish() && m_moveBack.IsFinish())
            {
                	// The ground delay counts from entering Ground, because ChangeState reset
                	// m_stateTime when Fall ended.
                	if(m_stateTime >= m_getDownTime)
                	{
                    		string aniName = string.Empty;
                    		if(m_aniSt != null)
                    		{
                        		aniName = m_aniSt.name;
                    		}
                    		// The current clip's name decides between forcing the get-up state and
                    		// leaving straight away; with no clip the name is empty.
                    		if(baseController.GetAniCtrl().IsNeedQishen(aniName))
                    		{
                        		baseController.controller.ForceChangeController("起身", null);
                    		}
                    		else
                    		{
                        		ExitController();
                    		}
                
                    		return;
                	}
				}
			}
	}
}

public class HurtMoveController : BaseStiffController
{
	public const string ST_NAME="被击移动";
	/// <summary>
	/// These public fields are read by OnInitState and Update but not assigned by them, except for
	/// the hit-clip fallback that overwrites m_aniName.
	/// </summary>
	public string m_aniName;
	public float m_aniSpeed;
	public float m_moveTime;
	public float m_groundTime;
	public ParabolicMove m_move = new ParabolicMove();
	public Transform m_attackTrans;
	public Vector3 m_attackPos;
	AnimationState m_anist;
	bool m_hasqishenst;
	float m_onGroundTime;
	int m_stifflevel;
	
	/// <summary>
	/// The knock-up uses three clips in order: rising, falling and landing.
	/// </summary>
	const string TIAOFEI_UP = "jidao_1";
	const string TIAOFEI_DOWN = "jidao_2";
	const string TIAOFEI_GROUND = "jidao_3";
	bool m_isTiaoFei;
	/// <summary>
	/// 0 while rising, 1 while falling, 2 after the landing clip has started.
	/// </summary>
	int m_tiaoFeiState;
	float m_tiaofeiTime;
	
	public HurtMoveController() 
    {
		
	}
	
	protected override int StiffLevel()
	{
		return m_stifflevel;
	}
	
	/// <summary>
	/// While m_move runs, its vertical part lifts the model and its horizontal part moves the root,
	/// and m_onGroundTime is refreshed each frame so it ends up holding the landing moment. After
	/// landing, a role with a clip and a get-up clip stays pinned at its initial height until
	/// m_groundTime has passed, then is forced into "起身"; otherwise the state exits when the clip
	/// ends. Example: landing at timePass 10.0 with m_groundTime 0.5 forces the get-up at 10.5 or
	/// later.
	/// </summary>
	public override void Update()
	{
		if(m_move.IsFinish())
		{
			if(m_anist != null && m_hasqishenst)
			{
				if(MainTime.instance.timePass - m_onGroundTime >= m_groundTime)
				{
					baseController.controller.ForceChangeController("起身", null);
				}
				else
				{
					baseController.character.model.transform.localPosition = baseController.character.m_roleModel.m_modelInitPos;
				}
			}
            else if (m_anist == null || !m_anist.enabled)
			{
				ExitController();
			}
		}
		else
		{
			Vector3 mov = m_move.UpdateMove();
			Vector3 lpos = baseController.character.model.transform.localPosition;
			lpos.y += mov.y;
			mov.y = 0;
			baseController.character.model.transform.localPosition = lpos;
			baseController.movectrl.SetMovement(mov);
			m_onGroundTime = MainTime.instance.timePass;
			
			if(m_isTiaoFei)
			{
				if(m_tiaoFeiState == 0)
				{
					if(m_move.IsFinishRise())
					{
						// The falling clip is stretched to last m_tiaofeiTime (half of m_moveTime)
						// and clamps on its last frame until landing.
						m_anist = baseController.AniFade(TIAOFEI_DOWN,WrapMode.ClampForever,true);
						if(m_anist != null)
						{
							m_anist.speed = m_anist.length / m_tiaofeiTime;
						}
						
						m_tiaoFeiState++;
					}
				}
				else if(m_tiaoFeiState == 1)
				{
					if(m_move.IsFinishDown())
					{
						m_anist = baseController.AniFade(TIAOFEI_GROUND,WrapMode.Once,true);
						m_tiaoFeiState++;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// para layout: [0] Int32 stiff level, [1] knock-up flag, [2] Vector3 model offset; the flag is
	/// read only when para has more than two items. A null para leaves m_stifflevel at its earlier
	/// value. The knock-up only takes effect when the rising clip exists and m_moveTime is
	/// non-zero. Example: a 0.6 s rising clip with m_moveTime 0.8 gives m_tiaofeiTime 0.4 and speed
	/// 1.5.
	/// </summary>
	public override void OnInitState(string preCtrl, object[] para)
	{
		m_isTiaoFei = false;		
		m_anist = null;
		m_tiaoFeiState = 0;
		
		if(para != null)
		{
			m_stifflevel = (Int32)para[0];
			if(para.Length > 2 && (Boolean)para[1])
			{
				baseController.character.model.transform.localPosition = baseController.character.m_roleModel.m_modelInitPos + (Vector3)para[2];
				m_anist = baseController.AniPlay(TIAOFEI_UP,WrapMode.Once,true);
				if(m_anist != null)
				{
					if(m_moveTime == 0)
					{
						m_tiaofeiTime = 0;
					}
					else
					{
						m_tiaofeiTime = m_moveTime/2;
						m_anist.speed = m_anist.length / m_tiaofeiTime;
						m_isTiaoFei = true;
					}
				}
			}
		}
		
		// Runs only when no knock-up clip started. A missing clip is replaced by the hit clip, and
		// the replacement is written into m_aniName, so later entries use the hit clip directly.
		if(m_anist == null && m_aniName != null)
		{
			m_anist = baseController.AniPlay(m_aniName,WrapMode.Once,true);
			if(m_anist == null)
			{
				m_aniName = m_baseController.GetAniCtrl().BEIJI;
				m_anist = baseController.AniPlay(m_aniName,WrapMode.Once,true);
			}
			
			if(m_anist != null)
			{
				// An m_aniSpeed of -1 stretches the clip over m_moveTime. Example: a 1.2 s clip
				// with m_moveTime 0.6 gives speed 2. Any other value is used as the speed
				// directly.
				if(m_aniSpeed == -1)
				{
					// 统一动画时间
					if(m_moveTime != 0)
					{
						m_anist.speed = m_anist.length / m_moveTime;
					}
				}
				else
				{
					m_anist.speed = m_aniSpeed;
				}
			}
		}
		m_hasqishenst = false;
		
		// The get-up path is taken only if the role has a "qishen" clip. When it is taken, the
		// role turns to face the attacker's transform, or the stored attack position when there is
		// no transform.
		if(baseController.GetAniCtrl().IsNeedQishen(m_aniName) || m_isTiaoFei)
		{
			m_hasqishenst = baseController.GetAniCtrl().HasAnimation("qishen");
			
			if(m_hasqishenst)
			{
				if(m_attackTrans != null)
				{
					ObjectHelp.LookAt(baseController.transform,m_attackTrans.transform.position);
				}
				else
				{
					ObjectHelp.LookAt(baseController.transform,m_attackPos);
				}
			}
		}
		
		// This starts the ground timer for the case where m_move has already finished on entry.
		m_onGroundTime = MainTime.instance.timePass;
	}
	
    public override void OnExitState(string nextCtrl)
    {
		//for client fixed position
		baseController.character.model.transform.localPosition = baseController.character.m_roleModel.m_modelInitPos;
		
		// The model offset and the layer are restored on every exit, whatever state comes next.
		baseController.gameObject.layer=baseController.initLayer;
	}

    /// <summary>
    /// Returning true keeps the hurt movement running while the game is paused.
    /// </summary>
    public override bool IsNeedUpdateWhenPause()
    {
        return true;
    }
}
