/*
 * Runs one dropped item through states Drop, Daiji, PickUp and FinishPick, playing a clip for
 * each. Begin must be called first: it finds the animation under the child named by m_modelName,
 * shows the drop name, and adds a collider and rigidbody once, so a reused object keeps them.
 * Update moves on from Drop when its clip ends and checks for pickup at intervals. Pickup starts
 * when the player is near enough or, after a win, after a short random delay, and the object is
 * handed back to the pool when the pickup clip ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoleDropPickUp : RoleDropBase {
	enum State {
		Drop,//落下中，不能拾取
		Daiji,//可以拾取
		PickUp,//拾取动画中
		FinishPick,//拾取结束
	}
	
	private Animation m_animation; //要求动画组件放在第一层节点
	private AnimationState m_st;
	private EffectTriggerManage m_aniManage;
	private State m_state = State.Drop;
	private Rigidbody m_rigidbody;
	private float m_lastStateTime = 0;
	private string m_aniDrop = "chufa";
	private string m_aniDaiji = "daiji";
	private string m_aniPickup = "siwang";
	private string m_modelName = "model";
	private CheckInterval m_checkInterval = new CheckInterval(0.1f);

	/// <summary>
	/// Restarts the state timer and plays the state's clip; Drop and PickUp clamp on their last
	/// frame, so Update can see time reach length. With no clip, m_st stays null and Update treats
	/// the state as finished at once.
	/// </summary>
	void SetState(State state){
		m_state = state;
		m_lastStateTime = Time.realtimeSinceStartup;
		m_st = null;
		if (m_animation == null)
			return;
		string ani = string.Empty;
		WrapMode aniWrapMode = WrapMode.ClampForever;
		if (state == State.Drop) {
			ani = m_aniDrop;
			Transform t = transform;
			ItemDropFollowBone followBone = gameObject.GetComponent<ItemDropFollowBone> ();
			// The name label follows the configured bone when there is one, otherwise this object.
			if (followBone != null && followBone.m_followBone != null) {
				t = followBone.m_followBone;
			}
			string nameStr = m_data.m_dropName;
			if(string.IsNullOrEmpty(nameStr))
				nameStr = m_data.colorName;

			HudManager.CreateDropName(t, nameStr);
		} else if (m_state == State.Daiji) {
			aniWrapMode = WrapMode.Loop;
			ani = m_aniDaiji;
		} else if (m_state == State.PickUp) {
			ani = m_aniPickup;
		}
		if (string.IsNullOrEmpty (ani))
			return;
		m_st = m_animation[ani];
		if (m_st != null) {
			m_animation.wrapMode = aniWrapMode;
			if (m_aniManage != null)
				m_aniManage.PlayAni (ani, false);
			m_animation.Play (ani);
		}
	}

	/// <summary>
	/// para must be a Vector3 force whenever a drop clip exists and playWithPhysics is set.
	/// </summary>
	public void Begin(object para){
		m_animation = null;
		m_st = null;
		Transform m_model = transform.FindChild(m_modelName);
		if (m_model!=null){
			m_aniManage = m_model.GetComponent<EffectTriggerManage>();
			m_animation = m_model.GetComponent<Animation>();
		}
		SetState(State.Drop);
		ComLayer.SetLayerInHierarchy(gameObject,ComLayer.GetLayer("RenderRole"));
		gameObject.layer = ComLayer.GetLayer("noCollierRole");
		EffectTriggerManage[] effectMgr = gameObject.GetComponentsInChildren<EffectTriggerManage>();
		if (effectMgr != null && effectMgr.Length>0) {
			for(int i=0; i<effectMgr.Length;++i){
				effectMgr[i].SetLayer(ComLayer.GetLayer("RenderRole"));
			}
		}

		if (m_data != null && m_data.itemPrototype != null) {
			if (m_data.itemPrototype.type == ItemPrototype.TypeEnum.TheaterGold) {
				SndManage.PlayGameEventSnd(SndManage.GameEventSndType.ui_less_golds);
			}
		}

		if (m_rigidbody == null) {
			gameObject.AddComponent<BoxCollider> ();
			m_rigidbody = gameObject.AddComponent<Rigidbody> ();
			m_rigidbody.freezeRotation = true;
			m_rigidbody.drag = 1;
		}
		if (m_st != null && m_data.playWithPhysics) {
			Vector3 pos = (Vector3)para;
			m_rigidbody.isKinematic = false;
			m_rigidbody.AddForce (pos);
		}
	}
	
	/// <summary>
	/// Destroys the drop when there is no battle player. Otherwise it enters PickUp within the
	/// configured pickup distance, or starts a delayed auto pickup after a win.
	/// </summary>
	void CheckPickup(){
		if (!m_checkInterval.Check ())
			return;
		BaseRole m_player = MainThread.instance.roleManager.battlePlayer;
		if (m_player == null) {
			AssetsUnLoadLite.Destroy (gameObject);
			return;
		}
		//检测自动飞向接触距离
		float playerDistance = ObjectHelp.GetRoleDistance (m_player, transform.position);
		if (playerDistance < ConfigBattleLocal.instance.RoleDropPickUpDistance) {
			SetState (State.PickUp);
			if (!string.IsNullOrEmpty (m_data.getFxName)) {
				ObjectPool.LoadPrefab(m_data.getFxName,CreateEffect,transform.position);
			}
			return;
		}

		//如果战斗胜利,并且没有掉落动画,那就飞向角色
		if (LevelLogicManage.instance.GetState() == LevelLogicManage.State.Win) {
			string levelid = LevelLogicManage.instance.m_curlogic.mRoom.mMapLevelInfo.levelId;
			if(levelid != "play_jinbi_1" && levelid != "play_jinbi_2" && levelid != "play_jinbi_3" ){
				//金币,经验和furny 不会自动飞行
				if(m_data.type == RoleDropPrototype.DropType.Item && m_state == State.Daiji && RoleDropItemCanSee.IsCanSee2PickUp(this)){
					StartCoroutine("AutoFly2PickUp");
				}
			}else{	//金币关,收集金币的速度不一样
				StartCoroutine("AutoGoldPickUp");
			}
		}
	}
	
	void Update(){
		// A missing, disabled or fully played clip counts as finished.
		bool aniFinish = m_st == null || !m_st.enabled || m_st.time >= m_st.length;
		if (m_state == State.Drop) {
			if (aniFinish) {
				SetState(State.Daiji);
                // The body is frozen where it lands, so it does not drift while idle.
                if (!m_rigidbody.isKinematic)
                    m_rigidbody.velocity = Vector3.zero;
                m_rigidbody.isKinematic = true;		
			}else if(m_data.pickDelayTime >= 0f && Time.realtimeSinceStartup > m_lastStateTime + m_data.pickDelayTime){
				CheckPickup();
			}
		} else if (m_state == State.Daiji) {
			CheckPickup();
		} else if (m_state == State.PickUp) {
			if(aniFinish){
				ObjectPool.Destroy(gameObject);
				Finish();
				SetState(State.FinishPick);
			}
		}
	}

	IEnumerator AutoGoldPickUp(){
		float delayTime = Random.Range(0.1f,0.3f);
		yield return new WaitForSeconds(delayTime);
		if(m_state != State.Daiji){
			yield break;
		}
		SetState(State.PickUp);
	}


	/// <summary>
	///  自动飞向角色
	/// </summary>
	/// <returns>The fly to player.</returns>
	IEnumerator AutoFly2PickUp(){
		float delayTime = Random.Range(0.1f,0.5f);
		yield return new WaitForSeconds(delayTime);
		
		if(m_state != State.Daiji){
			yield break;
		}
		SetState(State.PickUp);
		ObjectPool.LoadPrefab("fx_exp_ptB",LoadFlyEffectEnd,transform.position);
	}

	void LoadFlyEffectEnd(GameObject go, object para){
		if(go == null)
			return;
		Role m_player = MainThread.instance.roleManager.battlePlayer;
		if(m_player != null){
			Vector3 pos = (Vector3)para;
			// The effect starts one unit above the drop and then follows the player's team, offset
			// 2.5 up.
			go.transform.position = pos + new Vector3(0, 1f, 0);
			FollowEffect.Follow(m_player.m_battleTeam,new Vector3(0f,2.5f,0f),go,30);
		}else{
			ObjectPool.Destroy(go);
		}
	}

	//掉落道具特效
	static void CreateEffect(GameObject obj, object p) {
		if (obj != null) {
			obj.transform.position = (Vector3)p;
			ComLayer.SetLayerInHierarchy(obj, ComLayer.GetLayer("RenderRole"));
		}
	}
	/// <summary>
	/// Removing and adding on disable and enable keep the visible list limited to active drops.
	/// </summary>
	void OnDisable() {
		RoleDropItemCanSee.Remove (this);
	}

	void OnEnable() {
		RoleDropItemCanSee.Add (this);
	}
}
