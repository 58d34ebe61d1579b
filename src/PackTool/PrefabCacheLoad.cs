using System.Collections.Generic;
using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// Prefabs kept loaded on purpose (preloaded role models) until ClearAllCache: each holds a
	/// reference on its load, given back when the cache is cleared.
	/// </summary>
	public static class PrefabCacheLoad
	{
		static List<GameObject> sCache = new List<GameObject>();
		static List<AssetLoadObject> sLoads = new List<AssetLoadObject>();

		public static void AddCache(GameObject prefab)
		{
			if (prefab == null || sCache.Contains(prefab))
			{
				return;
			}
			sCache.Add(prefab);
			foreach (var pair in AllAsset.AlreadLoadList)
			{
				PrefabLoad load = pair.Value as PrefabLoad;
				if (load != null && load.asset == prefab)
				{
					load.AddRef();
					sLoads.Add(load);
					break;
				}
			}
		}

		public static int Count
		{
			get { return sCache.Count; }
		}

		public static void ClearAllCache()
		{
			foreach (AssetLoadObject load in sLoads)
			{
				load.SubRef();
			}
			sLoads.Clear();
			sCache.Clear();
		}
	}
}
