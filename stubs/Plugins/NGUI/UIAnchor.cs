// Replacement for the NGUI library, written from the game's calls: UIAnchor, keeps its object at a side
// or corner of a container widget (or of the UI root's area), with a relative and a pixel offset.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera = null;
	public GameObject container = null;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;

	Transform mTrans;
	bool mStarted = false;

	void Start()
	{
		mTrans = transform;
		mStarted = true;
		Update();
	}

	/// <summary>Places the object at its side of the container.</summary>
	void Update()
	{
		if (!mStarted) return;
		Vector3[] corners = null;
		UIWidget w = (container != null) ? container.GetComponent<UIWidget>() : null;
		UIPanel p = (container != null && w == null) ? container.GetComponent<UIPanel>() : null;
		if (w != null) corners = w.worldCorners;
		else if (p != null) corners = p.worldCorners;
		else
		{
			UIRoot root = NGUITools.FindInParents<UIRoot>(mTrans);
			if (root == null) return;
			Vector3[] sides = root.GetSides(null);
			corners = new Vector3[]
			{
				new Vector3(sides[0].x, sides[3].y, sides[0].z),
				new Vector3(sides[0].x, sides[1].y, sides[0].z),
				new Vector3(sides[2].x, sides[1].y, sides[0].z),
				new Vector3(sides[2].x, sides[3].y, sides[0].z),
			};
		}
		Vector3 min = corners[0], max = corners[2];
		float x, y;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = min.x;
		else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = max.x;
		else x = (min.x + max.x) * 0.5f;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = min.y;
		else if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = max.y;
		else y = (min.y + max.y) * 0.5f;
		x += relativeOffset.x * (max.x - min.x);
		y += relativeOffset.y * (max.y - min.y);

		Transform parent = mTrans.parent;
		Vector3 local = parent != null ? parent.InverseTransformPoint(new Vector3(x, y, mTrans.position.z)) : new Vector3(x, y, mTrans.position.z);
		local.x = Mathf.Round(local.x + pixelOffset.x);
		local.y = Mathf.Round(local.y + pixelOffset.y);
		local.z = mTrans.localPosition.z;
		if (mTrans.localPosition != local) mTrans.localPosition = local;
		if (runOnlyOnce && Application.isPlaying) enabled = false;
	}
}
