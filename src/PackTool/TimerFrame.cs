using System;
using System.Collections.Generic;

namespace PackTool
{
	/// <summary>
	/// Functions called once a frame: each call returns true to be called again next frame and
	/// false to stop. Setting bCannel on the returned Frame stops it too. A function added while
	/// the list runs is first called on the next Update.
	/// </summary>
	public class TimerFrame
	{
		public delegate bool UPDATE(object p);

		public class Frame
		{
			public bool bCannel = false;
			public UPDATE fun = null;
			public object p = null;

			public void Release()
			{
				bCannel = false;
				fun = null;
				p = null;
			}
		}

		List<Frame> mFrames = new List<Frame>();
		List<Frame> mAdds = new List<Frame>();

		public Frame Add(UPDATE fun, object p)
		{
			Frame frame = Buff<Frame>.instance != null ? Buff<Frame>.instance.Get() : new Frame();
			frame.bCannel = false;
			frame.fun = fun;
			frame.p = p;
			mAdds.Add(frame);
			return frame;
		}

		public int Count
		{
			get { return mFrames.Count + mAdds.Count; }
		}

		public void Update()
		{
			if (mAdds.Count != 0)
			{
				mFrames.AddRange(mAdds);
				mAdds.Clear();
			}

			for (int i = 0; i < mFrames.Count; )
			{
				Frame frame = mFrames[i];
				bool keep = false;
				if (!frame.bCannel && frame.fun != null)
				{
					try
					{
						keep = frame.fun(frame.p);
					}
					catch (Exception e)
					{
						// A function that throws is dropped.
						Debuger.LogException(e);
						keep = false;
					}
				}

				if (keep && !frame.bCannel)
				{
					++i;
				}
				else
				{
					mFrames.RemoveAt(i);
					frame.bCannel = true;
					frame.fun = null;
					frame.p = null;
				}
			}
		}

		public void Clear()
		{
			foreach (Frame f in mFrames)
			{
				f.bCannel = true;
			}
			foreach (Frame f in mAdds)
			{
				f.bCannel = true;
			}
			mFrames.Clear();
			mAdds.Clear();
		}
	}
}
