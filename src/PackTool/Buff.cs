using System.Collections.Generic;

namespace PackTool
{
	/// <summary>
	/// Pool of reusable T objects, one per type. Init makes the pool (AllBuff.Init sizes each);
	/// Get hands out a pooled object or a new one, Free gives one back.
	/// </summary>
	public class Buff<T> where T : new()
	{
		public static Buff<T> instance
		{
			get;
			private set;
		}

		/// <summary>
		/// A second Init keeps the existing pool.
		/// </summary>
		public static void Init(int capacity)
		{
			if (instance != null)
			{
				return;
			}
			instance = new Buff<T>(capacity);
		}

		Stack<T> mFreeList;

		Buff(int capacity)
		{
			mFreeList = new Stack<T>(capacity);
		}

		public T Get()
		{
			if (mFreeList.Count != 0)
			{
				return mFreeList.Pop();
			}
			return new T();
		}

		public void Free(T obj)
		{
			if (obj == null)
			{
				return;
			}
			mFreeList.Push(obj);
		}

		/// <summary>
		/// Like Free, but an object already in the pool is not added a second time.
		/// </summary>
		public void FreeNoRepeat(T obj)
		{
			if (obj == null || mFreeList.Contains(obj))
			{
				return;
			}
			mFreeList.Push(obj);
		}

		public int Count
		{
			get { return mFreeList.Count; }
		}
	}
}
