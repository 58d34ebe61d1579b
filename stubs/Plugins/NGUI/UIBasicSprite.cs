// Replacement for the NGUI library, written from the game's calls: UIBasicSprite, what the sprite
// widgets share: how the image covers the rectangle (simple, nine-sliced, tiled or filled), the fill
// amount and direction, mirroring, and filling the quads for a given outer and inner (border) UV
// rectangle.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected Flip mFlip = Flip.Nothing;
	[SerializeField] FillDirection direction = FillDirection.Radial360;
	[SerializeField] float amount = 1f;
	[SerializeField] bool reversed;

	public virtual Type type
	{
		get { return mType; }
		set { if (mType != value) { mType = value; MarkAsChanged(); } }
	}

	public Flip flip
	{
		get { return mFlip; }
		set { if (mFlip != value) { mFlip = value; MarkAsChanged(); } }
	}

	public FillDirection fillDirection
	{
		get { return direction; }
		set { if (direction != value) { direction = value; MarkAsChanged(); } }
	}

	/// <summary>Shown share of a filled sprite, 0..1.</summary>
	public float fillAmount
	{
		get { return amount; }
		set
		{
			value = Mathf.Clamp01(value);
			if (amount != value) { amount = value; MarkAsChanged(); }
		}
	}

	/// <summary>Fill from the other end.</summary>
	public bool invert
	{
		get { return reversed; }
		set { if (reversed != value) { reversed = value; MarkAsChanged(); } }
	}

	public bool hasBorder
	{
		get { Vector4 b = border; return b.x != 0f || b.y != 0f || b.z != 0f || b.w != 0f; }
	}

	public virtual bool premultipliedAlpha { get { return false; } }

	/// <summary>UI units per texture pixel.</summary>
	public virtual float pixelSize { get { return 1f; } }

	/// <summary>A sliced sprite is at least as large as its two borders (rounded up to even).</summary>
	public override int minWidth { get { return SlicedMinimum(border.x + border.z, base.minWidth); } }
	public override int minHeight { get { return SlicedMinimum(border.y + border.w, base.minHeight); } }

	protected int SlicedMinimum(float borders, int floor)
	{
		if (mType != Type.Sliced) return floor;
		int min = Mathf.RoundToInt(borders * pixelSize);
		return Mathf.Max(floor, min + (min & 1));
	}

	/// <summary>Adds the quads of this sprite's type: one quad (simple, tiled), nine (sliced with a
	/// border), or the cut-down quad of a filled sprite. outer/inner are UV rectangles.</summary>
	protected void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer, Rect inner)
	{
		Vector4 v = drawingDimensions;
		Vector4 uo = new Vector4(outer.xMin, outer.yMin, outer.xMax, outer.yMax);
		Vector4 ui = new Vector4(inner.xMin, inner.yMin, inner.xMax, inner.yMax);
		if (mFlip == Flip.Horizontally || mFlip == Flip.Both) { uo = new Vector4(uo.z, uo.y, uo.x, uo.w); ui = new Vector4(ui.z, ui.y, ui.x, ui.w); }
		if (mFlip == Flip.Vertically || mFlip == Flip.Both) { uo = new Vector4(uo.x, uo.w, uo.z, uo.y); ui = new Vector4(ui.x, ui.w, ui.z, ui.y); }

		Color tint = color;
		tint.a = finalAlpha;
		if (premultipliedAlpha) tint = new Color(tint.r * tint.a, tint.g * tint.a, tint.b * tint.a, tint.a);
		Color32 c = tint;

		if (mType == Type.Sliced && hasBorder)
		{
			Vector4 b = border * pixelSize;
			float[] xs = { v.x, v.x + b.x, v.z - b.z, v.z };
			float[] ys = { v.y, v.y + b.y, v.w - b.w, v.w };
			float[] us = { uo.x, ui.x, ui.z, uo.z };
			float[] vs = { uo.y, ui.y, ui.w, uo.w };
			for (int col = 0; col < 3; ++col)
				for (int row = 0; row < 3; ++row)
					Quad(verts, uvs, cols, new Vector4(xs[col], ys[row], xs[col + 1], ys[row + 1]), new Vector4(us[col], vs[row], us[col + 1], vs[row + 1]), c);
			return;
		}
		if (mType == Type.Filled)
		{
			if (amount < 0.001f) return;
			// horizontal fills cut the width; the other directions are kept as a cut of the height
			bool across = direction == FillDirection.Horizontal;
			float cut = 1f - amount;
			if (across)
			{
				if (reversed) { v.x += (v.z - v.x) * cut; uo.x += (uo.z - uo.x) * cut; }
				else { v.z -= (v.z - v.x) * cut; uo.z -= (uo.z - uo.x) * cut; }
			}
			else
			{
				if (reversed) { v.y += (v.w - v.y) * cut; uo.y += (uo.w - uo.y) * cut; }
				else { v.w -= (v.w - v.y) * cut; uo.w -= (uo.w - uo.y) * cut; }
			}
		}
		Quad(verts, uvs, cols, v, uo, c);
	}

	static void Quad(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Vector4 v, Vector4 u, Color32 c)
	{
		verts.Add(new Vector3(v.x, v.y));
		verts.Add(new Vector3(v.x, v.w));
		verts.Add(new Vector3(v.z, v.w));
		verts.Add(new Vector3(v.z, v.y));
		uvs.Add(new Vector2(u.x, u.y));
		uvs.Add(new Vector2(u.x, u.w));
		uvs.Add(new Vector2(u.z, u.w));
		uvs.Add(new Vector2(u.z, u.y));
		for (int i = 0; i < 4; ++i) cols.Add(c);
	}
}
