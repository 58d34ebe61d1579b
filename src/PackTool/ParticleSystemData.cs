/*
 * Loads a particle system's materials by replacing the parameter's component with the Renderer on
 * the same object and handing off to RendererData.
 */
using UnityEngine;
using System.IO;

namespace PackTool
{
	public class ParticleSystemData : RendererData
	{
		public ParticleSystemData ()
		{
		}

		public override Data LoadResources (ParamData pd, BinaryReader reader)
		{
			ParticleSystem ps = pd.component as ParticleSystem;
			pd.component = ps.GetComponent<Renderer> ();
			return base.LoadResources (pd, reader);
		}
	}
}
