/*
 * Restores a UIPanelLevelScoreNew2's shake prefab. One prefab is loaded from the stream with tag
 * 0, and the end callback assigns it to m_shakePrefab for that tag. OnEnd runs for any tag.
 */
using UnityEngine;
using System.IO;
namespace PackTool
{
	public class UIPanelLevelScoreNew2PackData : ComponentData
	{
		public UIPanelLevelScoreNew2PackData()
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
			UIPanelLevelScoreNew2 panel = data.mComponent as UIPanelLevelScoreNew2;
			switch(index)
			{
			case 0:
				panel.m_shakePrefab = go;
				break;
			}
			data.OnEnd();
		}
	}
}
