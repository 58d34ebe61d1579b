/*
 * Restores a SkinnedMeshRenderer by loading a material list and then one mesh from the stream, in
 * that order. Each material is patched into the renderer as it arrives, and the mesh becomes its
 * shared mesh.
 */
using UnityEngine;
using System.IO;

namespace PackTool
{
	public class SkinnedMeshRendererData : ComponentData
	{
		public SkinnedMeshRendererData ()
		{
		}

		public override Data LoadResources (ParamData pd, BinaryReader reader)
		{
			Data data = CreateData (pd);
			
			__LoadAssetList__(0, data, reader, new LoadAsset<Material>(__LoadMaterial__), LoadMaterialsEndList);
			__LoadMesh__(data, reader, LoadMeshEnd, data);
			return data;
		}
		
		public static void LoadMaterialsEndList(Material mat, object p)
		{
			object[] pparams = (object[])p;
			Data data = (Data)pparams[0];
			int index = (int)pparams[1];
			SkinnedMeshRenderer rd = data.mComponent as SkinnedMeshRenderer;
			// The copy from sharedMaterials must already reach index, and it is assigned back so
			// the change takes effect.
			Material[] mats = rd.sharedMaterials;
			mats[index] = mat;
			rd.sharedMaterials = mats;
			data.OnEnd ();
		}
		
		public static void LoadMeshEnd(Mesh mesh, object p)
		{
			Data data = (Data)p;
			SkinnedMeshRenderer smr = data.mComponent as SkinnedMeshRenderer;
			smr.sharedMesh = mesh;
			data.OnEnd ();
		}
	}
}
