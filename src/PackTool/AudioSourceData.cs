/*
 * Restores an AudioSource by loading one audio clip from the stream. The end callback sets it as
 * the source's clip and then calls OnEnd on the load data.
 */
using UnityEngine;
using System.IO;

namespace PackTool
{
	public class AudioSourceData : ComponentData
	{
		public AudioSourceData ()
		{
		}

		public override Data LoadResources (ParamData pd, BinaryReader reader)
		{
			Data data = CreateData (pd);
			__LoadAudioClip__ (data, reader, LoadAudioClipEnd, data);
			return data;
		}

		private static void LoadAudioClipEnd(AudioClip clip, object p)
		{
			Data data = p as Data;
			AudioSource audioSource = data.mComponent as AudioSource;
			audioSource.clip = clip;
			data.OnEnd();
		}
	}
}
