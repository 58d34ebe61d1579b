// Replacement for the NGUI library, written from the game's calls: UIWidget, a rectangle a panel
// shows: colour and alpha, pixel size around a pivot, depth inside its panel, side anchors, the
// material/texture it is drawn with, and the quads it fills (kept in memory, never drawn).
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	/// <summary>Which side follows the other when the size changes (Free: neither; the ratio is then
	/// taken from the new size).</summary>
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] Pivot pivotPoint = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] int depthInPanel;

	/// <summary>The drawn part of the rectangle: left, bottom, right, top as 0..1 of its size.</summary>
	[System.NonSerialized] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

	public OnPostFillCallback onPostFill;
	public bool autoResizeBoxCollider;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	[System.NonSerialized] public UIPanel panel;
	[System.NonSerialized] public UIDrawCall drawCall;
	/// <summary>Set to have the quads filled again at the panel's next pass.</summary>
	[System.NonSerialized] public bool fillGeometry = true;

	[System.NonSerialized] internal readonly UIGeometry geometry = new UIGeometry();
	[System.NonSerialized] Material materialSet;
	[System.NonSerialized] Texture textureSet;
	[System.NonSerialized] Shader shaderSet;

	// ---- look

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } }
	}

	public virtual Material material
	{
		get { return materialSet; }
		set { if (materialSet != value) { RemoveFromPanel(); materialSet = value; MarkAsChanged(); } }
	}

	public virtual Texture mainTexture
	{
		get { return textureSet != null ? textureSet : (material != null ? material.mainTexture : null); }
		set { if (textureSet != value) { RemoveFromPanel(); textureSet = value; MarkAsChanged(); } }
	}

	public virtual Shader shader
	{
		get { return shaderSet != null ? shaderSet : (material != null ? material.shader : null); }
		set { if (shaderSet != value) { RemoveFromPanel(); shaderSet = value; MarkAsChanged(); } }
	}

	/// <summary>Slice borders (left, bottom, right, top) in pixels; none for a plain widget.</summary>
	public virtual Vector4 border { get { return Vector4.zero; } set { } }

	// ---- size and place

	/// <summary>Changing the pivot leaves the rectangle where it is on screen.</summary>
	public Pivot pivot
	{
		get { return pivotPoint; }
		set
		{
			if (pivotPoint == value) return;
			Vector2 before = pivotOffset;
			pivotPoint = value;
			Vector2 after = pivotOffset;
			Transform t = cachedTransform;
			Vector3 move = t.TransformVector(new Vector3((after.x - before.x) * mWidth, (after.y - before.y) * mHeight, 0f));
			t.position += move;
			Vector3 lp = t.localPosition;
			t.localPosition = new Vector3(Mathf.Round(lp.x), Mathf.Round(lp.y), lp.z);
			MarkAsChanged();
		}
	}

	/// <summary>Where the pivot lies in the rectangle: (0, 0) bottom-left to (1, 1) top-right.</summary>
	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivotPoint); } }

	public int width
	{
		get { return mWidth; }
		set
		{
			value = Mathf.Max(value, minWidth);
			if (value != mWidth && keepAspectRatio != AspectRatioSource.BasedOnHeight) SetDimensions(value, mHeight);
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			value = Mathf.Max(value, minHeight);
			if (value != mHeight && keepAspectRatio != AspectRatioSource.BasedOnWidth) SetDimensions(mWidth, value);
		}
	}

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	/// <summary>Sets both sides; a kept aspect ratio then decides the other one.</summary>
	public void SetDimensions(int w, int h)
	{
		if (w == mWidth && h == mHeight) return;
		if (keepAspectRatio == AspectRatioSource.BasedOnWidth) h = Mathf.RoundToInt(w / aspectRatio);
		else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * aspectRatio);
		else if (h != 0) aspectRatio = w / (float)h;
		mWidth = w;
		mHeight = h;
		if (autoResizeBoxCollider) ResizeCollider();
		MarkAsChanged();
	}

	public int depth
	{
		get { return depthInPanel; }
		set
		{
			if (depthInPanel == value) return;
			depthInPanel = value;
			if (panel != null) panel.WidgetsChanged();
		}
	}

	/// <summary>Depth among all widgets: the panel's depth counts a thousand times more.</summary>
	public int raycastDepth
	{
		get
		{
			UIPanel p = panel != null ? panel : CreatePanel();
			return p != null ? p.depth * 1000 + depthInPanel : depthInPanel;
		}
	}

	/// <summary>Corners (bottom-left, top-left, top-right, bottom-right) in the widget's own space.</summary>
	public override Vector3[] localCorners
	{
		get
		{
			Vector4 r = Rectangle();
			return new Vector3[] { new Vector3(r.x, r.y), new Vector3(r.x, r.w), new Vector3(r.z, r.w), new Vector3(r.z, r.y) };
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			Transform t = cachedTransform;
			for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
			return c;
		}
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// <summary>The rectangle around the pivot: left, bottom, right, top.</summary>
	Vector4 Rectangle()
	{
		Vector2 po = pivotOffset;
		float left = -po.x * mWidth, bottom = -po.y * mHeight;
		return new Vector4(left, bottom, left + mWidth, bottom + mHeight);
	}

	/// <summary>The drawn part of the rectangle (the draw region of it): left, bottom, right, top.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector4 r = Rectangle();
			return new Vector4(Mathf.Lerp(r.x, r.z, mDrawRegion.x), Mathf.Lerp(r.y, r.w, mDrawRegion.y),
				Mathf.Lerp(r.x, r.z, mDrawRegion.z), Mathf.Lerp(r.y, r.w, mDrawRegion.w));
		}
	}

	public Vector4 drawRegion
	{
		get { return mDrawRegion; }
		set { if (mDrawRegion != value) { mDrawRegion = value; MarkAsChanged(); } }
	}

	/// <summary>Places the rectangle: x, y is its bottom-left corner in the parent's space. Anchored
	/// sides get offsets that keep them there.</summary>
	public virtual void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		Transform t = cachedTransform;
		t.localPosition = new Vector3(Mathf.Round(x + width * po.x), Mathf.Round(y + height * po.y), t.localPosition.z);
		this.width = Mathf.RoundToInt(width);
		this.height = Mathf.RoundToInt(height);
		Transform space = t.parent;
		if (leftAnchor.target) leftAnchor.Keep(space, true, x);
		if (rightAnchor.target) rightAnchor.Keep(space, true, x + width);
		if (bottomAnchor.target) bottomAnchor.Keep(space, false, y);
		if (topAnchor.target) topAnchor.Keep(space, false, y + height);
	}

	/// <summary>Whole-pixel position and a plain scale; the sized widgets also take their natural size.</summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		Vector3 s = t.localScale;
		t.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
	}

	/// <summary>Follows the anchored sides; a side without a target stays where it is.</summary>
	protected override void OnAnchor()
	{
		Transform t = cachedTransform;
		Transform space = t.parent;
		Vector3 pos = t.localPosition;
		Vector2 po = pivotOffset;
		float left = pos.x - po.x * mWidth, bottom = pos.y - po.y * mHeight;
		float right = left + mWidth, top = bottom + mHeight;
		if (leftAnchor.target) left = leftAnchor.Resolve(space, true);
		if (rightAnchor.target) right = rightAnchor.Resolve(space, true);
		if (bottomAnchor.target) bottom = bottomAnchor.Resolve(space, false);
		if (topAnchor.target) top = topAnchor.Resolve(space, false);

		Vector3 placed = new Vector3(Mathf.Round(Mathf.Lerp(left, right, po.x)), Mathf.Round(Mathf.Lerp(bottom, top, po.y)), pos.z);
		if (placed != pos) t.localPosition = placed;
		int w = Mathf.Max(minWidth, Mathf.RoundToInt(right - left));
		int h = Mathf.Max(minHeight, Mathf.RoundToInt(top - bottom));
		if (w != mWidth || h != mHeight)
		{
			mWidth = w;
			mHeight = h;
			if (autoResizeBoxCollider) ResizeCollider();
			MarkAsChanged();
		}
	}

	// ---- collider

	public bool hasBoxCollider { get { return GetComponent<BoxCollider>() != null; } }

	/// <summary>Fits the box collider to the widget.</summary>
	public void ResizeCollider()
	{
		if (NGUITools.GetActive(this)) NGUITools.UpdateWidgetCollider(cachedGameObject);
	}

	// ---- panel and filling

	public virtual void MarkAsChanged() { mChanged = true; }

	/// <summary>Has the quads filled again (and finds a panel when it has none).</summary>
	public void SetDirty()
	{
		mChanged = true;
		fillGeometry = true;
		if (panel == null) CreatePanel();
	}

	/// <summary>Joins the panel above (a new one on the top object when there is none).</summary>
	public UIPanel CreatePanel()
	{
		if (panel == null && enabled && cachedGameObject.activeInHierarchy)
		{
			UIPanel found = NGUITools.FindInParents<UIPanel>(cachedTransform);
			if (found == null)
			{
				Transform top = cachedTransform;
				while (top.parent != null) top = top.parent;
				found = top.gameObject.AddComponent<UIPanel>();
			}
			panel = found;
			panel.AddWidget(this);
			MarkAsChanged();
		}
		return panel;
	}

	public void RemoveFromPanel()
	{
		if (panel != null) panel.RemoveWidget(this);
		panel = null;
		drawCall = null;
	}

	public override void ParentHasChanged()
	{
		base.ParentHasChanged();
		if (panel != null && panel != NGUITools.FindInParents<UIPanel>(cachedTransform))
		{
			RemoveFromPanel();
			CreatePanel();
		}
	}

	/// <summary>Fills the quads again when something changed; true when it did.</summary>
	internal bool Refill()
	{
		if (!mChanged && !fillGeometry) return false;
		mChanged = fillGeometry = false;
		geometry.Clear();
		if (enabled && cachedGameObject.activeInHierarchy && finalAlpha > 0.001f)
			OnFill(geometry.verts, geometry.uvs, geometry.cols);
		return true;
	}

	/// <summary>Adds the widget's quads to the lists; a plain widget has none.</summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

	protected override void OnInit()
	{
		base.OnInit();
		RemoveFromPanel();
		CreatePanel();
	}

	protected override void OnDisable()
	{
		RemoveFromPanel();
		base.OnDisable();
	}

	void OnDestroy() { RemoveFromPanel(); }
}
