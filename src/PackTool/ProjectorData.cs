/*
 * Restores a Projector by loading one material from the stream. The end callback assigns it as the
 * projector's material and then calls OnEnd.
 */
using UnityEngine;
using System.IO;

namespace PackTool
{
	public class ProjectorData : ComponentData
	{
		public ProjectorData ()
		{
		}

		public override Data LoadResources (ParamData pd, BinaryReader reader)
		{
			Data data = CreateData (pd);

			__LoadMaterial__(data, reader, LoadMaterialEnd, data);
			return data;
		}

		public static void LoadMaterialEnd (Material mat, object p)
		{
			Data data = p as Data;
			Projector projector = data.mComponent as Projector;
			projector.material = mat;
			data.OnEnd ();
		}
	}
}
