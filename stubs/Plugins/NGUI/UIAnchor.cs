// Replacement for the NGUI library, written from the game's calls: UIAnchor, an older way to pin an
// object to a side or corner of a container widget or panel (or of the UI root's area when there is
// none), plus a pixel offset. It places the object once, unless told to keep doing it.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public GameObject container;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 pixelOffset = Vector2.zero;

	void Start() { Place(); }

	void Update() { if (!runOnlyOnce) Place(); }

	void Place()
	{
		Transform self = transform;
		Vector3[] sides = AreaSides();
		if (sides == null) return;
		// sides: left, top, right, bottom (world space); pick this anchor's column and row
		int column = side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft ? 0
			: side == Side.BottomRight || side == Side.Right || side == Side.TopRight ? 2 : 1;
		int row = side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight ? 0
			: side == Side.TopLeft || side == Side.Top || side == Side.TopRight ? 2 : 1;
		float x = column == 0 ? sides[0].x : column == 2 ? sides[2].x : (sides[0].x + sides[2].x) * 0.5f;
		float y = row == 0 ? sides[3].y : row == 2 ? sides[1].y : (sides[3].y + sides[1].y) * 0.5f;
		Vector3 local = new Vector3(x, y, self.position.z);
		if (self.parent != null) local = self.parent.InverseTransformPoint(local);
		self.localPosition = new Vector3(Mathf.Round(local.x + pixelOffset.x), Mathf.Round(local.y + pixelOffset.y), self.localPosition.z);
		if (runOnlyOnce) enabled = false;
	}

	Vector3[] AreaSides()
	{
		UIRect rect = container != null ? container.GetComponent<UIRect>() : null;
		if (rect != null) return rect.GetSides(null);
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		return root != null ? root.GetSides(null) : null;
	}
}
