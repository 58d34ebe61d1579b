using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// Moves work between the main thread and background threads.
	/// StartForeground runs a function (or a coroutine) on the main thread at the next Update; it
	/// may be called from any thread. StartBackground runs a function (or a coroutine) on a
	/// background thread. A coroutine that yields a BackgroundTask goes on on a background thread,
	/// one that yields a ForegroundTask goes on as a coroutine of this MonoBehaviour on the main
	/// thread; on the main thread the other yields are the engine's (null/0 = next frame,
	/// WaitForSeconds, ...), on a background thread they just let other threads run.
	/// </summary>
	public class MagicThread : SingletonMonoBehaviour<MagicThread>
	{
		static List<Action> sForegrounds = new List<Action>();
		static List<Action> sRunList = new List<Action>();

		public static void StartForeground(Action fun)
		{
			if (fun == null)
			{
				return;
			}
			lock (sForegrounds)
			{
				sForegrounds.Add(fun);
			}
		}

		public static void StartForeground(IEnumerator routine)
		{
			if (routine == null)
			{
				return;
			}
			StartForeground(() => Instance.StartCoroutine(Foreground(routine)));
		}

		public static void StartBackground(Action fun)
		{
			if (fun == null)
			{
				return;
			}
			ThreadPool.QueueUserWorkItem((state) =>
			{
				try
				{
					fun();
				}
				catch (Exception e)
				{
					Debuger.LogException(e);
				}
			});
		}

		public static void StartBackground(IEnumerator routine)
		{
			if (routine == null)
			{
				return;
			}
			ThreadPool.QueueUserWorkItem((state) => { Background(routine); });
		}

		/// <summary>
		/// Steps the routine on this background thread until it ends or asks for the foreground.
		/// </summary>
		static void Background(IEnumerator routine)
		{
			try
			{
				while (routine.MoveNext())
				{
					object current = routine.Current;
					if (current is ForegroundTask)
					{
						StartForeground(routine);
						return;
					}
					if (current is IEnumerator)
					{
						// A nested routine runs to its end here first.
						Background((IEnumerator)current);
					}
					else
					{
						Thread.Sleep(1);
					}
				}
			}
			catch (Exception e)
			{
				Debuger.LogException(e);
			}
		}

		/// <summary>
		/// The main thread part of a routine, as an engine coroutine; it hands the routine to a
		/// background thread when it yields a BackgroundTask.
		/// </summary>
		static IEnumerator Foreground(IEnumerator routine)
		{
			while (true)
			{
				object current = null;
				try
				{
					if (!routine.MoveNext())
					{
						yield break;
					}
					current = routine.Current;
				}
				catch (Exception e)
				{
					Debuger.LogException(e);
					yield break;
				}

				if (current is BackgroundTask)
				{
					StartBackground(routine);
					yield break;
				}
				if (current is ForegroundTask)
				{
					continue;
				}
				yield return current;
			}
		}

		void Update()
		{
			lock (sForegrounds)
			{
				if (sForegrounds.Count == 0)
				{
					return;
				}
				sRunList.AddRange(sForegrounds);
				sForegrounds.Clear();
			}

			for (int i = 0; i < sRunList.Count; i++)
			{
				try
				{
					sRunList[i]();
				}
				catch (Exception e)
				{
					Debuger.LogException(e);
				}
			}
			sRunList.Clear();
		}
	}
}
