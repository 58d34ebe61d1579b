/*
 * Moves an effect object toward a target: a team's current role or a plain transform, plus an
 * offset. The component is added to the effect itself and waits half a second first. After that it
 * accelerates from rest, re-aiming each frame. When the next step would pass the target, it snaps
 * there, calls the end callback and releases the effect through ObjectPool. If the effect or
 * target is gone, it releases the effect without calling back.
 */
using System;
using UnityEngine;

public class FollowEffect : MonoBehaviour {
	public delegate void OnFlyEnd(System.Object p);
	private FollowTarget Target;
	private GameObject Effect;
	private float AccSpeed;
	private float CurSpeed;
	private Vector3 Offset;
	private Vector3 CurrentDir;
	private bool IsDestory;

	float totalTime;

	public static FollowEffect Follow(RoleBattleTeam target, Vector3 offset, GameObject effect, float accSpeed, OnFlyEnd end = null, System.Object endp = null)
	{
		// Returns null without adding the component when the current role has no transform.
		if (target.GetCurRole().transform == null) return null;
		FollowEffect follow = effect.AddComponent <FollowEffect>();
		follow.Target = new RoleBattleTeamTarget(target);
		follow.Effect = effect;
		follow.AccSpeed = accSpeed;
		follow.Offset = offset;
		follow.CurSpeed = 0;
		follow.CurrentDir = (target.GetCurRole().transform.position + offset - effect.transform.position).normalized;
		follow.time = 0.5f;

		follow.mOnFlyEnd = end;
		follow.mOnFlyEndp = endp;
		return follow;
	}

	public static FollowEffect Follow(Transform target, Vector3 offset, GameObject effect, float accSpeed, OnFlyEnd end = null, System.Object endp = null)
	{
		FollowEffect follow = effect.AddComponent <FollowEffect>();
		follow.Target = new TransformTarget(target);
		follow.Effect = effect;
		follow.AccSpeed = accSpeed;
		follow.Offset = offset;
		follow.CurSpeed = 0;
		follow.CurrentDir = (target.position + offset - effect.transform.position).normalized;

		follow.mOnFlyEnd = end;
		follow.mOnFlyEndp = endp;
		return follow;
	}

	/// <summary>
	/// Delay in seconds before movement starts. Both Follow overloads end up with 0.5.
	/// </summary>
	float time = 0.5f;
	OnFlyEnd mOnFlyEnd;
	System.Object mOnFlyEndp;
	void Update()
	{
		if (time >= 0)
		{
			time -= Time.deltaTime;
			return;
		}
		if (Effect == null)
		{
			enabled = false;
			ObjectPool.Destroy(gameObject);
			return;
		}
		if (!Target.isVaild())
		{
			enabled = false;
			ObjectPool.Destroy(gameObject);
			return;
		}
		Vector3 pos = Target.GetPosition() + Offset;
		if (IsDestory)
		{
			Effect.transform.position = pos;
			return;
		}
		// Speed grows linearly from zero: with AccSpeed 10, it reaches 1 unit/s after 0.1 s of
		// movement.
		CurSpeed += AccSpeed * Time.deltaTime;
		Vector3 currentDir = (pos - Effect.transform.position).normalized;
		CurrentDir = currentDir;
		Vector3 nextPos = Effect.transform.position + CurrentDir * CurSpeed * Time.deltaTime;
		// If the direction from the target to the next position matches the direction of travel,
		// the step would overshoot. Unity's approximate Vector3 equality makes this check work
		// despite float error.
		if ((nextPos - pos).normalized == CurrentDir)
		{
			IsDestory = true;
			Effect.transform.position = pos;
			if (mOnFlyEnd != null)
			{
				mOnFlyEnd(mOnFlyEndp);
			}
			ObjectPool.Destroy(gameObject);
		}
		else
		{
			Effect.transform.position = nextPos;
		}
	}

	/// <summary>
	/// Lets Update track either kind of target through the same position and validity calls.
	/// </summary>
	public abstract class FollowTarget
	{
		public abstract Vector3 GetPosition();
		public abstract bool isVaild();
	}

	class RoleBattleTeamTarget : FollowTarget
	{
		RoleBattleTeam Target;
		public RoleBattleTeamTarget (RoleBattleTeam t)
		{
			Target = t;
		}

		public override Vector3 GetPosition()
		{
			return Target.GetCurRole().transform.position;
		}

		public override bool isVaild()
		{
			if (Target.GetCurRole() == null || Target.GetCurRole().transform == null)
				return false;
			return true;
		}
	}

	class TransformTarget : FollowTarget
	{
		Transform Target;
		public TransformTarget(Transform t)
		{
			Target = t;
		}
		
		public override Vector3 GetPosition()
		{
			return Target.position;
		}
		
		public override bool isVaild()
		{
			// Unity's overloaded null check also reports a destroyed Transform as null.
			if (Target == null)
				return false;
			return true;
		}
	}
}
