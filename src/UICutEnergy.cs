/*
 * Runs a timed swipe minigame on an NGUI panel. Begin resets state and starts a coroutine that
 * fades the panel in, spawns the model and shows a countdown, then enables dragging. Each drag
 * event goes to OnMove, which adds score and, when the model is under the pointer and enough score
 * has built up, spawns a pooled slash effect. SetScore redraws the digits and progress bar and
 * lights threshold effects, while Update drives the clock. End runs when time runs out or the
 * score reaches full; it changes time scale briefly, plays the highest reached threshold's model
 * animation and reports the score through m_onEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICutEnergy : MonoBehaviour {
	[Serializable]
	public class ProgressFx {
		public GameObject fx;
		public GameObject fx2;
		public bool isActive;
		/// <summary>
		/// This is the fraction of m_fullScore at which fx and fx2 switch on. modAni and modAniFx
		/// are used at End only if this is the last active entry.
		/// </summary>
		public float progress=0.7f;
		
		public string modAni;
		public GameObject modAniFx;
	}
	
	const float down_count_duration = 3f;
	const float alpha_duration = 0.6f;
	public DragFx m_drag;
	public UISprite[] m_nums;
	public UILabel m_num;
	public UISprite m_progress;
	public ProgressFx[] m_progressFxs;
	public UILabel m_time;
	public GameObject m_aniStart;
	public GameObject m_aniTimeOut;
	public UIPanel m_panel;
	
	[PackTool.Pack]
	public GameObject m_mod;
	public Transform m_modRoot;
	public Camera m_3dCamera;
	public SimplePool pool;
	public GameObject tiFx;
	
	public Action<int> m_onEnd;
	
	public float m_fullScore = 500;
	public float m_scoreUnit = 1;
	public float m_playTime = 10;
	public float m_fxPercent = 0.05f;
	public float m_timeScale = 2f;
	public float m_durScale = 0.5f;
	public float m_speed = 0.5f;
	
	bool m_playing;
	float m_beginTime;
	float m_score;
	GameObject m_go;
	
	float scoreCheck;
	
	/// <summary>
	/// Seconds left in play, held at m_playTime through the fade and countdown and then counting
	/// down to 0. For example, with play time 10 and a start at t=5, t=12 gives 10-12+5+3.6=6.6.
	/// </summary>
	float TimeLeft { get { return m_playing ? m_beginTime + down_count_duration + alpha_duration > Time.time ? m_playTime : Mathf.Max( m_playTime - Time.time + m_beginTime + down_count_duration + alpha_duration, 0f) : m_playTime; } }
	void Start () {
		if ( !m_playing ) {
			Stop();
		}
	}
	
	void Update () {
		if ( !m_playing ) {
			return;
		}
		float timeLeft = TimeLeft;
		int sec = Mathf.FloorToInt(timeLeft);
		// min holds hundredths of a second. For example, 6.57 gives sec 6 and min 57, shown as
		// 6:57, and 6.05 shows 6:05 through the padding.
		int min = (int)((timeLeft - sec) * 100);
		m_time.text = string.Format("{0}:{1}", sec, min.ToString().PadLeft(2, '0'));
		
		// The tip effect shows once the score passes 80% of full, or in the last two seconds if
		// any score was made.
		if ( ( TimeLeft < 2f && m_score != 0 ) || m_score / m_fullScore > 0.8f ) {
			if ( !tiFx.gameObject.activeSelf ) {
				tiFx.gameObject.SetActive( true );
			}
		}
		// TimeLeft is clamped by Mathf.Max, so it reaches exactly 0. End clears m_playing, so it
		// runs from here once.
		if ( TimeLeft == 0 ) {
			End();
		}
	}
	
	public void Stop() {
		m_drag.enabled = false;
		
		m_playing = false;
		foreach ( var item in m_progressFxs ) {
			if ( item.fx != null ) {
				item.fx.SetActive( false );
			}
			if ( item.fx2 != null ) {
				item.fx2.SetActive( false );
			}
			if ( item.modAniFx != null ) {
				item.modAniFx.SetActive( false );
			}
			item.isActive = false;
		}
		tiFx.gameObject.SetActive( false );
		if ( m_go != null ) {
			GameObject.Destroy( m_go );
		}
		SetScore( 0 );
		
		float timeLeft = TimeLeft;
		int sec = Mathf.FloorToInt(timeLeft);
		int min = (int)((timeLeft - sec) * 100);
		m_time.text = string.Format("{0}:{1}", sec, min.ToString().PadLeft(2, '0'));
		
		StopStartAni();
		StopTimeOutAni();
	}
	
	public void Begin() {
		gameObject.SetActive( true );
		StopStartAni();
		StopTimeOutAni();
		
		m_playing = true;
		m_score = 0;
		scoreCheck = 0;
		m_beginTime = Time.time;
		foreach ( var item in m_progressFxs ) {
			if ( item.fx != null ) {
				item.fx.SetActive( false );
			}
			if ( item.fx2 != null ) {
				item.fx2.SetActive( false );
			}
			if ( item.modAniFx != null ) {
				item.modAniFx.SetActive( false );
			}
			item.isActive = false;
		}
		tiFx.gameObject.SetActive( false );
		if ( m_go != null ) {
			GameObject.DestroyImmediate( m_go );
		}
		SetScore( 0 );
		
		PlayStartAni();
	}
	
	void End() {
		StopStartAni();
		StopTimeOutAni();
		
		m_drag.enabled = false;
		
		// The time-out banner plays only when time ran out; reaching full score skips it.
		PlayTimeOutAni(TimeLeft == 0);
		
		m_playing = false;
		if ( m_score != 0 ) {
			// Scans from the last entry, so when entries are ordered by rising progress, the
			// highest threshold reached supplies the finishing animation.
			for (int i = m_progressFxs.Length - 1; i >= 0; --i) {
				var item = m_progressFxs[i];
				if ( item.isActive ) {
					if ( !string.IsNullOrEmpty( item.modAni ) && m_go != null ) {
						PlayAni( item.modAni, WrapMode.Once, 1f );
						if ( item.modAniFx != null ) {
							item.modAniFx.SetActive( true );
						}
					}
					break;
				}
			}
		}
	}

	public void OnMove( float unit, Vector2 delta ) {
		AddScore( unit * m_scoreUnit );
		// A slash is tried only after score has grown by more than m_fxPercent of full since the
		// last one. For example, a full score of 500 with 0.05 needs over 25 points.
		if ( ( m_score - scoreCheck ) / m_fullScore > m_fxPercent && m_go != null ) {
			bool isWork = false;
			Ray ray = m_3dCamera.ScreenPointToRay( UICamera.lastEventPosition );
			RaycastHit[] hits = Physics.RaycastAll( ray );
			Transform CollTran = m_go.transform;
			var list = new List<string>();
			for (int i = 0; i < hits.Length; ++i) {
				Transform tran = hits[i].transform;
				list.Add( tran.name );
				// A hit counts if the ray struck the model's root or a direct child of it.
				if ( CollTran == tran || CollTran == tran.parent ) {
					var position = UICamera.currentCamera.ScreenToWorldPoint( UICamera.lastEventPosition );
					GameObject fx = pool.Get();
					// Vector2.Angle is unsigned, so the cross product's sign (delta.y) picks the
					// half-plane. Upward drags use PI minus the angle, and the others use the
					// angle itself.
					float angle = Vector2.Angle( Vector2.right, delta ) * Mathf.Deg2Rad;
					if ( Vector3.Cross( Vector3.right, (Vector3)delta ).z > 0 ) {
						fx.transform.Find("baozha/daoguang").particleSystem.startRotation = Mathf.PI - angle;
					} else {
						fx.transform.Find("baozha/daoguang").particleSystem.startRotation = angle;
					}
					fx.SetActive( false );
					fx.SetActive( true );
					scoreCheck = m_score;
					isWork = true;
					break;
				}
			}
			if ( isWork ) {
				SndManage.PlayEffectSnd( "katarina_attack", SndManage.ListenerPosition );
			}
		}
	}
	
	public void AddScore( float add ) {
		float tempScore = Mathf.Min( m_score + add, m_fullScore );
		SetScore( tempScore );
	}
	
	public void SetScore( float s ) {
		m_score = s;
		// The truncated score drives the digit sprites; sprites past the number's digit count get
		// no sprite name.
		int showScore = (int)m_score;
		string scoreString = showScore.ToString();
		for (int i = 0; i < m_nums.Length; ++i) {
			if ( i < scoreString.Length ) {
				m_nums[i].spriteName = "ui_zhandou_zhandou" + scoreString[i];
			} else {
				m_nums[i].spriteName = null;
			}
		}
		m_num.text = showScore.ToString();
		
		float progress = m_score / m_fullScore;
		m_progress.fillAmount = progress;
		foreach (var item in m_progressFxs) {
			// isActive lets each threshold light only once per round; Begin and Stop clear it.
			if ( !item.isActive && progress >= item.progress ) {
				if ( item.fx != null ) {
					item.fx.SetActive( true );
				}
				if ( item.fx2 != null ) {
					item.fx2.SetActive( true );
				}
				item.isActive = true;
			}
			
		}
		
		// Compares the truncated score with the float full score, so a fractional full score never
		// ends the round here.
		if ( showScore == m_fullScore ) {
			End();
		}
		
	}
	
	void PlayAni( string name, WrapMode wrapMode, float speed ) {
		// The spawned model must have a child named model carrying the Animation.
		// EffectTriggerManage is searched from that child's parent.
		Animation ani = m_go.transform.Find("model").animation;
		ani.wrapMode = wrapMode;
		ani.Play( name );
		ani[name].speed = speed;
		var effectManage = ani.transform.parent.GetComponentInChildren<EffectTriggerManage>();
		if ( effectManage != null ) {
			effectManage.enabled = true;
			effectManage.SetModel( ani.transform );
			effectManage.PlayAni( name, false );
		}
	}
	
	public void PlayStartAni() {
		StartCoroutine( "CoStopStartAni" );
	}
	
	public void StopStartAni() {
		m_aniStart.SetActive( false );
		// StopCoroutine by name only stops coroutines started by name; PlayStartAni starts it by
		// name.
		StopCoroutine( "CoStopStartAni" );
	}
	
	IEnumerator CoStopStartAni() {
		// Starts the panel almost transparent and tweens it to opaque over alpha_duration, which
		// TimeLeft also waits out.
		m_panel.alpha = 0.01f;
		TweenAlpha.Begin( m_panel.gameObject, alpha_duration, 1 );
		m_aniStart.SetActive( false );
		yield return new WaitForSeconds( alpha_duration );
		
		m_go = GameObject.Instantiate( m_mod ) as GameObject;
		var t = m_go.transform;
		m_modRoot.localPosition = new Vector3( 0, 0, 500 + 300000 * ( 0.003125f - transform.lossyScale.x ) );
		t.position = m_modRoot.position;
		t.rotation = m_modRoot.rotation;
		m_go.SetActive( true );
		PlayAni( "01", WrapMode.Loop, 1 );
		m_aniStart.SetActive( true );
		yield return new WaitForSeconds( down_count_duration );
		
		StopStartAni();
		PlayAni( "01", WrapMode.Loop, m_speed );
		m_drag.enabled = true;
		m_drag.onMove = OnMove;
		
	}
	
	public void PlayTimeOutAni(bool playTimeOut) {
		StartCoroutine( "CoPlayTimeOutAni", playTimeOut );
	}
	
	public void StopTimeOutAni() {
		m_aniTimeOut.SetActive( false );
		StopCoroutine( "CoPlayTimeOutAni" );
		// Restores time scale to 1 only while it still equals the value CoPlayTimeOutAni set,
		// leaving any other value alone.
		if ( Time.timeScale == m_timeScale ) {
			Time.timeScale = 1;
		}
	}
	
	IEnumerator CoPlayTimeOutAni(bool playTimeOut) {
		Time.timeScale = m_timeScale;
		// WaitForSeconds uses scaled time, so with m_timeScale 2 and m_durScale 0.5 this lasts
		// about 0.25 real seconds.
		yield return new WaitForSeconds(m_durScale);
		Time.timeScale = 1;
		tiFx.gameObject.SetActive( false );
		if ( playTimeOut ) {
			var tween = m_aniTimeOut.GetComponent<UIPlayTweenEx>();
			m_aniTimeOut.SetActive( true );
			tween.ResetToBeginning();
			tween.Play( true );
			yield return new WaitForSeconds( 2.5f );
		}
		m_aniTimeOut.SetActive( false );
		if ( m_onEnd != null ) {
			m_onEnd((int)m_score);
		}
		yield return new WaitForSeconds( 0.7f );
		if ( m_go != null ) {
			GameObject.DestroyImmediate( m_go );
		}
	}
	
	void OnGUI() {
		// The tuning panel draws only when no NGUIManager instance exists. Its sliders change full
		// score, score unit and play time live.
		if ( NGUIManager.instance != null ) {
			return;
		}
		
		int fontSize = GUI.skin.label.fontSize;
		int buttonFontsize = GUI.skin.button.fontSize;
		int toggleFontsize = GUI.skin.toggle.fontSize;
		
		GUI.skin.label.fontSize = 25;
		GUI.skin.label.fixedHeight = 35;
		GUI.skin.button.fontSize = 25;
		GUI.skin.toggle.fontSize = 25;
		GUILayout.Label( m_playing ? string.Format("{0:N2}秒后结束", TimeLeft) : "已结束" );
		GUILayout.BeginHorizontal();
		GUILayout.Label( string.Format("满分:{0}", m_fullScore), GUILayout.Width(150) );
		m_fullScore = GUILayout.HorizontalSlider( m_fullScore, 500, 10000 , GUILayout.Width(300) );
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label( string.Format("单位:{0}", m_scoreUnit), GUILayout.Width(150) );
		m_scoreUnit = GUILayout.HorizontalSlider( m_scoreUnit, 0.0001f, 0.1f , GUILayout.Width(300) );
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label( string.Format("时间:{0}", m_playTime), GUILayout.Width(150) );
		m_playTime = GUILayout.HorizontalSlider( m_playTime, 3, 20 , GUILayout.Width(300) );
		GUILayout.EndHorizontal();
		
		if ( GUILayout.Button( "重新开始", GUILayout.Height(70) ) ) {
			Begin();
		}
		
		GUI.skin.label.fontSize = fontSize;
		GUI.skin.button.fontSize = buttonFontsize;
		GUI.skin.toggle.fontSize = toggleFontsize;
		
		GUILayout.Label( string.Format("当前缩放:" + transform.lossyScale.x, 4) );
	}
}
