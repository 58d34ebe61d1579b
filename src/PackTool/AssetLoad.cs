using System;
using System.Collections.Generic;
using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// One loaded asset of type T, shared by every request for the same url (kept in
	/// AllAsset.AlreadLoadList) and reference counted: each load entry holds its own references
	/// (Reset), the callers add theirs (Data.AddRef/SubRef); when the count falls to 0 the asset is
	/// destroyed (DestroyImp) and the entry goes back to its pool (FreeSelf). The assets it was
	/// built from (AddDep) keep a reference each (AddDepRef) until then.
	/// A request gets a Data: its callback runs once the asset is loaded (OnEnd), never inside the
	/// request itself.
	/// </summary>
	public abstract class AssetLoad<T> : AssetLoadObject where T : UnityEngine.Object
	{
		public class Data
		{
			public Data() { }

			public AssetLoad<T> load;
			public ResourcesEnd<T> fun;
			public object funp;
			/// <summary>
			/// A cancelled request gets no callback.
			/// </summary>
			public bool isCancel;

			public bool isDone
			{
				get { return load == null || load.isDone; }
			}

			public T asset
			{
				get { return load == null ? null : load.asset; }
			}

			public void AddRef()
			{
				if (load != null)
				{
					load.AddRef();
				}
			}

			public void SubRef()
			{
				if (load != null)
				{
					load.SubRef();
				}
			}

			public virtual void OnEnd()
			{
				if (isCancel || fun == null)
				{
					return;
				}
				fun(asset, funp);
			}
		}

		public T asset
		{
			get;
			protected set;
		}

		public bool isDone
		{
			get;
			protected set;
		}

		public int refCount
		{
			get { return mRef; }
		}

		/// <summary>
		/// Requests waiting for the end of the load.
		/// </summary>
		protected List<Data> mDataList = new List<Data>();
		protected List<string> mDeps = new List<string>();
		int mRef = 0;
		bool mDepRef = false;

		static string Key(string name)
		{
			return typeof(T).Name + ":" + name;
		}

		public static AssetLoad<T> Get(string name)
		{
			AssetLoadObject obj;
			if (name != null && AllAsset.AlreadLoadList.TryGetValue(Key(name), out obj))
			{
				return obj as AssetLoad<T>;
			}
			return null;
		}

		/// <summary>
		/// The shared entry of name (made by create and started when new) and a request on it.
		/// </summary>
		public static Data LoadImp(string name, ResourcesEnd<T> fun, object funp, Func<string, AssetLoad<T>> create)
		{
			return LoadImp(name, new Data() { fun = fun, funp = funp }, create);
		}

		public static D LoadImp<D>(string name, D data, Func<string, AssetLoad<T>> create) where D : Data
		{
			if (name == null)
			{
				name = string.Empty;
			}
			AssetLoad<T> load = Get(name);
			bool isNew = load == null;
			if (isNew)
			{
				load = create(name);
				AllAsset.AlreadLoadList[Key(name)] = load;
			}
			data.load = load;
			load.mDataList.Add(data);
			if (isNew)
			{
				load.LoadAsset(name);
			}
			else if (load.isDone)
			{
				load.NextFrame();
			}
			return data;
		}

		public override void Reset(string name)
		{
			base.Reset(name);
			asset = null;
			isDone = false;
			mRef = 0;
			mDepRef = false;
			mDataList.Clear();
			mDeps.Clear();
		}

		public override void Release()
		{
			asset = null;
			isDone = false;
			mDataList.Clear();
			mDeps.Clear();
			base.Release();
		}

		/// <summary>
		/// Starts loading name; the load ends with OnEnd (or NextFrame).
		/// </summary>
		protected abstract void LoadAsset(string name);

		/// <summary>
		/// Destroys the asset when nothing holds it; true when it was destroyed.
		/// </summary>
		protected virtual bool DestroyImp()
		{
			if (mDataList.Count != 0)
				return false;
			if (asset != null)
			{
				UnityEngine.Object.Destroy(asset);
			}
			RemoveKey(url);
			return true;
		}

		protected virtual void FreeSelf()
		{
		}

		public override void AddRef()
		{
			++mRef;
		}

		public override void SubRef()
		{
			if (mRef <= 0)
			{
				Debuger.ErrorLog("AssetLoad<{0}> url:{1} SubRef ref <= 0!", typeof(T).Name, url);
				return;
			}
			if (--mRef == 0 && isDone)
			{
				Destroy();
			}
		}

		void Destroy()
		{
			if (!DestroyImp())
			{
				return;
			}
			if (mDepRef)
			{
				mDepRef = false;
				foreach (string dep in mDeps)
				{
					AssetLoadObject d = FindDep(dep);
					if (d != null) d.SubRef();
				}
			}
			RemoveKey(url);
			FreeSelf();
		}

		/// <summary>
		/// Lets go of the reference held on a loaded asset (e.g. an atlas swapped out); it is
		/// destroyed once nothing else holds it.
		/// </summary>
		public static void Destroy(T loaded)
		{
			foreach (var pair in AllAsset.AlreadLoadList)
			{
				AssetLoad<T> load = pair.Value as AssetLoad<T>;
				if (load != null && load.asset == loaded && loaded != null)
				{
					load.SubRef();
					return;
				}
			}
		}

		static AssetLoadObject FindDep(string dep)
		{
			foreach (var pair in AllAsset.AlreadLoadList)
			{
				if (pair.Value != null && pair.Value.url == dep)
				{
					return pair.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Records an asset this one is built from.
		/// </summary>
		protected void AddDep(string dep)
		{
			if (!string.IsNullOrEmpty(dep) && !mDeps.Contains(dep))
			{
				mDeps.Add(dep);
			}
		}

		/// <summary>
		/// Takes a reference on each recorded dependency (once), given back when this asset is
		/// destroyed.
		/// </summary>
		protected void AddDepRef()
		{
			if (mDepRef)
			{
				return;
			}
			mDepRef = true;
			foreach (string dep in mDeps)
			{
				AssetLoadObject d = FindDep(dep);
				if (d != null) d.AddRef();
			}
		}

		protected void RemoveKey(string name)
		{
			if (name == null)
			{
				return;
			}
			AssetLoadObject obj;
			if (AllAsset.AlreadLoadList.TryGetValue(Key(name), out obj) && obj == this)
			{
				AllAsset.AlreadLoadList.Remove(Key(name));
			}
		}

		/// <summary>
		/// The load has ended: every waiting request gets its callback (a callback that throws is
		/// logged).
		/// </summary>
		protected void OnEnd()
		{
			isDone = true;
			if (mDataList.Count == 0)
			{
				return;
			}
			Data[] list = mDataList.ToArray();
			mDataList.Clear();
			foreach (Data d in list)
			{
				try
				{
					d.OnEnd();
				}
				catch (Exception e)
				{
					Debuger.LogException(e);
				}
			}
		}

		/// <summary>
		/// Ends the load on the next frame's late update.
		/// </summary>
		protected void NextFrame()
		{
			SingletonMonoBehaviour<TimerMgrObj>.Instance.addFrameLateUpdate((p) =>
			{
				OnEnd();
				return false;
			}, null);
		}
	}
}
