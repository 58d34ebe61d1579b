/*
 * Pins a grabbed role to a transform of the skill event until that event stops, the time limit
 * passes or its transform vanishes. It then runs an end phase before destroying the role.
 * OnInitState freezes the role in a paused "jidao_2" pose, moves it to the "dead" layer, applies
 * grab buffs and pauses scene actions. End applies end buffs, drops loot and picks a motion by
 * endType. DestroyRole and OnExitState each release the scene-action handle at most once. No other
 * controller may replace this one.
 */
using UnityEngine;
using System.Collections.Generic;

// 抓取
public class GrabController : Controller
{
	public const string ST_NAME = "抓取";
	private RoleAnimationControl m_animCtrl;
	private Cxt m_cxt;
	private float m_startTime;
	private float m_endTime;
	private bool m_end;
	private bool m_destroy;
	private Vector3 m_moveDir;
	private ShareThingDelegate m_delegate;
	/// <summary>
	/// Grab settings: time -1 means no limit. endType 0 destroys at once, 1 pushes away from the
	/// context role, 2 sinks, and 3 moves at moveAngle relative to the context role's rotation.
	/// </summary>
	public class Cxt
	{
		public Vector3 m_eventPoint;
		public Skill skill;
		public SkillEventHandle srcEventHandle;
		public BaseRole role;
		public float time = 10;
		public float endTime = -1;
        public float endSpeed = 10;
		public List<string> grabBuffs = new List<string>();
		public List<string> endBuffs = new List<string>();
		public int endType;
		public Vector3 moveAngle = Vector3.zero;
        public string endUFO;
	}

	public GrabController()
	{

	}

