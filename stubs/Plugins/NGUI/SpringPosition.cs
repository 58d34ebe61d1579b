// Replacement for the NGUI library, written from the game's calls: SpringPosition, glides an object to
// a position (local, or world when worldSpace) over the next frames, slowing down as it nears it. The
// grids and panels use it to slide items into place.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;
	public bool worldSpace = false;
	/// <summary>Glide on the unscaled clock (on while the game is paused).</summary>
	public bool ignoreTimeScale = false;
	/// <summary>Have the scroll view above measure its content again as the object moves.</summary>
	public bool updateScrollView = false;

	float m_closeEnough = -1f;

	Vector3 position
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	void Update()
	{
		Vector3 now = position;
		if (m_closeEnough < 0f) m_closeEnough = (target - now).sqrMagnitude * 1e-5f;
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		now = Vector3.Lerp(now, target, 1f - (float)System.Math.Exp(-strength * dt));
		if ((target - now).sqrMagnitude <= m_closeEnough)
		{
			now = target;
			enabled = false;
		}
		position = now;
		if (!updateScrollView) return;
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv != null) sv.UpdateScrollbars(true);
	}

	/// <summary>Starts go gliding to pos.</summary>
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = NGUITools.AddMissingComponent<SpringPosition>(go);
		sp.target = pos;
		sp.strength = strength;
		sp.m_closeEnough = -1f;
		sp.enabled = true;
		return sp;
	}
}
