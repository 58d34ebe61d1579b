/*
 * Raises the object's local position at a constant speed for totalTime seconds and then disables
 * itself. Calling MoveTo again reuses the component and restarts the timer.
 */
using UnityEngine;

/// <summary>
/// GOB移动 匀速
/// </summary>
public class Move : MonoBehaviour {

	public float totalTime;
	public float speed;
	float elTime;

	void Reset()
	{
		elTime = 0;
	}

	public static Move MoveDis(GameObject go, float dis, float time)
	{
		// Converts distance to speed: 3 units over 1.5 s gives 2 units/s.
		return MoveTo(go, dis / time, time);
	}

	public static Move MoveTo(GameObject go, float speed, float time)
	{
		Move m = go.GetComponent<Move>();
		if (m == null)
			m = go.AddComponent<Move>();
		m.enabled = true;
		m.totalTime = time;
		m.speed = speed;
		m.Reset();
		return m;
	}

	void Update()
	{
		float tt = elTime + Time.deltaTime;
		if (tt >= totalTime)
		{
			enabled = false;
			// The last frame moves only for the time remaining, so the total rise is exactly speed
			// * totalTime.
			float delta = totalTime - elTime;
			transform.localPosition += Vector3.up * speed * delta;
		}
		else
		{
			this.transform.localPosition += Vector3.up * speed * (tt - elTime);
			elTime = tt;
		}
	}
}
