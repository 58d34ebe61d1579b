/*
 * Reuses GameObject instances through per-prefab pools, keyed by prefab name for assets loaded
 * asynchronously through PackTool.PrefabLoad, or by prefab object for direct instantiation. A
 * request first reactivates an inactive pooled instance at the requested pose and instantiates a
 * new copy only when none is free. On high-end devices destroying just deactivates the object so
 * it can be reused. InstantiateAllPreLoad warms the pools and counts pending loads for
 * IsFinishInstantiateAllPreLoad, while ClearPool destroys all pooled instances, forgets every pool
 * and turns away new requests while it runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool
{
	public static ObjectPool instance
	{ get; private set; }

	static ObjectPool ()
	{
		instance = new ObjectPool ();
	}

	private class Pool
	{
		public string m_prefab;

		/// <summary>
		/// Handed to the loader as the callback parameter and read back in OnPrePrefabLoadEnd.
		/// </summary>
		public bool m_noDestroyPrefab;

		/// <summary>
		/// Number of warm-up loads InstantiateAllPreLoad starts for this pool.
		/// </summary>
		public int m_initCnt = 1;
		//预制体列表
		public List<GameObject> m_pool = new List<GameObject> ();
		
		public Pool (string name)
		{
			m_prefab = name;
		}

		//实例化物体
		public GameObject ImplInstantiate (GameObject prefab, Vector3 pos, Quaternion rot)
		{
			GameObject go = null;
			//从池中拿
			go = GetGoFromPool (pos, rot);
			//当池中没有对象时再创建新对象
			if (go == null)
			{
				go = CreateObject (prefab, pos, rot);
			}
			return go;
		}

		//初始化资源，不显示在场景中
		public void ImplInstanLoadPrefab ()
		{
			PackTool.PrefabLoad.Load (m_prefab, OnPrePrefabLoadEnd, m_noDestroyPrefab);
		}

		//加载预制体
		public void ImplLoadPrefab (string prefab, OnPrefabLoadEnd fun, object para, Vector3 pos, Quaternion rot,bool addToEffectRoot = true)
		{
			// A pooled instance plays its sound and gets the callback at once, keeping its current
			// parent; otherwise the load packs the callback, parameter, position, rotation and
			// root flag in the order OnPrefabLoadEnd reads them by index.
			GameObject go = GetGoFromPool (pos, rot);
			if (go != null)
			{
				SndManage.PlayObjectSnd (prefab, null);

				if (fun != null)
				{
					fun (go, para);
				}
			} else
			{
				PackTool.PrefabLoad.Load (prefab, OnPrefabLoadEnd, new object[]{ fun, para, pos, rot ,addToEffectRoot});
			}
		}

		//加载时的回调
		void OnPrefabLoadEnd (GameObject prefab, object p)
		{
			object[] ps = (object[])p;
			// A failed load never reaches the caller's callback.
			if (prefab == null)
			{
				return;
			}
			GameObject go = CreateObject (prefab, (Vector3)ps[2], (Quaternion)ps[3]);
			SndManage.PlayObjectSnd (prefab.name, null);
			
			if ((bool)ps[4]){
				go.transform.parent = EffectTriggerManage.GetEffectRoot ();
			}

			if (ps[0] != null)
			{
				((OnPrefabLoadEnd)ps[0]) (go, ps[1]);
			}
		}

		void OnPrePrefabLoadEnd (GameObject prefab, object p)
		{
			// The counter drops before the null check, so a failed load still counts as finished.
			ObjectPool.instance.m_instantiateAllPreLoadCnt--;
			if (prefab == null)
			{
				return;
			}
			bool noDestroyPrefab = (bool)p;
			if (noDestroyPrefab || LevelLogicManage.instance.IsMainCity ())
			{
				MainThread.instance.resourceNoDestroy.AddPrefab (prefab);
			}
			// The warm-up instance is parked inactive under the effect root, ready for
			// GetGoFromPool.
			GameObject go = CreateObject (prefab, Vector3.zero, Quaternion.identity);
			go.transform.parent = EffectTriggerManage.GetEffectRoot ();
			go.SetActive (false);
		}
		
		//从池中获取
		GameObject GetGoFromPool (Vector3 pos, Quaternion rot)
		{
			bool hasnull = false;
			foreach (GameObject go in m_pool)
			{
				if (go == null)
				{
					hasnull = true;
					continue;
				}
				if (!go.activeSelf)
				{
					//当这个对象已经赋值给移除缓冲
					if (ObjectPool.s_GoDestroying == go)
					{
						continue;
					}
					
					go.transform.position = pos;
					go.transform.rotation = rot;
					go.SetActive (true);
					// Under an inactive parent the instance would stay hidden, so it is turned off
					// again and the search goes on.
					if (!go.activeInHierarchy)
					{
						go.SetActive (false);
					} else
					{
						return go;
					}
				}
			}
			if (hasnull)
			{
				m_pool.Remove (null);
			}
			return null;
		}
		
		//创建游戏对象
		GameObject CreateObject (GameObject prefab, Vector3 pos, Quaternion rot)
		{
			GameObject go = GameObject.Instantiate (prefab, pos, rot) as GameObject;
			if (go == null)
			{
				return null;
			}
			// The pool takes over timed removal: EffectDestroy is disabled and an
			// ObjectPoolDestroy is added with the same delay.
			EffectDestroy ed = go.GetComponent<EffectDestroy> ();
			if (ed != null)
			{
				ed.enabled = false;
				ObjectPoolDestroy pd = go.AddComponent<ObjectPoolDestroy> ();
				pd.m_destroyTime = ed.m_destroyTime;
			}
			m_pool.Add (go);
			return go;
		}
	}

	Dictionary<string, Pool> m_pools = new Dictionary<string, Pool> ();

    public int m_instantiateAllPreLoadCnt = 0;
	//资源释放时使用方法
	public List<string> GetAllLoadRes ()
	{
		List<string> itemlist = new List<string> ();
		GetAllLoadRes (itemlist);
		return itemlist;
	}
	
	/// <summary>
	/// Only name-keyed pools are listed; pools keyed by prefab object are not included.
	/// </summary>
	public void GetAllLoadRes (List<string> itemlist)
	{
		foreach (KeyValuePair<string, Pool> item in m_pools)
		{
			itemlist.Add (item.Key);
		}
	}

	public delegate void OnPrefabLoadEnd (GameObject go, object p);

	//加载预制体，存到池中
	public static void LoadPrefab (string name, OnPrefabLoadEnd fun, object para,Vector3 pos,Quaternion rot,bool addToEffectRoot = true)
	{
		// Requests are dropped while ClearPool is destroying instances.
		if (isClearAllGo){
			return;
		}
		
		if (string.IsNullOrEmpty (name))
		{
			return;
		}
		Pool pool = null;
		if (!instance.m_pools.TryGetValue (name, out pool))
		{
			pool = new Pool (name);
			instance.m_pools.Add (name, pool);
		} 
		pool.ImplLoadPrefab (name, fun, para, pos, rot,addToEffectRoot);
	}
	public static void LoadPrefab (string name, OnPrefabLoadEnd fun = null, object para = null,bool addToEffectRoot = true)
	{
		LoadPrefab (name, fun, para, Vector3.zero, Quaternion.identity,addToEffectRoot);
	}

	//预留的游戏对象
	static List<GameObject> m_emptyGO = new List<GameObject> ();
	public static GameObject CreateEmptyGO ()
	{
		// The first inactive entry is reused; DestroyEmptyGO only deactivates objects so they come
		// back here.
		for (int i=0; i<m_emptyGO.Count; i++)
		{
			if (m_emptyGO[i] != null && !m_emptyGO[i].activeSelf)
			{
				m_emptyGO [i].SetActive (true);;
				return m_emptyGO[i];
			}
		}
		GameObject go = new GameObject ("emptyGO");
		if (emptyRoot == null)
 		{
			emptyRoot = PackTool.SceneDestroy.GetTran ("[EmptyGO]");
			emptyRoot.position = new Vector3 (0, 0, 0);
		}
		go.transform.parent = emptyRoot;
		m_emptyGO.Add (go);
		return go;
	}
	
	private static Transform emptyRoot;
	
	public static void DestroyEmptyGO (GameObject go)
	{
		if (go == null)
		{
			return;
		}
		go.SetActive (false);
	}

	//游戏物体实例化
	static bool isClearAllGo = false;
	public static GameObject Instantiate (GameObject prefab, Vector3 pos, Quaternion rot)
	{
		if (isClearAllGo)
		{
			return null;
		}
		
		Pool pool = null;
		if (prefab == null)
		{
			Debuger.LogError ("预制体为空");
			return null;
		}
		
		// Keyed by prefab object, so this pool is separate from any name-keyed pool for the same
		// asset.
		if (!instance.m_poolsGo.TryGetValue (prefab, out pool))
		{
			pool = new Pool (prefab.name);
			instance.m_poolsGo.Add (prefab, pool);
		}
		return pool.ImplInstantiate (prefab, pos, rot);
	}

	public static GameObject Instantiate (GameObject prefab)
	{
		return Instantiate (prefab, Vector3.zero, Quaternion.identity);
	}

	//加载资源时生成资源与游戏物体
	public static void InstantiateAllPreLoad ()
	{
		// Warm-up only runs on devices flagged isHight.
		if (!DeviceType.isHight)
		{
			return;
		}
		instance.m_instantiateAllPreLoadCnt = 0;
		foreach (KeyValuePair<string, Pool> item in instance.m_pools)
		{
			int cnt = item.Value.m_initCnt;
			for (int i = 0; i < cnt; i++)
			{
                // Counted before each load starts; pools with m_initCnt 1 and 3 give 4, reaching 0
                // after four callbacks.
                instance.m_instantiateAllPreLoadCnt++;
				item.Value.ImplInstanLoadPrefab ();
			}
		}
		foreach (KeyValuePair<GameObject, Pool> item in instance.m_poolsGo)
		{
			// Object-keyed pools get one instance each, created synchronously and parked inactive.
			GameObject go = item.Value.ImplInstantiate (item.Key, Vector3.zero, Quaternion.identity);
			go.transform.parent = EffectTriggerManage.GetEffectRoot ();
			go.SetActive (false);
		}
	}

	//判断资源与游戏物体是否加载完毕
	public static bool IsFinishInstantiateAllPreLoad ()
	{
		return instance.m_instantiateAllPreLoadCnt == 0;
	}

	//正在销毁的游戏物体
	static GameObject s_GoDestroying = null;

	//实例化游戏物体时不销毁而是隐藏
	public static void DestroyImpl (GameObject go)
	{
		// On other devices the object is really destroyed rather than kept for reuse.
		if (DeviceType.isHight)
		{
			s_GoDestroying = go;
			go.SetActive (false);
			s_GoDestroying = null;
		} else
		{
			AssetsUnLoadLite.Destroy (go);
		}
	}
	
	//销毁游戏物体
	public static void Destroy (GameObject go)
	{
		if (go == null)
		{
			Debuger.LogError ("ObjectPool.Destroy销毁的对象为空！");
			return;
		}
		FxDelayDestroyManage delay = go.GetComponent<FxDelayDestroyManage> ();
		// A delay manager with effects still listed handles the removal itself instead of
		// deactivating now.
		if (delay != null && delay.m_fxList.Length > 0)
		{
			delay.DestroyDelay ();
		} else
		{
			DestroyImpl (go);
		}
	}

	//销毁游戏物体
	public static void DestroyByDelay (GameObject go, FxDelayDestroyManage delay)
	{
		if (go == null)
		{
			Debuger.LogError ("ObjectPool.Destroy销毁的对象为空！");
			return;
		}
		if (delay != null && delay.m_fxList.Length > 0)
		{
			delay.DestroyDelay ();
		} else
		{
			DestroyImpl (go);
		}
	}
	
	public static void ClearPool ()
	{
		// Pools are copied first, and isClearAllGo stays set while instances are destroyed so
		// LoadPrefab and Instantiate return early.
		List<Pool> list = new List<Pool> ();
		list.AddRange (instance.m_pools.Values);
		list.AddRange (instance.m_poolsGo.Values);
		isClearAllGo = true;
		foreach (Pool p in list)
		{
			ClearOnePool (p);
		}
		isClearAllGo = false;
		instance.m_pools.Clear ();
		instance.m_poolsGo.Clear ();
		// Only the list of empty objects is forgotten; those objects are not destroyed here.
		m_emptyGO.Clear ();
	}
	
	static void ClearOnePool (Pool p)
	{
		for (int i = p.m_pool.Count - 1; i >= 0; i--)
		{
			GameObject go = p.m_pool [i];
			if (go != null)
			{
				AssetsUnLoadLite.Destroy (go);
			}
		}
	}

	Dictionary<GameObject, Pool> m_poolsGo = new Dictionary<GameObject, Pool> ();

	public static ICollection<string> GetAllPools ()
	{
		// Returns the dictionary's live key collection, so it changes with later registrations and
		// ClearPool.
		return instance.m_pools.Keys;
	}

	//添加prefab到资源池中
	public static void AddPrefab (string name, PackTool.PreLoadPrefab prload, bool noDestroyPrefab = false,int initCnt = 1)
	{
		if (string.IsNullOrEmpty (name))
		{
			return;
		}
		Pool pool = null;
		// Only the first registration of a name sets its count and flag and notifies the
		// preloader; later calls change nothing.
		if (!instance.m_pools.TryGetValue (name, out pool))
		{
			pool = new Pool (name);
			pool.m_initCnt = initCnt;
			pool.m_noDestroyPrefab = noDestroyPrefab;
			
			instance.m_pools.Add (name, pool);
			if (prload != null)
			{
				prload.AddPrefab(name);
			}
		}

	}

	public static void CheckDestroy (GameObject go, string msg = "")
	{

	}
}
