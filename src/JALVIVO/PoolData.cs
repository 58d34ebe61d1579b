/*
 * Keeps a static free list for each plain object type. Get pops the last freed item or creates a
 * new one, Free pushes an item back, and FreeList runs a cleanup callback on every item before
 * pooling them all and emptying the list.
 */
using System.Collections.Generic;
using System;
using JALVIVO.RenderNode;


namespace JALVIVO
{
	public class PoolData<T> where T : new()
	{
		public static List<T> bufs = new List<T>();
		
		public static T Get()
		{
			if (PoolData<T>.bufs.Count == 0)
			{
				return new T();
			}
			
			var ret = PoolData<T>.bufs[PoolData<T>.bufs.Count - 1];
			PoolData<T>.bufs.RemoveAt(PoolData<T>.bufs.Count - 1);
			return ret;
		}
		
		public static void Free(T t)
		{
			PoolData<T>.bufs.Add(t);
		}

		public static void FreeList(List<T> list,System.Action<T> fun)
		{
			for (int i = 0 ; i < list.Count ; i += 1)
			{
				fun(list[i]);
			}

			PoolData<T>.bufs.AddRange(list);
			list.Clear();
			
		}
	}
}
