using System;
using System.Collections;
using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// Loads a scene ("Levels/xxx.unity", see ScenePath) as one root object carrying
	/// SceneResRecords: the scene's prefab through the engine's Resources (a missing scene comes
	/// back as its blank placeholder), and the scene's saved objects through the engine's level
	/// load. The root stays hidden until Show; loading one destroys the root before it
	/// (DestroyScene). The optional callback is called with the records once they
	/// are there.
	/// </summary>
	public class SceneLoad
	{
		static SceneLoad sCurrent;

		public string path
		{
			get;
			private set;
		}

		public bool isDone
		{
			get;
			private set;
		}

		public float progress
		{
			get;
			private set;
		}

		public SceneResRecords records
		{
			get;
			private set;
		}

		Func<SceneResRecords, object, bool> mEnd;
		object mEndp;

		public static string ScenePath(string res)
		{
			if (string.IsNullOrEmpty(res))
			{
				return res;
			}
			if (res.EndsWith(".unity"))
			{
				return res;
			}
			return "Levels/" + res + ".unity";
		}

		public static SceneLoad Load(string path, Func<SceneResRecords, object, bool> fun = null, object funp = null)
		{
			DestroyScene();
			SceneLoad load = new SceneLoad();
			load.path = path;
			load.mEnd = fun;
			load.mEndp = funp;
			sCurrent = load;
			SingletonMonoBehaviour<MagicThread>.Instance.StartCoroutine(load.LoadImp());
			return load;
		}

		IEnumerator LoadImp()
		{
			progress = 0.1f;
			yield return 0;

			string res = ResourceLoad.ResPath(path);
			GameObject scene = string.IsNullOrEmpty(res) ? null : Resources.Load(res, typeof(GameObject)) as GameObject;
			GameObject root = scene == null ? new GameObject(res) : UnityEngine.Object.Instantiate(scene) as GameObject;
			root.name = res == null ? string.Empty : res.Substring(res.LastIndexOf('/') + 1);
			root.SetActive(false);
			records = root.GetComponent<SceneResRecords>();
			if (records == null)
			{
				records = root.AddComponent<SceneResRecords>();
			}
			records.sceneName = root.name;
			// The scene's saved objects (the host's part for a scene it builds, e.g. "main").
			yield return Application.LoadLevelAdditiveAsync(root.name);
			progress = 0.9f;

			if (mEnd != null)
			{
				try
				{
					mEnd(records, mEndp);
				}
				catch (Exception e)
				{
					Debuger.LogException(e);
				}
				mEnd = null;
				mEndp = null;
			}
			progress = 1f;
			isDone = true;
		}

		/// <summary>
		/// Shows the loaded scene.
		/// </summary>
		public void Show()
		{
			if (records != null)
			{
				records.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Destroys the current scene and its objects (SceneDestroy).
		/// </summary>
		public static void DestroyScene()
		{
			if (sCurrent != null)
			{
				if (sCurrent.records != null)
				{
					UnityEngine.Object.Destroy(sCurrent.records.gameObject);
				}
				sCurrent = null;
			}
			SceneDestroy.DestroyDefault();
		}
	}
}
