// Replacement for the NGUI library, written from the game's calls: TweenRotation, turns the object
// from the "from" to the "to" euler angles (each angle in turn, or along the shortest arc when
// quaternionLerp).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool quaternionLerp = false;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = quaternionLerp
			? Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor)
			: Quaternion.Euler(Vector3.Lerp(from, to, factor));
	}

	/// <summary>Turns go from its rotation now to rot over duration.</summary>
	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation tween = Begin<TweenRotation>(go, duration);
		tween.from = go.transform.localRotation.eulerAngles;
		tween.to = rot.eulerAngles;
		tween.EndIfInstant();
		return tween;
	}
}
