/*
 * Restores an Animator by loading one runtime animator controller from the stream. When the
 * controller arrives, the end callback assigns it to the animator and then calls OnEnd.
 */
using UnityEngine;
using System.IO;

namespace PackTool
{
	public class AnimatorData : ComponentData
	{
		public AnimatorData ()
		{
		}

		public override Data LoadResources (ParamData pd, BinaryReader reader)
		{
			Data data = CreateData (pd);
			__LoadAnimatorController__(data,reader,OnLoadEnd,data);
			return data;
		}

		private static void OnLoadEnd(RuntimeAnimatorController rac,object p)
		{
			Data data = (Data)p;
			Animator animator = data.mComponent as Animator;
			animator.runtimeAnimatorController = rac;
			data.OnEnd();
		}
	}
}
