using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// The objects that belong to the current scene and go with it: one "[SceneDestroy]" root
	/// (GetDefault) holding the named roots (GetTran/GetObj, e.g. "[EffectRoot]") and a cache
	/// (cacheTrans). SceneLoad.DestroyScene destroys it; the next use makes a new one. Objects that
	/// must outlive every scene are marked with SetDontDestroyOnLoad.
	/// </summary>
	public class SceneDestroy : MonoBehaviour
	{
		public const string RootName = "[SceneDestroy]";

		static SceneDestroy sDefault;

		public Transform cacheTrans
		{
			get;
			private set;
		}

		public static void SetDontDestroyOnLoad(GameObject go)
		{
			if (go != null)
			{
				Object.DontDestroyOnLoad(go);
			}
		}

		public static SceneDestroy GetDefault()
		{
			if (sDefault == null)
			{
				GameObject go = new GameObject(RootName);
				sDefault = go.AddComponent<SceneDestroy>();
				GameObject cache = new GameObject("[Cache]");
				cache.transform.parent = go.transform;
				sDefault.cacheTrans = cache.transform;
			}
			return sDefault;
		}

		/// <summary>
		/// The root object of that name in the current scene, made when missing.
		/// </summary>
		public static GameObject GetObj(string name)
		{
			return GetTran(name).gameObject;
		}

		public static Transform GetTran(string name)
		{
			Transform root = GetDefault().transform;
			Transform t = root.Find(name);
			if (t == null)
			{
				GameObject go = new GameObject(name);
				go.transform.parent = root;
				t = go.transform;
			}
			return t;
		}

		/// <summary>
		/// Destroys the current scene's objects.
		/// </summary>
		public static void DestroyDefault()
		{
			if (sDefault != null)
			{
				Object.Destroy(sDefault.gameObject);
				sDefault = null;
			}
		}

		void OnDestroy()
		{
			if (sDefault == this)
			{
				sDefault = null;
			}
		}
	}
}
