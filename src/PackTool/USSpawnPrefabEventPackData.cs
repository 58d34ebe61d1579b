/*
 * Restores a WellFired.USSpawnPrefabEvent's prefab. One prefab is loaded from the stream with tag
 * 0, and the end callback assigns it to spawnPrefab for that tag. OnEnd is called after the switch
 * for any tag.
 */
using UnityEngine;
using System.IO;
namespace PackTool
{
	public class USSpawnPrefabEventPackData : ComponentData
	{
		public USSpawnPrefabEventPackData()
		{
		}

		public override ComponentData.Data LoadResources (ComponentData.ParamData pd, BinaryReader reader)
		{
			ComponentData.Data data = ComponentData.CreateData(pd);
			
			__LoadPrefab__ (data, reader, PrefabLoadEnd, new object[]{ data, 0 });
			return data;
		}

		private static void PrefabLoadEnd(GameObject go, object p)
		{
			object[] pparams = p as object[];
			ComponentData.Data data = pparams[0] as ComponentData.Data;
			int index = (int)pparams[1];
			WellFired.USSpawnPrefabEvent e = data.mComponent as WellFired.USSpawnPrefabEvent;
			switch(index)
			{
			case 0:
				e.spawnPrefab = go;
				break;
			}
			data.OnEnd();
		}
	}
}
