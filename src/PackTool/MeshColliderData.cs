/*
 * Restores a MeshCollider by loading one mesh from the stream. The end callback sets it as the
 * collider's shared mesh and then calls OnEnd on the load data.
 */
using UnityEngine;
using System.IO;

namespace PackTool
{
	public class MeshColliderData : ComponentData
	{
		public MeshColliderData ()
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
			MeshCollider collider = data.mComponent as MeshCollider;
			collider.sharedMesh = mesh;
			data.OnEnd();
		}
	}
}