	public override void OnInitState(string preCtrl, object[] para)
	{
		m_cxt = (Cxt)para[0];
		m_end = false;
		m_destroy = false;
		m_startTime = MainTime.instance.logicTimePass;
		m_animCtrl = baseController.GetAniCtrl();
		// Looping and then pausing holds the role in a single frame of the pose.
		m_animCtrl.Play("jidao_2", WrapMode.Loop, true, true);
		m_animCtrl.SetPause(true, string.Empty, 0);
		baseController.gameObject.layer = ComLayer.GetLayer("dead");
        baseController.character.ProjectorActive(false);
		foreach (string buffid in m_cxt.grabBuffs)
		{
			if (string.IsNullOrEmpty(buffid))
			{
				continue;
			}

            Buff b = MainThread.instance.buffManager.CreateBuff(buffid, m_cxt.skill);
			if (b == null)
			{
				Debuger.LogError("抓取控制器：创建状态失败，状态id:"+ buffid);
				continue;
			}
            b.m_eventPoint = m_cxt.m_eventPoint;
			m_baseController.character.buffAgent.AddBuffTemp(b, m_cxt.role);
		}
        if (!string.IsNullOrEmpty(m_cxt.endUFO))
        {
            Transform t = m_baseController.character.transform;
            if (t == null)
            {
                // Returning here skips the scene-action pause and the first position update.
                return;
            }
            UFOEvent ufoEvent = EventManage.s_instance.GetUFOEvent();
            ufoEvent.PlayEvent(m_cxt.skill, m_cxt.role, m_cxt.role,t.position, t.rotation, 1, m_cxt.endUFO, t);
        }
        SceneLogic sceneLogic = MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic;
        if (sceneLogic != null)
        {
            m_delegate = sceneLogic.StopSceneAction(true);
        }
        else
        {
            m_delegate = null;
        }
		// Runs once immediately so the role snaps to the grab point on entry.
		Update();
	}
	public override void Update()
	{
		if (m_destroy)
		{
			return;
		}
		// Losing the context role destroys the grabbed role at once, in either phase.
		if (m_cxt.role == null || !m_cxt.role.afterCreateAndAlive || m_cxt.role.transform == null)
		{
			DestroyRole();
			return;
		}
		if (!m_end)
		{
			if (m_cxt.srcEventHandle.Tran == null)
			{
				End();
				return;
			}
			Transform selfTrans = baseController.character.transform;
            selfTrans.position = m_cxt.srcEventHandle.Tran.position;
            selfTrans.rotation = m_cxt.srcEventHandle.Tran.rotation;
			if (m_cxt.time != -1 && MainTime.instance.logicTimePass - m_startTime > m_cxt.time)
			{
				End();
				return;
			}
			if (m_cxt.srcEventHandle.IsStop())
			{
				End();
				return;
			}
		}
		else
		{
            Transform t = m_baseController.character.transform;
            if (t == null)
            {
                return;
            }
			if (m_cxt.endType == 1 || m_cxt.endType == 3)
			{
                t.position += m_moveDir * MainTime.instance.logicTimeDelta * m_cxt.endSpeed;
			}
			else if (m_cxt.endType == 2)
			{                
                t.position = (t.position + (Vector3.down * MainTime.instance.logicTimeDelta * m_cxt.endSpeed));
			}
			// With the default endTime of -1 this is true on the first end-phase frame. With
			// endTime 0.5, endSpeed 10 and endType 2, the role sinks about 5 units.
			if (MainTime.instance.logicTimePass - m_endTime > m_cxt.endTime)
			{
				DestroyRole();
			}
		}
	}
	private void End()
	{
		if (m_end)
		{
			return;
		}
		m_end = true;
		m_endTime = MainTime.instance.logicTimePass;
        Vector3 pos = m_cxt.role.transform.position;
        // Drops run for the context role, at that role's position.
        RoleDropManage.RoleDeadDrop(m_cxt.role, pos);
		foreach (string buffid in m_cxt.endBuffs)
		{

			if (string.IsNullOrEmpty(buffid))
			{
				continue;
			}
            Buff b = MainThread.instance.buffManager.CreateBuff(buffid, m_cxt.skill);
			if (b == null)
			{
				Debuger.LogError("抓取控制器：创建状态失败2，状态id:" + buffid);
				continue;
			}
            b.m_eventPoint = m_cxt.m_eventPoint;
			m_baseController.character.buffAgent.AddBuffTemp(b, m_cxt.role);
		}
		if (m_cxt.endType == 0)
		{
			DestroyRole();
		}
		else if (m_cxt.endType == 1)
		{
            Transform t = m_baseController.character.transform;
            if (t == null)
            {
                return;
            }
            Transform roleT = m_cxt.role.transform;
            m_moveDir = t.position - roleT.position;
            m_moveDir.y = 0;
			m_moveDir.Normalize();
			// If both roles share a horizontal position, the push falls back to the context role's
			// facing.
			if (m_moveDir == Vector3.zero)
			{                
                m_moveDir = roleT.forward;
			}
		}
		else if (m_cxt.endType == 3)
		{
            Transform roleT = m_cxt.role.transform;
            m_moveDir = roleT.rotation * Quaternion.Euler(m_cxt.moveAngle) * Vector3.forward;
		}
	}
	/// <summary>
	/// Guarded so the object is destroyed and the handle released once. The projector is turned
	/// back on first.
	/// </summary>
	private void DestroyRole()
	{
		if (m_destroy)
		{
			return;
		}
		m_destroy = true;
        baseController.character.ProjectorActive(true);
        m_baseController.character.DestoryObject();
        if (m_delegate != null)
        {
            m_delegate.Release();
            m_delegate = null;
        }
	}

	public override void OnExitState(string nextCtrl=null)
	{
        if (m_delegate != null)
        {
            m_delegate.Release();
            m_delegate = null;
        }
	}

	/// <summary>
	/// Nothing may replace this controller; it ends by destroying the role.
	/// </summary>
	public override bool OnChangeController(string ctrlname, object[] para)
	{
		return false;
	}
    public override bool CanChangeMove()
    {
        return false;
    }
	public override bool CanAttack()
	{
		return false;
	}
	public override bool CanSkill()
	{
		return false;
	}
}
