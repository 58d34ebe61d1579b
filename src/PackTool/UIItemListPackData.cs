/*
 * Restores a UIItemList's item prefab. One prefab is loaded from the stream with tag 0, and the
 * end callback assigns it to itemObjPrefab for that tag. OnEnd is called whatever the tag.
 */
using UnityEngine;
using System.IO;
namespace PackTool
{
	public class UIItemListPackData : ComponentData
	{
		public UIItemListPackData()
		{
		}
		
		public override ComponentData.Data LoadResources (ComponentData.ParamData pd, BinaryReader reader)
		{
			ComponentData.Data data = ComponentData.CreateData(pd);
			
			__LoadPrefab__(data, reader, PrefabLoadEnd, new object[]{ data, 0 });

			return data;
		}
		
		private static void PrefabLoadEnd(GameObject go, object p)
		{
			object[] pparams = p as object[];
			ComponentData.Data data = pparams[0] as ComponentData.Data;
			int index = (int)pparams[1];
			UIItemList ul = data.mComponent as UIItemList;
			switch(index)
			{
			case 0:
				ul.itemObjPrefab = go;
				break;
			}
			data.OnEnd();
		}
	}
}
