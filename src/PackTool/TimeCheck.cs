using System.Diagnostics;

namespace PackTool
{
	/// <summary>
	/// Stopwatch: delay and delayMS read the time since the last begin() (0 before it).
	/// </summary>
	public class TimeCheck
	{
		Stopwatch watch = new Stopwatch();

		public TimeCheck(bool start)
		{
			if (start)
			{
				begin();
			}
		}

		public void begin()
		{
			watch.Reset();
			watch.Start();
		}

		/// <summary>
		/// Seconds.
		/// </summary>
		public float delay
		{
			get { return (float)watch.Elapsed.TotalSeconds; }
		}

		/// <summary>
		/// Milliseconds.
		/// </summary>
		public float delayMS
		{
			get { return (float)watch.Elapsed.TotalMilliseconds; }
		}
	}
}
