/*
 * Animates four frame edges so they move together between two poses in an endless loop, setting
 * the check icon's sprite at the start of each pose. Each OnEnable starts a new MoveOnPath
 * coroutine, which alternates pose 0 and pose 1. Every path array and kuangIcon therefore needs at
 * least two entries.
 */
using System.Collections;
using UnityEngine;

public class UICheckedAnimation : MonoBehaviour
{
	public Vector3[] pathLeft;

	public Vector3[] pathBottom;

	public Vector3[] pathRight;

	public Vector3[] pathTop;

	public string[] kuangIcon;

	public Transform left;

	public Transform bottom;

	public Transform right;

	public Transform top;

	public UISprite checkIcon;

	public float moveSpeed;

	private void Start()
	{
	}

	private void OnEnable()
	{
		StartCoroutine(MoveOnPath());
	}

	private IEnumerator MoveOnPath()
	{
		while (true)
		{
			int i = 0;
			while (i < 2)
			{
				yield return StartCoroutine(MoveToTarget(pathLeft[i], pathBottom[i], pathRight[i], pathTop[i], kuangIcon[i]));
				i++;
			}
		}
	}

	private IEnumerator MoveToTarget(Vector3 leftTarget, Vector3 bottomTarget, Vector3 rightTarget, Vector3 topTarget, string iconText)
	{
		UIHelper.SetUISpriteAtlas(checkIcon, iconText);
		// The loop ends as soon as any one edge reaches its target, since all four inequalities
		// must hold to keep going.
		while (left.localPosition != leftTarget && bottom.localPosition != bottomTarget && right.localPosition != rightTarget && top.localPosition != topTarget)
		{
			// Each edge moves at most moveSpeed units per second; for example, a speed of 200 at
			// 60 fps is about 3.3 units a frame.
			left.localPosition = Vector3.MoveTowards(left.localPosition, leftTarget, moveSpeed * Time.deltaTime);
			bottom.localPosition = Vector3.MoveTowards(bottom.localPosition, bottomTarget, moveSpeed * Time.deltaTime);
			right.localPosition = Vector3.MoveTowards(right.localPosition, rightTarget, moveSpeed * Time.deltaTime);
			top.localPosition = Vector3.MoveTowards(top.localPosition, topTarget, moveSpeed * Time.deltaTime);
			yield return 0;
		}
	}

	private void Update()
	{
	}
}
