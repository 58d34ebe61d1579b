// Replacement for the NGUI library, written from the game's calls: NGUIMath, the sums the widgets and
// scroll views need: pivot offsets, pixel rectangles to texture coordinates, bounds of the widgets
// under an object, keeping a rectangle inside an area, and springs that settle over time.
using UnityEngine;

public static class NGUIMath
{
	public static float Lerp(float from, float to, float factor) { return from + (to - from) * factor; }

	/// <summary>Where the pivot lies in a rectangle: (0, 0) bottom-left to (1, 1) top-right.</summary>
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		int column = (int)pv % 3;  // pivots run left to right, top row first
		int row = (int)pv / 3;
		return new Vector2(column * 0.5f, 1f - row * 0.5f);
	}

	/// <summary>A pixel rectangle (y counted from the top) as 0..1 texture coordinates (v from the bottom).</summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		if (width == 0 || height == 0) return rect;
		return new Rect(rect.x / width, 1f - (rect.y + rect.height) / height, rect.width / width, rect.height / height);
	}

	/// <summary>Offset that moves the rectangle min..max into the area (an area smaller than the
	/// rectangle counts as widened by the difference on both sides).</summary>
	public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		return new Vector2(Constrain(minRect.x, maxRect.x, minArea.x, maxArea.x), Constrain(minRect.y, maxRect.y, minArea.y, maxArea.y));
	}

	static float Constrain(float lo, float hi, float areaLo, float areaHi)
	{
		float excess = (hi - lo) - (areaHi - areaLo);
		if (excess > 0f) { areaLo -= excess; areaHi += excess; }
		float move = 0f;
		if (lo < areaLo) move += areaLo - lo;
		if (hi > areaHi) move -= hi - areaHi;
		return move;
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans, false); }

	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) { return CalculateRelativeWidgetBounds(trans, trans, considerInactive); }

	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) { return CalculateRelativeWidgetBounds(relativeTo, content, false); }

	/// <summary>Bounds, in relativeTo's space, of the enabled widgets under content (a clipping panel
	/// below counts as its clip rectangle); zero bounds when there are none.</summary>
	static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		if (relativeTo == null || content == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		Gather(relativeTo, content, considerInactive, true, ref any, ref min, ref max);
		if (!any) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = new Bounds(min, Vector3.zero);
		b.Encapsulate(max);
		return b;
	}

	static void Gather(Transform relativeTo, Transform t, bool considerInactive, bool top, ref bool any, ref Vector3 min, ref Vector3 max)
	{
		if (!considerInactive && !t.gameObject.activeInHierarchy) return;
		UIPanel panel = top ? null : t.GetComponent<UIPanel>();
		if (panel != null && !panel.enabled) return;
		UIRect area = panel != null && panel.clipping != UIDrawCall.Clipping.None ? (UIRect)panel : t.GetComponent<UIWidget>();
		if (area != null && area.enabled)
			foreach (Vector3 corner in area.worldCorners)
			{
				Vector3 p = relativeTo.InverseTransformPoint(corner);
				if (!any) { min = max = p; any = true; }
				else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
			}
		if (area is UIPanel) return;
		for (int i = 0; i < t.childCount; ++i) Gather(relativeTo, t.GetChild(i), considerInactive, false, ref any, ref min, ref max);
	}

	/// <summary>Share of the remaining way a spring of the given strength covers in deltaTime: each
	/// millisecond it covers strength/1000 of what is left.</summary>
	static float SpringShare(float strength, float deltaTime)
	{
		int ms = Mathf.RoundToInt(Mathf.Min(deltaTime, 1f) * 1000f);
		return 1f - Mathf.Pow(1f - strength * 0.001f, ms);
	}

	public static float SpringLerp(float from, float to, float strength, float deltaTime)
	{
		return from + (to - from) * SpringShare(strength, deltaTime);
	}

	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, SpringShare(strength, deltaTime));
	}

	/// <summary>Slows velocity down as a spring of the given strength does over deltaTime (it keeps
	/// (1 - strength/1000) of itself each millisecond) and returns how far it carried the content
	/// meanwhile, in UI units.</summary>
	public static float SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		float keep = 1f - strength * 0.001f;
		int ms = Mathf.RoundToInt(Mathf.Min(deltaTime, 1f) * 1000f);
		float left = Mathf.Pow(keep, ms);
		// the velocity summed over the time: v * (keep^ms - 1) / ln(keep), per millisecond; 0.06 turns it into units
		float carried = velocity.magnitude * (left - 1f) / Mathf.Log(keep) * 0.06f;
		velocity *= left;
		return carried;
	}
}
