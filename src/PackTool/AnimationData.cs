/*
 * Restores an Animation component from a packed stream. It reads a default clip name, then
 * requests a list of clips and collects each loaded clip in an array. When the last clip arrives,
 * it adds all of them to the component and selects the default clip.
 */
using UnityEngine;
using System.IO;

namespace PackTool
{
	public class AnimationData : ComponentData
	{
		public AnimationData ()
		{
		}

		public override Data LoadResources (ParamData pd, BinaryReader reader)
		{
			Data data = CreateData (pd);
			// Slot 0 holds the default clip name, which is read before the list. Slot 1 later
			// receives the clip array.
			object[] pparams = new object[2]{reader.ReadString (),null};
			data.param = pparams;
			int count = __LoadAssetList__ (0, data, reader, new LoadAsset<AnimationClip> (__LoadAnimationClip__), LoadAnimationClipEnd);
			if (count != 0) {
				// The array is created only after the list call returns, so the end callbacks must
				// run after this point. With a count of 0, slot 1 stays null.
				pparams[1] = new AnimationClip[count];
			}	
			return data;
		}

		private static void LoadAnimationClipEnd (AnimationClip clip, object p)
		{
			object[] pparams =p as object[];
			Data data = pparams[0] as Data;
			int index = (int)pparams[1];
			Animation animation = data.mParamData.component as Animation;
			AnimationClip[] _clips = (AnimationClip[])(((object[])(data.param) )[1]);
			_clips[index] = clip;
			// Earlier callbacks only store their clip. Once data.mTotal reads 1, before this
			// call's OnEnd, every stored clip is added and its slot is cleared.
			if (data.mTotal == 1) {
				string clipname = (string)(((object[])(data.param) )[0]);
				for (int i =0; i < _clips.Length; i++) {
					if(_clips[i] != null)
					{
						animation.AddClip(_clips[i],_clips[i].name);
						_clips[i] = null;
					}
					else
					{
						Debuger.LogError("LoadAnimationClipEnd AnimationClip == null");
					}
				}
				AnimationClip myclip = null;
				if(string.IsNullOrEmpty(clipname) == false)
				{
				if((myclip = animation.GetClip(clipname))!= null){
						animation.clip = myclip;
					}
				}
			}

			data.OnEnd ();
		}

	}
}
