/*
 * Collects prefab requests and loads them together. BeginLoad starts the Start coroutine, which
 * issues every load at once, then waits for each one in list order, drops its reference and
 * advances progress. A Data entry with an empty group is loaded by full path; any other entry is
 * loaded by group and name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PackTool
{
	public class PreLoadPrefab : ASyncOperation
	{
		public class Data
		{
			public Data(string g, string n, ResourcesEnd<GameObject> e, object p, bool isinit = true)
			{
				group = g;
				name = n;
				End = e;
				Endp = p;
				isInstantiate = isinit;
			}

			public string group { get; internal set; }
			public string name { get; internal set; }
			public ResourcesEnd<GameObject> End { get; internal set; }
			public object Endp { get; internal set; }
			public bool isInstantiate { get; internal set; }
			public PrefabLoad.PrefabData load { get; internal set; }
		}

		public bool isFree = false;
		List<Data> prefabList = new List<Data>();

		public void Free()
		{
			prefabList.Clear();
		}

		public void AddPrefab(string name, ResourcesEnd<GameObject> end = null, object p = null, bool isInstantiate = true)
		{
			AddGroupPrefab("ResourcesExport", name, end, p, isInstantiate);
		}

		public void AddGroupPrefab(string group, string name, ResourcesEnd<GameObject> end, object p, bool isInstantiate = true)
		{
			// Entries with an empty name or group are ignored without any message.
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(group))
				return;
			Data data = new Data(group, name, end, p, isInstantiate);
			prefabList.Add(data);
		}

		public void AddFullPrefab(string name, ResourcesEnd<GameObject> end, object p, bool isInstantiate = true)
		{
			if (string.IsNullOrEmpty(name))
				return;
			Data data = new Data(string.Empty, name, end, p, isInstantiate);
			prefabList.Add(data);
		}

		public void BeginLoad()
		{
			SingletonMonoBehaviour<MagicThread>.Instance.StartCoroutine(Start());
		}

		public float progress
		{
			get;
			protected set;
		}

		private void LoadAll()
		{
			foreach (Data data in prefabList)
			{
				if (string.IsNullOrEmpty(data.group))
					data.load = PrefabLoad.LoadAsyncFullPath(data.name, data.End, data.Endp, data.isInstantiate, false);
				else
					data.load = PrefabLoad.LoadAsyncGroup(data.group, data.name, data.End, data.Endp, data.isInstantiate, false);
			}
		}

		/// <summary>
		/// Example: with four prefabs, progress is 0.5 after the second finishes. With no prefabs
		/// the loop is skipped and isDone is set at once, so progress stays at 0.
		/// </summary>
		public System.Collections.IEnumerator Start()
		{
			timecheck.begin();
			LoadAll();
			for (int i = 0; i < prefabList.Count; i++)
			{
				while (!prefabList[i].load.isDone)
					yield return 0;
				prefabList[i].load.SubRef();
				// The slot is set to null rather than removed, so Count, which divides progress,
				// stays fixed.
				prefabList[i] = null;
				progress = (i + 1f) / prefabList.Count;
			}
			prefabList.Clear();
			isDone = true;
		}
	}
}
