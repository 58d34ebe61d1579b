/*
 * Shows one shared cursor at a clicked ground point for one second. The first call loads the
 * prefab asynchronously and keeps it as the instance, and later calls reuse it.
 */
using UnityEngine;

public class PlayerMoveCursor : MonoBehaviour {

	private Animator cursorAnimation;

	public void SetData(Vector3 v3)
	{
		gameObject.SetActive(true);
		gameObject.transform.position = v3;
		// Switching the object off and on again makes components that restart on enable, such as
		// an Animator, replay from the start.
		gameObject.SetActive(false);
		gameObject.SetActive(true);
		// Dropping the pending EndPlay makes each new click show the cursor for a full second
		// again.
		CancelInvoke("EndPlay");
		Invoke("EndPlay", 1f);
	}

	private void EndPlay()
	{
		gameObject.SetActive(false);
	}

	private static PlayerMoveCursor instance = null;
	public static void ShowPlayMoveCursor(Vector3 v3)
	{		
		if (instance == null)
		{
			ObjectPool.LoadPrefab(RoleBattleRes.fx_jiantou, OnMoveCursorAsyn, new object[] { v3 }, true);
		}
		else
		{
			instance.SetData(v3);
		}
	}
	
	static void OnMoveCursorAsyn(GameObject go, System.Object p)
	{
		object[] objs = (object[])p;
		Vector3 v3 = (Vector3)objs[0];
		instance = go.GetComponent<PlayerMoveCursor>();
		if (instance == null)
		{
			instance = go.AddComponent<PlayerMoveCursor>();
		}
		instance.SetData(v3);
		
	}
}
