/*
 * Wraps engine object destruction with null checks, and runs a garbage collection on a coroutine;
 * the isDone and isContinue flags fold requests made during a run into one more pass.
 */
using System.Collections;

public class AssetsUnLoadLite
{
	#region UnloadUnusedAssets
	private static bool isContinue = false;
	static private bool isDone { get; set; }

	static AssetsUnLoadLite()
	{
		isDone = false;
	}

	/// <summary>
	/// 销毁资源及所有引用它的对象（引擎内部进行）
	/// </summary>
	/// <param name="obj">操作闲置资源</param>
	public static void DestroyImmediate(UnityEngine.Object obj)
	{
		// The engine's equality also treats already destroyed objects as null, so those are
		// skipped as well.
		if (obj == null)
		{
			return;
		}
		UnityEngine.Object.DestroyImmediate(obj);
	}

	/// <summary>
	/// 销毁资源及所有引用它的对象（引擎内部进行）
	/// </summary>
	/// <param name="obj">操作闲置资源</param>
	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null)
		{
			return;
		}
		UnityEngine.Object.Destroy(obj);
	}

	/// <summary>
	/// --建议使用----引擎开放的函数接口，用来释放资源占用内存，不受引用时间影响
	/// 必须显示调用这个接口，或者加载新场景时会自动调用，卸载资料原则是：如果没有被引用，则直接卸载，如果被引用了，则仍不会被卸载。
	/// 空闲时建议调用，代价是很大的
	/// </summary>
	private static void UnloadUnusedAssets()
	{
		if (DeviceType.isHight)
			return;
		// A run is already active, so flag it and let the loop in Unload go round again rather
		// than start a second coroutine.
		if (isDone)
		{
			isContinue = true;
			return;
		}
		isDone = true;
		SingletonMonoBehaviour<PackTool.MagicThread>.Instance.StartCoroutine(Unload());
	}

	static IEnumerator Unload()
	{
		do
		{
			isContinue = false;
			yield return 0;

			System.GC.Collect();
			yield return 0;
			isDone = false;
		} while (isContinue);
	}
	#endregion
}
