// Replacement for the NGUI library, written from the game's calls: UIRoot, the top of a UI
// hierarchy. Its virtual height is the screen's height kept between minimumHeight and maximumHeight;
// it scales itself so that this height spans the camera's view (2 units), and tells how many virtual
// pixels one screen pixel is (pixelSizeAdjustment).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight { get { return Mathf.Clamp(Mathf.Max(2, Screen.height), minimumHeight, maximumHeight); } }

	public int activeWidth
	{
		get { return Screen.height > 0 ? Mathf.RoundToInt(activeHeight * (float)Screen.width / Screen.height) : activeHeight; }
	}

	public float pixelSizeAdjustment { get { return activeHeight / (float)Mathf.Max(2, Screen.height); } }

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}

	/// <summary>Middles of the left, top, right and bottom edges of the UI's area, in relativeTo's
	/// space (world when null).</summary>
	public Vector3[] GetSides(Transform relativeTo)
	{
		float hw = activeWidth * 0.5f, hh = activeHeight * 0.5f;
		Vector3[] sides = { new Vector3(-hw, 0f), new Vector3(0f, hh), new Vector3(hw, 0f), new Vector3(0f, -hh) };
		for (int i = 0; i < 4; ++i)
		{
			sides[i] = transform.TransformPoint(sides[i]);
			if (relativeTo != null) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		}
		return sides;
	}

	/// <summary>Sends a message to every object under every root.</summary>
	public static void Broadcast(string funcName)
	{
		foreach (UIRoot root in list.ToArray())
			if (root != null) root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }

	void Start() { Rescale(); }

	void Update() { Rescale(); }

	void Rescale()
	{
		float s = 2f / activeHeight;
		if (transform.localScale != new Vector3(s, s, s)) transform.localScale = new Vector3(s, s, s);
	}
}
