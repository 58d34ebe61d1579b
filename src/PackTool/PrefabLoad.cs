using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// Prefab loading. A name is looked up in its group of the resource pack
	/// (ResourcesGroup, "ResourcesExport" by default) and loaded through the engine's Resources
	/// (a prefab that is not there comes back as its blank placeholder). A request made with
	/// isInstantiate gets its own copy of the prefab, otherwise the prefab itself; with bSync the
	/// callback of a prefab already loaded runs inside the call, otherwise on a later frame.
	/// </summary>
	public class PrefabLoad : AssetLoad<GameObject>
	{
		public const string DefaultGroup = "ResourcesExport";

		public class PrefabData : Data
		{
			public bool isInstantiate;

			public override void OnEnd()
			{
				sWaitList.Remove(this);
				if (--CurrentLoading < 0)
				{
					CurrentLoading = 0;
				}
				if (isCancel || fun == null)
				{
					return;
				}
				GameObject go = asset;
				if (go != null && isInstantiate)
				{
					go = Object.Instantiate(go) as GameObject;
					go.name = asset.name;
				}
				fun(go, funp);
			}
		}

		/// <summary>
		/// Requests whose callback has not run yet.
		/// </summary>
		public static int CurrentLoading
		{
			get;
			private set;
		}

		static List<PrefabData> sWaitList = new List<PrefabData>();

		public static PrefabData Load(string name, ResourcesEnd<GameObject> fun = null, object funp = null, bool isInstantiate = false, bool bSync = false)
		{
			return LoadAsyncGroup(DefaultGroup, name, fun, funp, isInstantiate, bSync);
		}

		/// <summary>
		/// Like Load, but the caller holds a reference on the prefab until it calls SubRef.
		/// </summary>
		public static PrefabData LoadAsync(string name, ResourcesEnd<GameObject> fun = null, object funp = null, bool isInstantiate = false, bool bSync = false)
		{
			PrefabData d = Load(name, fun, funp, isInstantiate, bSync);
			d.AddRef();
			return d;
		}

		public static PrefabData LoadAsyncGroup(string group, string name, ResourcesEnd<GameObject> fun = null, object funp = null, bool isInstantiate = false, bool bSync = false)
		{
			PrefabData d = LoadAsyncFullPath(FullPath(group, name), fun, funp, isInstantiate, bSync);
			return d;
		}

		public static PrefabData LoadAsyncFullPath(string path, ResourcesEnd<GameObject> fun = null, object funp = null, bool isInstantiate = false, bool bSync = false)
		{
			PrefabData data = new PrefabData() { fun = fun, funp = funp, isInstantiate = isInstantiate };
			++CurrentLoading;
			AssetLoad<GameObject> load = Get(path);
			if (bSync && load != null && load.isDone)
			{
				data.load = load;
				data.OnEnd();
				return data;
			}
			sWaitList.Add(data);
			LoadImp(path, data, Create);
			return data;
		}

		/// <summary>
		/// The pack path of name in group; a pack without that group's prefabs (no art shipped; an
		/// atlas is a .prefab.x) gives the name itself.
		/// </summary>
		static string FullPath(string group, string name)
		{
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(group) || !ResourcesGroup.Files.Any(f => f.Contains("/" + group + "/") && f.EndsWith(".prefab")))
			{
				return name;
			}
			string file = name.EndsWith(".prefab") ? name : name + ".prefab";
			string path = ResourcesGroup.GetFullPath(group, file);
			return string.IsNullOrEmpty(path) ? name : path;
		}

		static PrefabLoad Create(string name)
		{
			PrefabLoad load = new PrefabLoad();
			load.Reset(name);
			// The loaded prefab stays while the program runs (a prefab handed out without a copy
			// may be kept by its caller).
			load.AddRef();
			return load;
		}

		protected override void LoadAsset(string name)
		{
			string res = name;
			int dot = res.LastIndexOf('.');
			if (dot > res.LastIndexOf('/'))
			{
				res = res.Substring(0, dot);
			}
			asset = string.IsNullOrEmpty(res) ? null : Resources.Load(res, typeof(GameObject)) as GameObject;
			if (asset == null)
			{
				Debuger.ErrorLog("PrefabLoad:{0} not find!", name);
			}
			NextFrame();
		}

		/// <summary>
		/// Every request still waiting gets no callback; the counts start again from 0.
		/// </summary>
		public static void ResetLoading()
		{
			foreach (PrefabData d in sWaitList)
			{
				if (!d.isDone)
				{
					d.isCancel = true;
				}
			}
			sWaitList.Clear();
			CurrentLoading = 0;
		}

		/// <summary>
		/// Destroys an object made from a loaded prefab.
		/// </summary>
		public static void Destroy(GameObject obj)
		{
			if (obj != null)
			{
				Object.Destroy(obj);
			}
		}
	}
}
