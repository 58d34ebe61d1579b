/*
 * Restores a renderer's materials. It loads a material list and buffers each loaded material in an
 * array kept in data.param. When data.mTotal reads 1, the whole array is assigned to
 * sharedMaterials.
 */
using UnityEngine;
using System.IO;

namespace PackTool
{
	public class RendererData : ComponentData
	{
		public RendererData ()
		{
		}

		public override Data LoadResources (ParamData pd, BinaryReader reader)
		{
			Data data = CreateData (pd);
			int matsCount=__LoadAssetList__ (0, data, reader, new LoadAsset<Material> (__LoadMaterial__), LoadMaterialsEndList);

			if (matsCount != 0) {
				// Each callback writes at its own index, so indices must stay below matsCount.
				// With no materials, param is left unset.
				data.param = new Material[matsCount] ;
			}


			return data;
		}
		
		public static void LoadMaterialsEndList(Material mat, object p)
		{
			object[] pparams = p as object[];
			Data data = pparams[0] as Data;
			int index = (int)pparams[1];
			int addindex = (int)pparams[2];
			Renderer rd = data.mComponent as Renderer;
			Material[] mats = data.param as Material[];
			mats[index] = mat;
			if(data.mTotal == 1)
			{
				rd.sharedMaterials = mats;
			}
			
			data.OnEnd ();
		}
	}
}
