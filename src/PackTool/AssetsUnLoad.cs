using System.Collections;
using UnityEngine;

namespace PackTool
{
	/// <summary>
	/// Frees the assets nothing uses any more (the engine's Resources.UnloadUnusedAssets, then a
	/// GC when asked). isDone is false while a pass runs; a request during a pass runs one more
	/// pass after it.
	/// </summary>
	public static class AssetsUnLoad
	{
		static bool isRun = false;
		static bool isContinue = false;
		static bool isGC = false;

		public static bool isDone
		{
			get { return !isRun; }
		}

		public static void UnloadUnusedAssets(bool gc = false)
		{
			isGC |= gc;
			if (isRun)
			{
				isContinue = true;
				return;
			}
			isRun = true;
			SingletonMonoBehaviour<MagicThread>.Instance.StartCoroutine(Unload());
		}

		static IEnumerator Unload()
		{
			do
			{
				isContinue = false;
				AsyncOperation op = Resources.UnloadUnusedAssets();
				while (op != null && !op.isDone)
				{
					yield return 0;
				}
				if (isGC)
				{
					isGC = false;
					System.GC.Collect();
				}
				yield return 0;
			} while (isContinue);
			isRun = false;
		}
	}
}
