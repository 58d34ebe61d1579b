/*
 * Restores a WellFired.USPlayAnimEvent's clip. One animation clip is loaded from the stream with
 * tag 0, and the end callback assigns it to animationClip for that tag. OnEnd is called after the
 * switch for any tag.
 */
using UnityEngine;
using System.IO;
namespace PackTool
{
	public class USPlayAnimEventPackData : ComponentData
	{
		public USPlayAnimEventPackData()
		{
		}
		
		public override ComponentData.Data LoadResources (ComponentData.ParamData pd, BinaryReader reader)
		{
			ComponentData.Data data = ComponentData.CreateData(pd);

			__LoadAnimationClip__(data, reader, LoadAnimClipEnd, new object[]{ data, 0 });
			return data;
		}

		private static void LoadAnimClipEnd(AnimationClip clip, object p)
		{
			object[] pparams = p as object[];
			ComponentData.Data data = pparams[0] as ComponentData.Data;
			int index = (int)pparams[1];
			WellFired.USPlayAnimEvent usp = data.mComponent as WellFired.USPlayAnimEvent;
			switch(index)
			{
			case 0:
				usp.animationClip = clip;
				break;
			}
			data.OnEnd();
		}
	}
}
