/*
 * Restores a UISelectPlayerScene's model prefabs by loading a prefab list and writing each loaded
 * prefab into m_modelPrefabs at its list index. The callback acts only for list tag 0 in slot 2.
 * m_modelPrefabs must already exist and be long enough.
 */
using UnityEngine;
using System.IO;
namespace PackTool
{
	public class UISelectPlayerScenePackData : ComponentData
	{
		public UISelectPlayerScenePackData()
		{
		}
		
		public override ComponentData.Data LoadResources (ComponentData.ParamData pd, BinaryReader reader)
		{
			ComponentData.Data data = ComponentData.CreateData(pd);

			__LoadAssetList__<GameObject>(0, data, reader, __LoadPrefab__, PrefabLoadEndList);

			return data;
		}
		
		private static void PrefabLoadEndList(GameObject go, object p)
		{
			object[] pparams = p as object[];
			ComponentData.Data data = pparams[0] as ComponentData.Data;
			int index = (int)pparams[1];
			int addindex = (int)pparams[2];
			UISelectPlayerScene ul = data.mComponent as UISelectPlayerScene;
			switch(addindex)
			{
			case 0:
				ul.m_modelPrefabs[index] = go;
				break;
			}
			
			data.OnEnd();
		}
	}
}
