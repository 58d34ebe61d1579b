/*
 * Starts a background coroutine that initialises FMOD, switches to the foreground to start
 * built-in resources, waits for them, then sets progress to 1 and marks itself done.
 */
namespace PackTool
{
	public class BaseConfigLoad : ASyncOperation
	{
		/// <summary>
		/// 基础
		/// </summary>
		public BaseConfigLoad()
		{
			MagicThread.StartBackground(Init());
		}

		private System.Collections.IEnumerator Init()
		{
			yield return 0;
			progress = 0.1f;
			FmodInit.Init();
			progress = 0.2f;
			yield return new ForegroundTask();

			BuiltinResource.Init();
			while (!BuiltinResource.isDone)
			{
				yield return 0;
			}
			progress = 1f;
			isDone = true;
		}
	}
}
