/*
 * Restores a UIMainCityRemind's reward reminder. One asset is loaded through __LoadMono__ with tag
 * 0. The callback takes the UIRewardRemind component from the returned object, which is null if
 * the object has none, then calls OnEnd.
 */
using UnityEngine;
using System.IO;

namespace PackTool
{
	public class UIMainCityRemindPackData : ComponentData
	{
		public UIMainCityRemindPackData ()
		{
		}
		
		public override ComponentData.Data LoadResources (ComponentData.ParamData pd, BinaryReader reader)
		{
			ComponentData.Data data = ComponentData.CreateData(pd);

			__LoadMono__(data, reader, PrefabLoadEnd, new object[]{ data, 0 });
			return data;
		}
		
		private static void PrefabLoadEnd (GameObject go, object p)
		{
			object[] pparams = p as object[];
			Data data = pparams [0] as Data;
			int index = (int)pparams [1];
			UIMainCityRemind main = data.mComponent as UIMainCityRemind;
			switch (index) {
						case 0:
					main.rewardRemind = go.GetComponent<UIRewardRemind>();
					break;
			}
			data.OnEnd ();
		}
	}
}
