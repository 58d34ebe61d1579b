/*
 * Restores a MeshFilter by loading one mesh from the stream. The end callback sets it as the
 * filter's shared mesh and then calls OnEnd.
 */
using UnityEngine;
using System.IO;

namespace PackTool
{
	public class MeshFilterData : ComponentData
	{
		public MeshFilterData ()
		{
		}

		public override Data LoadResources (ParamData pd, BinaryReader reader)
		{
			Data data = CreateData (pd);
			__LoadMesh__ (data, reader, LoadMeshEnd, data);
			return data;
		}
		
		private static void LoadMeshEnd(Mesh mesh, object p)
		{
			Data data = p as Data;
			MeshFilter mf = data.mComponent as MeshFilter;
			mf.sharedMesh = mesh;
			data.OnEnd();
		}
	}
}
