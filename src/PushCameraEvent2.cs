/*
 * Drives a camera push for the player's own role. OnCreate parses a pipe-separated config into one
 * Param, and each effectImpl call pushes a camera pose relative to the source role, then starts an
 * EventUpdateEx that runs every frame. The updater can change the time scale during a real-time
 * window and pushes each CameraStage in order as a rotation on top of the base pose. It ends after
 * Param.time or when the level is won or lost. OnExit pops the stage poses before the base pose,
 * restores the time scale and releases the scene-action handle, and m_finish makes it run only
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PushCameraEvent2 : BaseEvent
{
	/// <summary>
	/// One colon-separated stage: speed, hold time, then a vector split on ';' that
	/// Quaternion.Euler turns into a rotation; for example "3:0.5:…" gives speed 3 and time 0.5.
	/// </summary>
	public class CameraStage
	{
		public float speed;

		public float time;

		public Quaternion rot;

		public static CameraStage Parse(string data)
		{
			// Empty entries return null so Param.Parse can skip them, including the single empty
			// entry produced when there is no stage field.
			if (string.IsNullOrEmpty(data))
			{
				return null;
			}
			CameraStage cameraStage = new CameraStage();
			string[] fields = data.Split(':');
			int fieldIndex = 0;
			// fieldIndex advances only when the field exists, because the increment sits after the
			// length check in the short-circuit; a missing or unparsable speed falls back to 2 and
			// time to 0.
			if (fields.Length <= fieldIndex || !float.TryParse(fields[fieldIndex++], out cameraStage.speed))
			{
				cameraStage.speed = 2f;
			}
			if (fields.Length <= fieldIndex || !float.TryParse(fields[fieldIndex++], out cameraStage.time))
			{
				cameraStage.time = 0f;
			}
			cameraStage.rot = Quaternion.Euler(StringUtils.ParseVector(fields[fieldIndex++], ';'));
			return cameraStage;
		}
	}

	/// <summary>
	/// Pipe-separated fields in fixed order: speed, time, fov, pos, rot, smooth flag, timeScale,
	/// beginTime, endTime, enterStageTime, then comma-separated stage texts.
	/// </summary>
	public class Param
	{
		public float speed;

		public CameraCustomInfo.SpeedType speedType;

		public float time;

		/// <summary>
		/// -1 means keep the camera's current field of view when the base pose is pushed.
		/// </summary>
		public float fov;

		public Vector3 pos;

		public Quaternion rot;

		public bool isNotSmooth;

		public float timeScale;

		/// <summary>
		/// beginTime and endTime are unscaled seconds since the event started and bound the
		/// time-scale window.
		/// </summary>
		public float beginTime;

		public float endTime;

		public float enterStageTime;

		public List<CameraStage> stages = new List<CameraStage>();

		/// <summary>
		/// Scaling applies only when the window is non-empty and the scale is not 1; for example,
		/// begin 0.2 and end 0.2 disable it.
		/// </summary>
		public bool IsNeedScale
		{
			get
			{
				return endTime > beginTime && timeScale != 1f;
			}
		}

		public static Param Parse(string data)
		{
			Param param = new Param();
			string[] fields = data.Split('|');
			int fieldIndex = 0;
			if (fields.Length <= fieldIndex || !float.TryParse(fields[fieldIndex++], out param.speed))
			{
				param.speed = 2f;
			}
			if (fields.Length <= fieldIndex || !float.TryParse(fields[fieldIndex++], out param.time))
			{
				param.time = 0f;
			}
			if (fields.Length <= fieldIndex || !float.TryParse(fields[fieldIndex++], out param.fov))
			{
				param.fov = -1f;
			}
			// pos is a local offset in the source role's space, and both vectors use ',' as
			// separator.
			param.pos = StringUtils.ParseVector(fields[fieldIndex++], ',');
			param.rot = Quaternion.Euler(StringUtils.ParseVector(fields[fieldIndex++], ','));
			int result;
			// Smoothing is turned off only by a value of exactly 1, so a missing or other value
			// keeps it on.
			if (fields.Length <= fieldIndex || !int.TryParse(fields[fieldIndex++], out result))
			{
				result = 0;
			}
			param.isNotSmooth = result == 1;
			if (fields.Length <= fieldIndex || !float.TryParse(fields[fieldIndex++], out param.timeScale))
			{
				param.timeScale = 1f;
			}
			if (fields.Length <= fieldIndex || !float.TryParse(fields[fieldIndex++], out param.beginTime))
			{
				param.beginTime = 0f;
			}
			if (fields.Length <= fieldIndex || !float.TryParse(fields[fieldIndex++], out param.endTime))
			{
				param.endTime = 0f;
			}
			if (fields.Length <= fieldIndex || !float.TryParse(fields[fieldIndex++], out param.enterStageTime))
			{
				// When this field is missing it takes the already parsed time, so with time 3 the
				// first stage starts at 3.
				param.enterStageTime = param.time;
			}
			// A missing stage field becomes the empty string, which splits into one empty entry,
			// so stages stays empty.
			string[] stageTexts = ((fields.Length > fieldIndex) ? fields[fieldIndex++] : string.Empty).Split(',');
			foreach (string stageText in stageTexts)
			{
				CameraStage cameraStage = CameraStage.Parse(stageText);
				if (cameraStage != null)
				{
					param.stages.Add(cameraStage);
				}
			}
			return param;
		}
	}

	public class EventUpdateEx : EventUpdate
	{
		public Param m_p;

		/// <summary>
		/// Stage poses in the order they were pushed; OnExit pops them newest first.
		/// </summary>
		public List<CameraCustomInfo> stageInfo = new List<CameraCustomInfo>();

		public CameraCustomInfo m_info;

		public float stopChangeTime;

		/// <summary>
		/// Scaled timePass at start; stage timing and destroy timing are measured from it.
		/// </summary>
		public float m_time;

		/// <summary>
		/// -1 means no timed end, in which case IsFinishUpdateBySkill returns true.
		/// </summary>
		public float m_destroyTime = -1f;

		public bool m_finish;

		/// <summary>
		/// Unscaled start time, so the scale window is not stretched by the scale it sets.
		/// </summary>
		public float m_realTime;

		public bool isScaling;

		public ShareThingDelegate m_delegate;

		public CameraStage curStage;

		public override void OnUpdate()
		{
			if (m_p.IsNeedScale)
			{
				// Example: beginTime 0.5, endTime 1.5 and timeScale 0.3 set scale 0.3 after 0.5
				// unscaled seconds and reset it after 1.5; the else-if keeps both from happening
				// in one frame.
				if (!isScaling && MainTime.instance.realTimePassNoScale - m_realTime > m_p.beginTime)
				{
					isScaling = true;
					MainTime.instance.SetTimeScale(m_p.timeScale);
				}
				else if (isScaling && MainTime.instance.realTimePassNoScale - m_realTime > m_p.endTime)
				{
					isScaling = false;
					MainTime.instance.ResetTimeScale();
				}
			}
			CameraStage cameraStage = NextStage();
			// The first stage waits for enterStageTime, and each later stage waits for TotalTime
			// of the current stage; at most one stage advances per frame.
			if (cameraStage != null && ((curStage == null && MainTime.instance.timePass - m_time >= m_p.enterStageTime) || (curStage != null && MainTime.instance.timePass - m_time >= TotalTime(curStage))))
			{
				curStage = cameraStage;
				SceneCameraAwake instance = SceneCameraAwake.instance;
				CameraCustomInfo cameraCustomInfo = new CameraCustomInfo();
				cameraCustomInfo.speed = curStage.speed;
				cameraCustomInfo.fov = m_p.fov;
				cameraCustomInfo.worldpos = m_info.worldpos;
				// The stage rotation is applied on top of the base rotation while the camera stays
				// at the base position.
				cameraCustomInfo.worldRotation = curStage.rot * m_info.worldRotation;
				cameraCustomInfo.isLookAt = true;
				instance.PushCustom(cameraCustomInfo);
				stageInfo.Add(cameraCustomInfo);
			}
			if ((m_destroyTime != -1f && MainTime.instance.timePass - m_time > m_destroyTime) || LevelLogicManage.instance.GetState() == LevelLogicManage.State.Win || LevelLogicManage.instance.GetState() == LevelLogicManage.State.Lost)
			{
				FinishUpdate();
			}
		}

		/// <summary>
		/// Pops stages in reverse push order so the stack unwinds before the base pose; only the
		/// base pop uses the smooth flag.
		/// </summary>
		public override void OnExit()
		{
			if (!m_finish)
			{
				if (SceneCameraAwake.instance != null && m_info != null)
				{
					for (int i = stageInfo.Count - 1; i >= 0; i--)
					{
						SceneCameraAwake.instance.PopCustom(stageInfo[i], false);
					}
					SceneCameraAwake.instance.PopCustom(m_info, !m_p.isNotSmooth);
				}
				// Restores the time scale if the exit happens inside the window.
				if (isScaling)
				{
					isScaling = false;
					MainTime.instance.ResetTimeScale();
				}
				if (m_delegate != null)
				{
					m_delegate.Release();
				}
				m_finish = true;
			}
		}

		protected override bool IsFinishUpdateBySkill()
		{
			return m_destroyTime == -1f;
		}

		/// <summary>
		/// Returns the first stage when none is current. Returns null when the list is empty or
		/// when curStage is last or not in the list.
		/// </summary>
		public CameraStage NextStage()
		{
			if (m_p.stages.Count == 0)
			{
				return null;
			}
			if (curStage == null)
			{
				return m_p.stages[0];
			}
			int curIndex = m_p.stages.IndexOf(curStage);
			if (curIndex == -1 || curIndex + 1 == m_p.stages.Count)
			{
				return null;
			}
			return m_p.stages[curIndex + 1];
		}

		/// <summary>
		/// Elapsed time at which the given stage ends: for example, enterStageTime 1 and stage
		/// times 0.5 and 2 give 1.5 for stage 0 and 3.5 for stage 1.
		/// </summary>
		public float TotalTime(CameraStage stage)
		{
			float total = m_p.enterStageTime;
			foreach (CameraStage listedStage in m_p.stages)
			{
				total += listedStage.time;
				if (listedStage == stage)
				{
					break;
				}
			}
			return total;
		}
	}

	public const string NAME = "推镜2";

	private Param m_p;

	public PushCameraEvent2()
	{
	}

	/// <summary>
	/// Parsed once; every updater started from this event shares this Param instance.
	/// </summary>
	public override bool OnCreate(string para)
	{
		m_p = Param.Parse(para);
		return true;
	}

	/// <summary>
	/// Fails for a source that is not the player, for a missing camera, or when any GiantRole
	/// exists, and nothing is pushed in those cases.
	/// </summary>
	public override bool effectImpl(BaseRole source, BaseRole target, string param, Vector3 point)
	{
		if (!source.m_isMe)
		{
			Debuger.LogError("只有主角才可以使用推镜2事件");
			return false;
		}
		SceneCameraAwake instance = SceneCameraAwake.instance;
		if (instance == null)
		{
			return false;
		}
		foreach (BaseRole role in MainThread.instance.roleManager.GetRoles())
		{
			if (role is GiantRole)
			{
				return false;
			}
		}
		CameraCustomInfo cameraCustomInfo = new CameraCustomInfo();
		cameraCustomInfo.speed = m_p.speed;
		cameraCustomInfo.m_SpeedType = m_p.speedType;
		cameraCustomInfo.fov = ((m_p.fov != -1f) ? m_p.fov : instance.Ca.fieldOfView);
		Transform transform = source.transform;
		// pos is converted to world space from the source transform, and rot is composed after the
		// source's rotation.
		cameraCustomInfo.worldpos = transform.TransformPoint(m_p.pos);
		cameraCustomInfo.worldRotation = transform.rotation * m_p.rot;
		cameraCustomInfo.isLookAt = true;
		instance.PushCustom(cameraCustomInfo);
		EventUpdateEx eventUpdateEx = new EventUpdateEx();
		SceneLogic mSceneLogic = MainThread.instance.roomManager.GetCurrentRoom().mSceneLogic;
		if (mSceneLogic != null)
		{
			// Scene actions stay stopped while the push runs; OnExit releases the returned handle.
			eventUpdateEx.m_delegate = mSceneLogic.StopSceneAction(true);
		}
		else
		{
			eventUpdateEx.m_delegate = null;
		}
		eventUpdateEx.m_finish = false;
		eventUpdateEx.m_p = m_p;
		eventUpdateEx.m_info = cameraCustomInfo;
		eventUpdateEx.m_time = MainTime.instance.timePass;
		eventUpdateEx.m_realTime = MainTime.instance.realTimePassNoScale;
		// Param.time also sets the updater's lifetime; with Parse's default of 0, the updater ends
		// as soon as any time passes.
		eventUpdateEx.m_destroyTime = m_p.time;
		eventUpdateEx.isScaling = false;
		eventUpdateEx.Play(this);
		return true;
	}
}
