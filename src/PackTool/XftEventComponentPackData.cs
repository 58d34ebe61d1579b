/*
 * Restores an Xft.XftEventComponent's nine shaders and two mask textures. Eleven loads are issued
 * on the same reader, tagged 0 to 10. Two end callbacks, one for shaders and one for textures, use
 * the tag to choose which field receives the asset, and each one calls OnEnd.
 */
using UnityEngine;
using System.IO;
namespace PackTool
{
	public class XftEventComponentPackData : ComponentData
	{
		public XftEventComponentPackData()
		{
		}
	
		public override ComponentData.Data LoadResources (ComponentData.ParamData pd, BinaryReader reader)
		{
			ComponentData.Data data = ComponentData.CreateData(pd);

			// The call order must match the packed stream, since every load reads from the same
			// reader in turn. The tags follow that order, with the textures at 2 and 10.
			__LoadShader__ (data, reader, LoadShaderEnd, new object[]{ data, 0 });
			__LoadShader__ (data, reader, LoadShaderEnd, new object[]{ data, 1 });
			__LoadTexture__ (data, reader, LoadTextureEnd, new object[]{ data, 2 });
			__LoadShader__ (data, reader, LoadShaderEnd, new object[]{ data, 3 });
			__LoadShader__ (data, reader, LoadShaderEnd, new object[]{ data, 4 });
			__LoadShader__ (data, reader, LoadShaderEnd, new object[]{ data, 5 });
			__LoadShader__ (data, reader, LoadShaderEnd, new object[]{ data, 6 });
			__LoadShader__ (data, reader, LoadShaderEnd, new object[]{ data, 7 });
			__LoadShader__ (data, reader, LoadShaderEnd, new object[]{ data, 8 });
			__LoadShader__ (data, reader, LoadShaderEnd, new object[]{ data, 9 });
			__LoadTexture__ (data, reader, LoadTextureEnd, new object[]{ data, 10 });
			return data;
		}
		
		private static void LoadTextureEnd(Texture texture, object p)
		{
			object[] pparams = p as object[];
			ComponentData.Data data = pparams[0] as ComponentData.Data;
			int index = (int)pparams[1];
			Xft.XftEventComponent xftEvent = data.mComponent as Xft.XftEventComponent;
			switch(index)
			{
			// The as cast leaves the mask null if the loaded texture is not a Texture2D.
			case 2:	xftEvent.RadialBlurMask = texture as Texture2D; break;
			case 10:	xftEvent.GlitchMask = texture as Texture2D; break;
			}
			data.OnEnd();
		}
		
		private static void LoadShaderEnd(Shader shader, object p)
		{
			object[] pparams = p as object[];
			ComponentData.Data data = pparams[0] as ComponentData.Data;
			int index = (int)pparams[1];
			Xft.XftEventComponent xftEvent = data.mComponent as Xft.XftEventComponent;
			switch(index)
			{
			// A tag with no case here, such as a texture tag, assigns nothing but still calls
			// OnEnd.
			case 0:		xftEvent.RadialBlurShader = shader; break;
			case 1:		xftEvent.RadialBlurTexAddShader = shader; break;
			case 3:		xftEvent.GlowCompositeShader = shader; break;
			case 4:		xftEvent.GlowBlurShader = shader; break;
			case 5:		xftEvent.GlowDownSampleShader = shader; break;
			case 6:		xftEvent.GlowPerObjReplacementShader = shader; break;
			case 7:		xftEvent.GlowPerObjBlendShader = shader; break;
			case 8:		xftEvent.ColorInverseShader = shader; break;
			case 9:		xftEvent.GlitchShader = shader; break;
			}
			data.OnEnd();
		}
	}
}
