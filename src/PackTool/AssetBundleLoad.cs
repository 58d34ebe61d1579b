/*
 * AssetBundleLoad looks up an async file for a URL, records the URL in AsyncFileList and polls it
 * on frame late updates. Once the file is ready it creates the bundle from the local file and
 * hands it, or null when there is no destination path, to the callback. AssetsLoad sends texture,
 * material and prefab requests to their loaders under fixed resource groups, and can mask the
 * screen while a prefab loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace PackTool
{
	public class AssetBundleLoad
	{
		#region
		/// <summary>
		/// Shared by every instance: how many bundles have been created during the frame stored in
		/// last_frame.
		/// </summary>
		private static int current_loading_num = 0;
		private static int last_frame = -1;
		public static HashSet<string> AsyncFileList = new HashSet<string>();
		public static void Load(string url, LoadEnd fun)
		{
			new AssetBundleLoad(fun) {url = url}.LoadAssetEnd();
		}
		#endregion

		private LoadEnd End;

		public delegate void LoadEnd(AssetBundle assetBundle);

		private string url;
		/// <summary>
		/// 加载完毕执行函数
		/// </summary>
		/// <param name="end"></param>
		public AssetBundleLoad(LoadEnd end)
		{	
			End = end;
		}

		private const int total_load_num = 30;
		#region
		/// <summary>
		/// Returns true while it must wait, because the file is not done or 30 bundles were already
		/// created this frame, and false once the callback has run. Example: in frame 100 the first
		/// finished load sets the count to 1, the thirtieth sets it to 30, and the thirty-first
		/// waits until the frame number changes.
		/// </summary>
		private bool Update(object p)
		{
			AsyncFile async = p as AsyncFile;
			if(!async.isDone)
				return true;
			if (TimerMgrObj.frameCount != last_frame)
			{
				last_frame = TimerMgrObj.frameCount;
				current_loading_num = 1;
			}
			else
			{
				if(current_loading_num >= total_load_num)
				{
					return true;
				}
				current_loading_num ++;
			}


			// With no destination file path, the callback receives null.
			if(!string.IsNullOrEmpty(async.dstfile))
			{
				AssetBundle bundle = AssetBundle.CreateFromFile(async.dstfile);
				RemoveAsynFile(url);
				OnEnd(bundle);
			}
			else
			{
				OnEnd(null);
			}
			return false;
		}

		public static AsyncFile FindAsynFile(string url)
		{
			AsyncFile asyncFile = ResourcesPack.FindAsynFile(url);
			AsyncFileList.Add(url);
			return asyncFile;
		}
		public static void RemoveAsynFile(string url)
		{
			AsyncFileList.Remove(url);
		}

		private void LoadAssetEnd()
		{
			AsyncFile async = FindAsynFile(url);
			SingletonMonoBehaviour<TimerMgrObj>.Instance.addFrameLateUpdate(Update, async);
		}

		/// <summary>
		/// Exceptions from the callback are logged so they do not escape into the frame update; End
		/// is cleared afterwards so the delegate is not kept alive.
		/// </summary>
		void OnEnd(AssetBundle assetBundle)
		{
			try
			{
				End(assetBundle);
			}
			catch (Exception e)
			{
				Debuger.LogException(e);
			}
			End = null;
		}
		#endregion
	}

	///<summary>
	///异步资源加载
	///</summary>
	public class AssetsLoad
	{
		/// <summary>
		/// 材质纹理资源加载
		/// </summary>
		/// <param name="name">资源名称</param>
		/// <param name="fun">加载完成回调</param>
		/// <param name="p">回调参数</param>
		public static void Load(string name, ResourcesEnd<Texture> fun, object p)
		{
			TextureLoad.LoadEx(name, "NGUIResources", fun, p);
		}

		public static void LoadFbxTexture(string name, ResourcesEnd<Texture> fun, object p)
		{
			TextureLoad.LoadEx(name, "FbxTextures", fun, p);
		}

		public static void LoadMaterail(string name, ResourcesEnd<Material> fun, object p)
		{
			// Example: "stone" becomes "stone.mat" before the MaterialExport group path is
			// applied; a name already ending in .mat is left unchanged.
			if (!name.EndsWith(".mat"))
				name += ".mat";
			name = ResourcesGroup.GetFullPath("MaterialExport", name);
			MaterialLoad ml = MaterialLoad.Load(name, fun, p).load as MaterialLoad;
			ml.AddRef();
		}

		private static bool UpdateByMaterial(object p)
		{
			object[] objArr = p as object[];
			Material mt = objArr[0] as Material;
			var fun = objArr[1] as ResourcesEnd<Material>;
			if (fun != null)
				fun(mt, objArr[2]);
			return false;
		}

		/// <summary>
		/// 资源加载
		/// </summary>
		/// <param name="name">资源名称</param>
		/// <param name="fun">加载完成回调</param>
		/// <param name="funp">回调参数</param>		
		/// <param name="ismask">锁定屏幕操作(初始化类请求禁止)</param>
		public static void LoadPrefab(string name, ResourcesEnd<GameObject> fun, object funp, bool ismask = true)
		{
			// The caller's callback and parameter are packed into an array so that LoadPrefabImp
			// can close the mask before forwarding them.
			if (ismask)
			{
				HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.packTool, true);
				PrefabLoad.Load(name, LoadPrefabImp, new object[] { fun, funp }, false, false);//预加载prefab不创建	
			}
			else
			{
				PrefabLoad.Load(name, fun, funp, false, false);
			}
		}

		private static void LoadPrefabImp(GameObject go, object funp)
		{
			HUDRoot.OpenScreenMask(HUDRoot.ScreenMaskType.packTool, false);
			object[] objArr = funp as object[];
			var fun = objArr[0] as ResourcesEnd<GameObject>;
			if (fun != null)
				fun(go, objArr[1]);
		}

		public static TimerFrame.Frame AddNextFrame(TimerFrame.UPDATE fun, object funp)
		{
			var frame = SingletonMonoBehaviour<TimerMgrObj>.Instance.AddLateUpdate(fun, funp);
			return frame;
		}
	}
}
