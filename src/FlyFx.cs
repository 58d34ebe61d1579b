/*
 * Moves an effect object from one tracked position to another, steering like a homing projectile.
 * Init takes a Cxt, records the start time and the starting distance, runs one LateUpdate so the
 * object is placed before it is shown, and then activates it. Each LateUpdate first holds the
 * object at the start point plus offsets for the wait time, then turns its facing toward the
 * target and steps forward along that facing. Reaching the target, losing either endpoint,
 * disabling and destroying all go through SetEnd, which fires onEnd once and clears the context.
 */
using System;
using UnityEngine;


/// <summary>
/// 飞行特效
/// </summary>
public class FlyFx : MonoBehaviour {
	public class Cxt {
		public CalcPos posFrom;
		public CalcPos posTo;
		public float fromWaitTime;
		public float speed;
		public float angle;
		public float turnSpeed;
		public float fromOffsetX;
		public float fromOffsetY;
		public float fromOffsetHigh;
		public Action onEnd;
		public AnimationCurve speedCurve;
		public AnimationCurve turnCurve;

		public Cxt( CalcPos from, CalcPos to, float angle, float turnSpeed, float fromWaitTime, float speed, Action onEnd, AnimationCurve speedCurve = null, AnimationCurve turnCurve = null, float fromOffsetX = 0, float fromOffsetY = 0, float fromOffsetHigh = 0 ) { 
			this.posFrom = from; this.posTo = to;
			this.fromWaitTime = fromWaitTime;
			this.speed = speed;
			this.onEnd = onEnd;
			this.angle = angle;
			this.turnSpeed = turnSpeed;
			
			this.speedCurve = speedCurve;
			this.turnCurve = turnCurve;
			
			this.fromOffsetX = fromOffsetX;
			this.fromOffsetY = fromOffsetY;
			this.fromOffsetHigh = fromOffsetHigh;
		}
	}
	
	Cxt mCxt;
	float mBeginTime;
	float mBeginDis;
	Transform mTran;
	bool mIsEnd = true;
	Quaternion mDir = Quaternion.identity;
	
	public void Init( Cxt cxt ) {
		// Deactivating first makes OnDisable end any flight still running, firing its onEnd,
		// before the new context replaces it.
		gameObject.SetActive( false );
		
		mTran = transform;
		mCxt = cxt;
		// 飞翔的时间
		mBeginTime = Time.unscaledTime;
		SetEnd( false );
		mDir = Quaternion.Euler( 0, mCxt.angle, 0 );
		var posFrom = mCxt.posFrom.Get();
		var posTo = mCxt.posTo.Get();
		if ( posFrom != CalcPos.Invalid_Pos && posTo != CalcPos.Invalid_Pos ) {
			mBeginDis = Vector3.Distance( posFrom, posTo );
			// A zero start distance becomes 0.1, so the progress ratio in LateUpdate never divides
			// by zero.
			mBeginDis = mBeginDis == 0f ? 0.1f : mBeginDis;
		}
		LateUpdate();
		gameObject.SetActive( true );
	}
	
	public void SetEnd( bool end ) {
		mIsEnd = end;
		if ( mIsEnd && mCxt != null ) {
			mBeginTime = 0f;
			if ( mCxt.onEnd != null ) {
				mCxt.onEnd();
			}
			mCxt = null;
			var fxDelayMgr = gameObject.GetComponent<FxDelayDestroyManage>();
			if ( fxDelayMgr == null ) {
				gameObject.SetActive( false );
			} else {
				fxDelayMgr.DestroyDelay();
			}
		}
	}
	
	void OnDestroy() {
		if ( !mIsEnd ) {
			SetEnd( true );
		}
	}
	
	void OnDisable() {
		if ( !mIsEnd ) {
			SetEnd( true );
		}
	}
	
	void LateUpdate() {
		if ( mIsEnd ) {
			return;
		}

		Vector3 posTarget;
		Vector3 pos = mTran.position;
		if ( Time.unscaledTime - mBeginTime < mCxt.fromWaitTime ) {
			posTarget = mCxt.posFrom.Get();
			if ( posTarget == CalcPos.Invalid_Pos ) {
				SetEnd( true );
				return;
			}
			mTran.position = posTarget +  new Vector3( mCxt.fromOffsetX, mCxt.fromOffsetHigh, mCxt.fromOffsetY );
			return;
		}
		posTarget = mCxt.posTo.Get();
		if ( posTarget == CalcPos.Invalid_Pos ) {
			SetEnd( true );
			return;
		}
		float deltaTime = Time.deltaTime * mCxt.speed;
		float rDis = Vector3.Distance( posTarget, pos );
		// Within 0.75 units the object snaps onto the target and ends the flight.
		if ( Vector3.Distance( posTarget, pos ) < 0.75f ) {
			mTran.position = posTarget;
			SetEnd( true );
			return;
		}
		// Progress runs from 0 at the start distance to 1 at the target. For example, starting 10
		// away and now 4 away gives 0.6, which is the value both curves sample.
		float percent = 1f - Mathf.Clamp01( rDis / mBeginDis );
		
		//方向
		if ( mCxt.turnCurve != null ) {
			mDir = Quaternion.Slerp( mDir, Quaternion.LookRotation( posTarget - pos ), Time.deltaTime * mCxt.turnSpeed * mCxt.turnCurve.Evaluate( percent ) );
		} else {
			mDir = Quaternion.Slerp( mDir, Quaternion.LookRotation( posTarget - pos ), Time.deltaTime * mCxt.turnSpeed );
		}
		
		//位置
		if ( mCxt.speedCurve != null ) {
			mTran.position = mTran.position + mDir * Vector3.forward * Mathf.Min( deltaTime * mCxt.speedCurve.Evaluate( percent ), rDis );
		} else {
			mTran.position = mTran.position + mDir * Vector3.forward * Mathf.Min( deltaTime, rDis );
		}
	}
}
