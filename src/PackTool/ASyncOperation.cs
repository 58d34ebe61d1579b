/*
 * Base state for work that finishes later: the constructor starts a timer, callers read isDone,
 * error, progress and total time, and error_message ends the work with an error.
 */
using UnityEngine;


namespace PackTool
{
	public class ASyncOperation
	{

		protected TimeCheck timecheck;

		public ASyncOperation()
		{
			error = null;
			isDone = false;
			progress = 0;
			timecheck = new TimeCheck(false);
			timecheck.begin();
		}

		public bool isDone
		{
			get;
			protected set;
		}

		public float totaltime
		{
			get { return timecheck.delay; }
		}

		public string error
		{
			get;
			protected set;
		}

		public virtual float progress
		{
			get ;
			protected set;
		}

		protected virtual void error_message(string text)
		{
			error = text;
			isDone = true;
		}



	}
}
