/*
 * Restores a UINoticeManager's font. One UIFont is loaded from the stream with tag 0, and the end
 * callback stores it in mFont for that tag. OnEnd runs after the switch for any tag.
 */
using UnityEngine;
using System.IO;

namespace PackTool
{
	public class UINoticeManagerPackData : ComponentData
	{
		public UINoticeManagerPackData ()
		{
		}
		
		public override ComponentData.Data LoadResources (ComponentData.ParamData pd, BinaryReader reader)
		{
			ComponentData.Data data = ComponentData.CreateData(pd);
			
			__LoadUIFont__(data, reader, LoadUIFontEnd, new object[]{ data, 0 });
			
			return data;
		}
		
		private static void LoadUIFontEnd(UIFont font, object p)
		{
			object[] pparams = p as object[];
			ComponentData.Data data = pparams[0] as ComponentData.Data;
			int index = (int)pparams[1];
			UINoticeManager main = data.mComponent as UINoticeManager;
			switch(index)
			{
			case 0:
				main.mFont = font;
				break;
			}
			data.OnEnd();
		}
	}
}
