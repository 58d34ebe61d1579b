/*
 * Restores a ParticleSystemRenderer from the stream, reading a material list first and then one
 * mesh. Each material is written into the renderer as it loads, and the mesh is applied according
 * to its tag.
 */
using UnityEngine;
using System.IO;

namespace PackTool
{
	public class ParticleSystemRendererData : ComponentData
	{
		public ParticleSystemRendererData ()
		{
		}

		public override Data LoadResources (ParamData pd, BinaryReader reader)
		{
			Data data = CreateData (pd);
			
			__LoadAssetList__<Material>(0, data, reader, new LoadAsset<Material>(__LoadMaterial__),LoadMaterialsEndList);
			// Tag 1 is the only tag LoadMeshEnd handles; any other tag would only call OnEnd.
			__LoadMesh__(data, reader, LoadMeshEnd, new object[]{ data, 1 });
			return data;
		}
		
		
		private static void LoadMaterialsEndList(Material mat, object p)
		{
			object[] pparams = p as object[];
			Data data = pparams[0] as Data;
			int index = (int)pparams[1];
			int addindex = (int)pparams[2];
			ParticleSystemRenderer rd = data.mComponent as ParticleSystemRenderer;
			Material[] mats;
			switch (addindex) {
			case 0:
				{
					// sharedMaterials returns a copy, so the array is patched and then assigned
					// back. The index must be below the array's length.
					mats = rd.sharedMaterials;
					mats[index] = mat;
					rd.sharedMaterials = mats;
				}
				break;
			}
			data.OnEnd ();
		}
		
		private static void LoadMeshEnd(Mesh mesh, object p)
		{
			object[] pparams = p as object[];
			Data data = pparams [0] as Data;
			int index = (int)pparams [1];
			ParticleSystemRenderer rd = data.mComponent as ParticleSystemRenderer;
			switch (index) {
			case 1:
				rd.mesh = mesh;
				break;
			}
			data.OnEnd ();
		}
	}
}
