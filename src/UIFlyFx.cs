/*
 * Flies this object from one tracked point to another. Init stores a Cxt, records the start time
 * and the starting distance, positions the object with one LateUpdate call and then activates it.
 * For fromWaitTime unscaled seconds, each LateUpdate holds the object at the source point plus
 * offset. After that it Slerps the heading toward the target and steps forward, with optional
 * curves scaling turn and speed by progress. The flight ends through SetEnd, which runs onEnd once
 * and deactivates the object, on arrival within 0.1, on losing either point, or on disable or
 * destroy.
 */
using UnityEngine;
using System;

public class UIFlyFx : MonoBehaviour 
{

    public class Cxt
    {
        public Cxt(Calc2DPos from, Calc2DPos to , float angle ,  float turnSpeed , float fromWaitTime, float speed, Action onEnd, AnimationCurve speedCurve = null, AnimationCurve turnCurve = null , float fromOffsetX = 0 , float fromOffsetY = 0)
        {
            this.posFrom = from;
            this.posTo = to;
            this.fromWaitTime = fromWaitTime;
            this.speed = speed;
            this.onEnd = onEnd;
            this.angle = angle;
            this.turnSpeed = turnSpeed;
            this.speedCurve = speedCurve;
            this.turnCurve = turnCurve;
            this.fromOffsetX = fromOffsetX;
            this.fromOffsetY = fromOffsetY;
        }

        public Calc2DPos posFrom;
        public Calc2DPos posTo;
        public float fromWaitTime;
        public float speed;
        public Action onEnd;
        public float angle;
        public float turnSpeed;
        public float fromOffsetX;
        public float fromOffsetY;
        public AnimationCurve speedCurve;
        public AnimationCurve turnCurve;
    }
    Cxt mCxt;
    private float mBeginTime;
    private float mBeginDis;

    private Transform mTran;
    private bool mIsEnd = true;
    private Quaternion mDir = Quaternion.identity;
    public void Init(Cxt cxt)
    {
        // If the object is active with a flight still running, this deactivation ends that flight
        // through OnDisable and fires its onEnd before the new context is stored.
        gameObject.SetActive(false);

        mTran = transform;
        mCxt = cxt;
        mBeginTime = Time.unscaledTime;
        SetEnd(false);
        // The start heading lies in the plane: the x axis turned by angle degrees about z.
        mDir = Quaternion.LookRotation(Quaternion.Euler(0, 0, mCxt.angle) * Vector3.right);

        Vector3 from = mCxt.posFrom.Get();
        Vector3 to = mCxt.posTo.Get();
        if (from != Calc2DPos.Invalid_Pos && to != Calc2DPos.Invalid_Pos)
        {
            to.z = from.z;//情况不是常规的uisprite根据from to算的距离就是不准的

            mBeginDis = Vector3.Distance(from, to);
            // A zero distance becomes 0.1, giving the progress ratio a nonzero divisor. If either
            // point is invalid, mBeginDis keeps its previous value.
            mBeginDis = mBeginDis == 0 ? 0.1f : mBeginDis;
        }

        
        LateUpdate();//因为逻辑更新顺序问题,先调一下。

        gameObject.SetActive(true);
    }
    public void SetEnd(bool end)
    {
        mIsEnd = end;
        if (mIsEnd && mCxt != null)
        {
            mBeginTime = 0;
            if (mCxt.onEnd != null)
            {
                mCxt.onEnd();
            }
            mCxt = null;
            gameObject.SetActive(false);
        }
    }
    void OnDestroy()
    {
        if (!mIsEnd)
        {
            SetEnd(true);
        }
    }
    void OnDisable()
    {
        if (!mIsEnd)
        {
            SetEnd(true);
        }
    }

    void LateUpdate()
    {
        if (mIsEnd)
            return;
        Vector3 pos;
        Vector3 posSelf = mTran.position;
        // Waiting phase: the object follows the source every frame, so a moving source is tracked.
        if (Time.unscaledTime - mBeginTime < mCxt.fromWaitTime)
        {
            pos = mCxt.posFrom.Get();
            if (pos == Calc2DPos.Invalid_Pos)
            {
                SetEnd(true);
                return;
            }
            mTran.position = pos + new Vector3(mCxt.fromOffsetX, mCxt.fromOffsetY);
            return;
        }
        pos = mCxt.posTo.Get();
        if (pos == Calc2DPos.Invalid_Pos)
        {
            SetEnd(true);
            return;
        }
        pos.z = posSelf.z;
        // The flight step uses scaled deltaTime while the wait uses unscaled time, so time scale
        // slows the flight but not the wait.
        float speed = Time.deltaTime * mCxt.speed;
        float dis = Vector3.Distance(pos, posSelf);
        if (Vector3.Distance(pos, posSelf) < 0.1)
        {
            mTran.position = pos;
            SetEnd(true);
            return;
        }
        // Progress runs from 0 at the starting distance to 1 at arrival. Example: start 10, now 4
        // gives 0.6; being farther than at the start clamps to 0.
        float disPercent = 1f - Mathf.Clamp01(dis / mBeginDis);
        if (mCxt.turnCurve != null)
        {
            mDir = Quaternion.Slerp(mDir, Quaternion.LookRotation(pos - posSelf), Time.deltaTime * mCxt.turnSpeed * mCxt.turnCurve.Evaluate(disPercent));
        }
        else
        {
            mDir = Quaternion.Slerp(mDir, Quaternion.LookRotation(pos - posSelf), Time.deltaTime * mCxt.turnSpeed);
        }
        if (mCxt.speedCurve != null)
        {
            // The step is capped at the remaining distance, so a single frame moves no farther
            // than the target is away.
            mTran.position += mDir * Vector3.forward * Mathf.Min(speed * mCxt.speedCurve.Evaluate(disPercent), dis);
        }
        else
        {
            mTran.position += mDir * Vector3.forward * Mathf.Min(speed, dis);
        }
    }
}
