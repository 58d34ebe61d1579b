// Replacement for the NGUI library, written from the game's calls: UIBasicSprite, the common part of
// the sprite widgets: type (simple, sliced, tiled, filled), fill amount and direction, flip, and the
// quads it fills for a given outer/inner UV rectangle (kept, not drawn).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum AdvancedType { Invisible, Sliced, Tiled }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[HideInInspector][SerializeField] protected Type mType = Type.Simple;
	[HideInInspector][SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
	[Range(0f, 1f)]
	[HideInInspector][SerializeField] protected float mFillAmount = 1.0f;
	[HideInInspector][SerializeField] protected bool mInvert = false;
	[HideInInspector][SerializeField] protected Flip mFlip = Flip.Nothing;

	public AdvancedType centerType = AdvancedType.Sliced;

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
		get { return mFillDirection; }
		set { if (mFillDirection != value) { mFillDirection = value; mChanged = true; } }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mFillAmount != val)
			{
				mFillAmount = val;
				mChanged = true;
			}
		}
	}

	public bool invert
	{
		get { return mInvert; }
		set { if (mInvert != value) { mInvert = value; mChanged = true; } }
	}

	public override int minWidth
	{
		get
		{
			if (type == Type.Sliced || type == Type.Advanced)
			{
				Vector4 b = border * pixelSize;
				int min = Mathf.RoundToInt(b.x + b.z);
				return Mathf.Max(base.minWidth, ((min & 1) == 1) ? min + 1 : min);
			}
			return base.minWidth;
		}
	}

	public override int minHeight
	{
		get
		{
			if (type == Type.Sliced || type == Type.Advanced)
			{
				Vector4 b = border * pixelSize;
				int min = Mathf.RoundToInt(b.y + b.w);
				return Mathf.Max(base.minHeight, ((min & 1) == 1) ? min + 1 : min);
			}
			return base.minHeight;
		}
	}

	public bool hasBorder
	{
		get
		{
			Vector4 br = border;
			return (br.x != 0f || br.y != 0f || br.z != 0f || br.w != 0f);
		}
	}

	public virtual bool premultipliedAlpha { get { return false; } }

	public virtual float pixelSize { get { return 1f; } }

	Color32 drawingColor
	{
		get
		{
			Color colF = color;
			colF.a = finalAlpha;
			if (premultipliedAlpha) colF = NGUITools.ApplyPMA(colF);
			return colF;
		}
	}

	/// <summary>Fills the vertices for this sprite's type, from the outer and inner (border) UV rectangles.</summary>
	protected void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer, Rect inner)
	{
		Vector4 v = drawingDimensions;
		if (mFlip == Flip.Horizontally || mFlip == Flip.Both) { float t = outer.xMin; outer.xMin = outer.xMax; outer.xMax = t; t = inner.xMin; inner.xMin = inner.xMax; inner.xMax = t; }
		if (mFlip == Flip.Vertically || mFlip == Flip.Both) { float t = outer.yMin; outer.yMin = outer.yMax; outer.yMax = t; t = inner.yMin; inner.yMin = inner.yMax; inner.yMax = t; }
		Color32 c = drawingColor;

		switch (type)
		{
			case Type.Sliced:
			case Type.Advanced:
				if (hasBorder) { SlicedFill(verts, uvs, cols, v, outer, inner, c); return; }
				break;
			case Type.Filled:
				FilledFill(verts, uvs, cols, v, outer, c);
				return;
		}
		AddQuad(verts, uvs, cols, v, new Vector4(outer.xMin, outer.yMin, outer.xMax, outer.yMax), c);
	}

	static void AddQuad(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Vector4 v, Vector4 u, Color32 c)
	{
		verts.Add(new Vector3(v.x, v.y));
		verts.Add(new Vector3(v.x, v.w));
		verts.Add(new Vector3(v.z, v.w));
		verts.Add(new Vector3(v.z, v.y));
		uvs.Add(new Vector2(u.x, u.y));
		uvs.Add(new Vector2(u.x, u.w));
		uvs.Add(new Vector2(u.z, u.w));
		uvs.Add(new Vector2(u.z, u.y));
		cols.Add(c);
		cols.Add(c);
		cols.Add(c);
		cols.Add(c);
	}

	void SlicedFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Vector4 v, Rect outer, Rect inner, Color32 c)
	{
		Vector4 br = border * pixelSize;
		float[] xs = { v.x, v.x + br.x, v.z - br.z, v.z };
		float[] ys = { v.y, v.y + br.y, v.w - br.w, v.w };
		float[] us = { outer.xMin, inner.xMin, inner.xMax, outer.xMax };
		float[] vs = { outer.yMin, inner.yMin, inner.yMax, outer.yMax };
		for (int x = 0; x < 3; ++x)
			for (int y = 0; y < 3; ++y)
			{
				if (x == 1 && y == 1 && centerType == AdvancedType.Invisible) continue;
				AddQuad(verts, uvs, cols, new Vector4(xs[x], ys[y], xs[x + 1], ys[y + 1]), new Vector4(us[x], vs[y], us[x + 1], vs[y + 1]), c);
			}
	}

	void FilledFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Vector4 v, Rect outer, Color32 c)
	{
		if (mFillAmount < 0.001f) return;
		Vector4 u = new Vector4(outer.xMin, outer.yMin, outer.xMax, outer.yMax);
		if (mFillDirection == FillDirection.Horizontal || mFillDirection == FillDirection.Radial90 || mFillDirection == FillDirection.Radial180 || mFillDirection == FillDirection.Radial360)
		{
			float fillX = (mFillDirection == FillDirection.Horizontal) ? mFillAmount : 1f;
			float dx = (v.z - v.x) * (1f - fillX);
			float du = (u.z - u.x) * (1f - fillX);
			if (mInvert) { v.x += dx; u.x += du; }
			else { v.z -= dx; u.z -= du; }
			if (mFillDirection != FillDirection.Horizontal)
			{
				// radial fills are kept as the share of the quad's height that is shown
				float dy = (v.w - v.y) * (1f - mFillAmount);
				float dv = (u.w - u.y) * (1f - mFillAmount);
				if (mInvert) { v.y += dy; u.y += dv; }
				else { v.w -= dy; u.w -= dv; }
			}
		}
		else if (mFillDirection == FillDirection.Vertical)
		{
			float dy = (v.w - v.y) * (1f - mFillAmount);
			float dv = (u.w - u.y) * (1f - mFillAmount);
			if (mInvert) { v.y += dy; u.y += dv; }
			else { v.w -= dy; u.w -= dv; }
		}
		AddQuad(verts, uvs, cols, v, u, c);
	}
}
