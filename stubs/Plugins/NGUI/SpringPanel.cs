// Replacement for the NGUI library, written from the game's calls: SpringPanel, glides a scroll view
// to a position over the next frames, quickly at first and slowing down as it nears it; the panel's
// clip offset moves back by as much, so the window stays and the content slides.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	/// <summary>How fast the distance left shrinks (per second).</summary>
	public float strength = 10f;

	Vector3 m_goal;

	void Update()
	{
		Vector3 from = transform.localPosition;
		Vector3 to = Vector3.Lerp(from, m_goal, 1f - (float)System.Math.Exp(-strength * Time.unscaledDeltaTime));
		if ((to - m_goal).sqrMagnitude < 0.01f)
		{
			to = m_goal;
			enabled = false;
		}
		transform.localPosition = to;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset -= new Vector2(to.x - from.x, to.y - from.y);
	}

	/// <summary>Starts go (a scroll view's panel) gliding to the local position pos.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = NGUITools.AddMissingComponent<SpringPanel>(go);
		sp.m_goal = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
