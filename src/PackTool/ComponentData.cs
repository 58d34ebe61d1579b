using System;
using System.IO;
using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// Base of the loaders that bring back the assets a packed component refers to (materials,
	/// meshes, prefabs, ...). LoadResources reads the component's references from the packed
	/// data and starts one load each (__Load*__: the key is a string, an empty key loads nothing
	/// and gives null); every load calls back later, never inside LoadResources, and the
	/// callback ends with data.OnEnd(). mTotal counts the loads still out, so mTotal == 1 in a
	/// callback means it is the last one; isDone turns true when all have ended.
	/// </summary>
	public abstract class ComponentData
	{
		public class ParamData
		{
			public Component component;

			public void Reset()
			{
				component = null;
			}
		}

		public class Data
		{
			public Component mComponent;
			public ParamData mParamData;
			public object param;
			public int mTotal;

			public bool isDone
			{
				get { return mTotal <= 0; }
			}

			public void OnEnd()
			{
				if (mTotal > 0)
				{
					--mTotal;
				}
			}

			/// <summary>
			/// Gives the entry back to its pool once every load has ended.
			/// </summary>
			public void SubRef()
			{
				if (!isDone)
				{
					return;
				}
				mComponent = null;
				mParamData = null;
				param = null;
				mTotal = 0;
				if (Buff<Data>.instance != null)
				{
					Buff<Data>.instance.Free(this);
				}
			}
		}

		public delegate void LoadAsset<T>(Data data, BinaryReader reader, ResourcesEnd<T> fun, object funp);

		public abstract Data LoadResources(ParamData pd, BinaryReader reader);

		public static Data CreateData(ParamData pd)
		{
			Data data = Buff<Data>.instance != null ? Buff<Data>.instance.Get() : new Data();
			data.mParamData = pd;
			data.mComponent = pd == null ? null : pd.component;
			data.param = null;
			data.mTotal = 0;
			return data;
		}

		/// <summary>
		/// A list of references: an Int16 count, then each one read by fun; the callback
		/// parameter of the i-th is { data, i, start + i }. Returns the count.
		/// </summary>
		protected static int __LoadAssetList__<T>(int start, Data data, BinaryReader reader, LoadAsset<T> fun, ResourcesEnd<T> end)
		{
			int count = reader.ReadInt16();
			for (int i = 0; i < count; i++)
			{
				fun(data, reader, end, new object[] { data, i, start + i });
			}
			return count;
		}

		static void Later<T>(T asset, ResourcesEnd<T> fun, object funp)
		{
			SingletonMonoBehaviour<TimerMgrObj>.Instance.addFrameLateUpdate((p) =>
			{
				fun(asset, funp);
				return false;
			}, null);
		}

		/// <summary>
		/// Reads the key; a load through the engine's Resources ends on a later frame.
		/// </summary>
		static void LoadRes<T>(Data data, BinaryReader reader, ResourcesEnd<T> fun, object funp) where T : UnityEngine.Object
		{
			string key = reader.ReadString();
			++data.mTotal;
			Later(string.IsNullOrEmpty(key) ? null : ResourceLoad.Load<T>(key), fun, funp);
		}

		protected static void __LoadPrefab__(Data data, BinaryReader reader, ResourcesEnd<GameObject> fun, object funp)
		{
			string key = reader.ReadString();
			++data.mTotal;
			if (string.IsNullOrEmpty(key))
			{
				Later<GameObject>(null, fun, funp);
				return;
			}
			PrefabLoad.LoadAsyncFullPath(key, fun, funp, false, false);
		}

		/// <summary>
		/// A reference to a component on a prefab: the prefab is loaded like __LoadPrefab__.
		/// </summary>
		protected static void __LoadMono__(Data data, BinaryReader reader, ResourcesEnd<GameObject> fun, object funp)
		{
			__LoadPrefab__(data, reader, fun, funp);
		}

		protected static void __LoadMaterial__(Data data, BinaryReader reader, ResourcesEnd<Material> fun, object funp)
		{
			string key = reader.ReadString();
			++data.mTotal;
			if (string.IsNullOrEmpty(key))
			{
				Later<Material>(null, fun, funp);
				return;
			}
			MaterialLoad.Load(key, fun, funp);
		}

		protected static void __LoadTexture__(Data data, BinaryReader reader, ResourcesEnd<Texture> fun, object funp)
		{
			string key = reader.ReadString();
			++data.mTotal;
			if (string.IsNullOrEmpty(key))
			{
				Later<Texture>(null, fun, funp);
				return;
			}
			TextureLoad.LoadEx(key, null, fun, funp);
		}

		protected static void __LoadUIFont__(Data data, BinaryReader reader, ResourcesEnd<UIFont> fun, object funp)
		{
			string key = reader.ReadString();
			++data.mTotal;
			if (string.IsNullOrEmpty(key))
			{
				Later<UIFont>(null, fun, funp);
				return;
			}
			NGUIFontLoad.Load(key, fun, funp);
		}

		/// <summary>
		/// A shader by name (Util.FindShader).
		/// </summary>
		protected static void __LoadShader__(Data data, BinaryReader reader, ResourcesEnd<Shader> fun, object funp)
		{
			string key = reader.ReadString();
			++data.mTotal;
			Later(string.IsNullOrEmpty(key) ? null : Util.FindShader(key), fun, funp);
		}

		protected static void __LoadMesh__(Data data, BinaryReader reader, ResourcesEnd<Mesh> fun, object funp)
		{
			LoadRes(data, reader, fun, funp);
		}

		protected static void __LoadAnimationClip__(Data data, BinaryReader reader, ResourcesEnd<AnimationClip> fun, object funp)
		{
			LoadRes(data, reader, fun, funp);
		}

		protected static void __LoadAnimatorController__(Data data, BinaryReader reader, ResourcesEnd<RuntimeAnimatorController> fun, object funp)
		{
			LoadRes(data, reader, fun, funp);
		}

		protected static void __LoadAudioClip__(Data data, BinaryReader reader, ResourcesEnd<AudioClip> fun, object funp)
		{
			LoadRes(data, reader, fun, funp);
		}
	}
}
