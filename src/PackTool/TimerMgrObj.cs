using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// The frame's timer host: register_timer runs a function after a number of seconds (num
	/// times, on the TimerMgr timers), AddUpdate runs a function every Update and
	/// AddLateUpdate/addFrameLateUpdate every LateUpdate, until it returns false.
	/// </summary>
	public class TimerMgrObj : SingletonMonoBehaviour<TimerMgrObj>
	{
		/// <summary>
		/// Frames run since the start; counted in Update.
		/// </summary>
		public static int frameCount
		{
			get;
			private set;
		}

		TimerMgr mTimerMgr = new TimerMgr();
		TimerFrame mUpdates = new TimerFrame();
		TimerFrame mLateUpdates = new TimerFrame();

		/// <summary>
		/// seconds until the first call and between calls; num calls in all. Returns the timer id
		/// (TimerMgr.invalid when fun is null).
		/// </summary>
		public int register_timer(float seconds, int num, TimerMgr.TimerFun fun, object p = null)
		{
			return mTimerMgr.register_timer((long)(seconds * 1000), num, fun, p);
		}

		public bool cannel_timer(ref int timerid)
		{
			return mTimerMgr.cannel_timer(ref timerid);
		}

		public TimerFrame.Frame AddUpdate(TimerFrame.UPDATE fun, object p = null)
		{
			return mUpdates.Add(fun, p);
		}

		public TimerFrame.Frame AddLateUpdate(TimerFrame.UPDATE fun, object p = null)
		{
			return mLateUpdates.Add(fun, p);
		}

		public TimerFrame.Frame addFrameLateUpdate(TimerFrame.UPDATE fun, object p = null)
		{
			return mLateUpdates.Add(fun, p);
		}

		void Update()
		{
			++frameCount;
			mTimerMgr.check_timer();
			mUpdates.Update();
		}

		void LateUpdate()
		{
			mLateUpdates.Update();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			mTimerMgr.Release();
			mUpdates.Clear();
			mLateUpdates.Clear();
		}
	}
}
