// Replacement for the NGUI library, written from the game's calls: UIWidget, the base of everything
// drawn by a panel: colour, alpha, depth, size, pivot, anchors, its panel and its (not drawn) geometry.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public delegate void OnDimensionsChanged();
	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);

	[HideInInspector][SerializeField] protected Color mColor = Color.white;
	[HideInInspector][SerializeField] protected Pivot mPivot = Pivot.Center;
	[HideInInspector][SerializeField] protected int mWidth = 100;
	[HideInInspector][SerializeField] protected int mHeight = 100;
	[HideInInspector][SerializeField] protected int mDepth = 0;

	public OnDimensionsChanged onChange;
	public OnPostFillCallback onPostFill;

	public bool autoResizeBoxCollider = false;
	public bool hideIfOffScreen = false;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	[System.NonSerialized] public UIPanel panel;
	[System.NonSerialized] public UIDrawCall drawCall;
	[System.NonSerialized] public UIGeometry geometry = new UIGeometry();
	[System.NonSerialized] public bool fillGeometry = true;

	[System.NonSerialized] protected bool mPlayMode = true;
	[System.NonSerialized] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
	[System.NonSerialized] protected bool mIsVisibleByAlpha = true;
	[System.NonSerialized] protected bool mIsVisibleByPanel = true;
	[System.NonSerialized] protected bool mIsInFront = true;
	[System.NonSerialized] protected float mLastAlpha = 0f;
	[System.NonSerialized] protected int mAlphaFrameID = -1;

	[System.NonSerialized] Material mMatStore;
	[System.NonSerialized] Texture mTexStore;
	[System.NonSerialized] Shader mShaderStore;

	Vector3[] mCorners = new Vector3[4];

	// ---- colour and alpha

	public Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				bool alphaChange = mColor.a != value.a;
				mColor = value;
				Invalidate(alphaChange);
			}
		}
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			if (mColor.a != value)
			{
				mColor.a = value;
				Invalidate(true);
			}
		}
	}

	public bool isVisible { get { return mIsVisibleByAlpha && mIsVisibleByPanel && mIsInFront && finalAlpha > 0.001f && NGUITools.GetActive(this); } }

	public bool hasVertices { get { return geometry != null && geometry.hasVertices; } }

	public override float CalculateFinalAlpha(int frameID)
	{
		if (mAlphaFrameID != frameID)
		{
			mAlphaFrameID = frameID;
			UIRect pt = parent;
			finalAlpha = (pt != null) ? pt.CalculateFinalAlpha(frameID) * mColor.a : (panel != null ? panel.CalculateFinalAlpha(frameID) * mColor.a : mColor.a);
			mIsVisibleByAlpha = finalAlpha > 0.001f;
		}
		return finalAlpha;
	}

	public override void Invalidate(bool includeChildren)
	{
		mChanged = true;
		mAlphaFrameID = -1;
		if (panel != null)
		{
			bool vis = (hideIfOffScreen || panel.hasCumulativeClipping) ? panel.IsVisible(this) : true;
			mIsVisibleByPanel = vis;
			CalculateFinalAlpha(Time.frameCount);
			base.Invalidate(includeChildren);
		}
	}

	// ---- pivot, size, depth

	/// <summary>Changing the pivot keeps the widget where it is on screen.</summary>
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot != value)
			{
				Vector3 before = worldCorners[0];
				mPivot = value;
				mChanged = true;
				Vector3 after = worldCorners[0];
				Transform t = cachedTransform;
				Vector3 pos = t.position;
				float z = t.localPosition.z;
				pos.x += (before.x - after.x);
				pos.y += (before.y - after.y);
				cachedTransform.position = pos;
				pos = cachedTransform.localPosition;
				pos.x = Mathf.Round(pos.x);
				pos.y = Mathf.Round(pos.y);
				pos.z = z;
				cachedTransform.localPosition = pos;
			}
		}
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }

	public int width
	{
		get { return mWidth; }
		set
		{
			int min = minWidth;
			if (value < min) value = min;
			if (mWidth != value && keepAspectRatio != AspectRatioSource.BasedOnHeight)
				SetDimensions(value, mHeight);
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			int min = minHeight;
			if (value < min) value = min;
			if (mHeight != value && keepAspectRatio != AspectRatioSource.BasedOnWidth)
				SetDimensions(mWidth, value);
		}
	}

	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				if (panel != null) panel.RemoveWidget(this);
				mDepth = value;
				if (panel != null)
				{
					panel.AddWidget(this);
					if (!Application.isPlaying) panel.SortWidgets();
				}
			}
		}
	}

	public int raycastDepth
	{
		get
		{
			if (panel == null) CreatePanel();
			return (panel != null) ? mDepth + panel.depth * 1000 : mDepth;
		}
	}

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	public virtual Vector4 border { get { return Vector4.zero; } set { } }

	public virtual Vector2 localSize
	{
		get
		{
			Vector3[] cr = localCorners;
			return cr[2] - cr[0];
		}
	}

	public Vector3 localCenter
	{
		get
		{
			Vector3[] cr = localCorners;
			return Vector3.Lerp(cr[0], cr[2], 0.5f);
		}
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			mCorners[0] = new Vector3(x0, y0);
			mCorners[1] = new Vector3(x0, y1);
			mCorners[2] = new Vector3(x1, y1);
			mCorners[3] = new Vector3(x1, y0);
			return mCorners;
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			Transform wt = cachedTransform;
			mCorners[0] = wt.TransformPoint(x0, y0, 0f);
			mCorners[1] = wt.TransformPoint(x0, y1, 0f);
			mCorners[2] = wt.TransformPoint(x1, y1, 0f);
			mCorners[3] = wt.TransformPoint(x1, y0, 0f);
			return mCorners;
		}
	}

	public Vector3 worldCenter { get { return cachedTransform.TransformPoint(localCenter); } }

	/// <summary>Rectangle drawn by the widget, in local space: x0, y0, x1, y1.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector4(
				mDrawRegion.x == 0f ? x0 : Mathf.Lerp(x0, x1, mDrawRegion.x),
				mDrawRegion.y == 0f ? y0 : Mathf.Lerp(y0, y1, mDrawRegion.y),
				mDrawRegion.z == 1f ? x1 : Mathf.Lerp(x0, x1, mDrawRegion.z),
				mDrawRegion.w == 1f ? y1 : Mathf.Lerp(y0, y1, mDrawRegion.w));
		}
	}

	/// <summary>Part of the widget that is drawn (0..1 of each side).</summary>
	public Vector4 drawRegion
	{
		get { return mDrawRegion; }
		set
		{
			if (mDrawRegion != value)
			{
				mDrawRegion = value;
				MarkAsChanged();
			}
		}
	}

	// ---- material

	public virtual Material material
	{
		get { return mMatStore; }
		set { if (mMatStore != value) { RemoveFromPanel(); mMatStore = value; MarkAsChanged(); } }
	}

	public virtual Texture mainTexture
	{
		get
		{
			if (mTexStore != null) return mTexStore;
			Material mat = material;
			return (mat != null) ? mat.mainTexture : null;
		}
		set { if (mTexStore != value) { RemoveFromPanel(); mTexStore = value; MarkAsChanged(); } }
	}

	public virtual Shader shader
	{
		get
		{
			if (mShaderStore != null) return mShaderStore;
			Material mat = material;
			return (mat != null) ? mat.shader : null;
		}
		set { if (mShaderStore != value) { RemoveFromPanel(); mShaderStore = value; MarkAsChanged(); } }
	}

	// ---- collider

	public bool hasBoxCollider
	{
		get { return GetComponent<BoxCollider>() != null; }
	}

	/// <summary>Makes the box collider cover the widget.</summary>
	public void ResizeCollider()
	{
		if (NGUITools.GetActive(this)) NGUITools.UpdateWidgetCollider(gameObject);
	}

	// ---- changes

	public void SetDimensions(int w, int h)
	{
		if (mWidth != w || mHeight != h)
		{
			mWidth = w;
			mHeight = h;
			if (keepAspectRatio == AspectRatioSource.BasedOnWidth)
				mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
			else if (keepAspectRatio == AspectRatioSource.BasedOnHeight)
				mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
			else if (keepAspectRatio == AspectRatioSource.Free)
				aspectRatio = mWidth / (float)mHeight;
			mMoved = true;
			if (autoResizeBoxCollider) ResizeCollider();
			MarkAsChanged();
			if (onChange != null) onChange();
		}
	}

	[System.NonSerialized] protected bool mMoved = false;

	public virtual void MarkAsChanged()
	{
		if (NGUITools.GetActive(this))
		{
			mChanged = true;
			if (panel != null && enabled && NGUITools.GetActive(gameObject) && !mPlayMode)
				SetDirty();
		}
	}

	/// <summary>Marks the widget and its draw call for refilling.</summary>
	public void SetDirty()
	{
		mChanged = true;
		fillGeometry = true;
		if (drawCall != null) drawCall.isDirty = true;
		else if (isVisible && hasVertices) CreatePanel();
	}

	public UIPanel CreatePanel()
	{
		if (mStarted && panel == null && enabled && NGUITools.GetActive(gameObject))
		{
			panel = UIPanel.Find(cachedTransform, true, cachedGameObject.layer);
			if (panel != null)
			{
				mParentFound = false;
				panel.AddWidget(this);
				Invalidate(true);
			}
		}
		return panel;
	}

	public void RemoveFromPanel()
	{
		if (panel != null)
		{
			panel.RemoveWidget(this);
			panel = null;
		}
		drawCall = null;
	}

	public override void ParentHasChanged()
	{
		base.ParentHasChanged();
		if (panel != null)
		{
			UIPanel p = UIPanel.Find(cachedTransform, true, cachedGameObject.layer);
			if (panel != p)
			{
				RemoveFromPanel();
				CreatePanel();
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		mPlayMode = Application.isPlaying;
	}

	protected override void OnInit()
	{
		base.OnInit();
		RemoveFromPanel();
		mMoved = true;
		CreatePanel();
	}

	protected override void OnStart()
	{
		CreatePanel();
	}

	protected override void OnDisable()
	{
		RemoveFromPanel();
		base.OnDisable();
	}

	void OnDestroy() { RemoveFromPanel(); }

	protected override void OnAnchor()
	{
		Transform trans = cachedTransform;
		Transform parentT = trans.parent;
		Vector3 pos = trans.localPosition;
		Vector2 pvt = pivotOffset;
		float lt, bt, rt, tt;
		Vector3[] sides;

		if (leftAnchor.target == bottomAnchor.target && leftAnchor.target == rightAnchor.target && leftAnchor.target == topAnchor.target)
		{
			sides = leftAnchor.GetSides(parentT);
			if (sides != null)
			{
				lt = NGUIMath.Lerp(sides[0].x, sides[2].x, leftAnchor.relative) + leftAnchor.absolute;
				rt = NGUIMath.Lerp(sides[0].x, sides[2].x, rightAnchor.relative) + rightAnchor.absolute;
				bt = NGUIMath.Lerp(sides[3].y, sides[1].y, bottomAnchor.relative) + bottomAnchor.absolute;
				tt = NGUIMath.Lerp(sides[3].y, sides[1].y, topAnchor.relative) + topAnchor.absolute;
			}
			else
			{
				Vector3 lp = GetLocalPos(leftAnchor, trans);
				lt = lp.x + leftAnchor.absolute;
				bt = lp.y + bottomAnchor.absolute;
				rt = lp.x + rightAnchor.absolute;
				tt = lp.y + topAnchor.absolute;
			}
		}
		else
		{
			lt = AnchorSide(leftAnchor, parentT, trans, true, pos.x - pvt.x * mWidth);
			rt = AnchorSide(rightAnchor, parentT, trans, true, pos.x - pvt.x * mWidth + mWidth);
			bt = AnchorSide(bottomAnchor, parentT, trans, false, pos.y - pvt.y * mHeight);
			tt = AnchorSide(topAnchor, parentT, trans, false, pos.y - pvt.y * mHeight + mHeight);
		}

		Vector3 newPos = new Vector3(Mathf.Lerp(lt, rt, pvt.x), Mathf.Lerp(bt, tt, pvt.y), pos.z);
		newPos.x = Mathf.Round(newPos.x);
		newPos.y = Mathf.Round(newPos.y);
		int w = Mathf.FloorToInt(rt - lt + 0.5f);
		int h = Mathf.FloorToInt(tt - bt + 0.5f);
		if (w < minWidth) w = minWidth;
		if (h < minHeight) h = minHeight;
		if (Vector3.SqrMagnitude(pos - newPos) > 0.001f) trans.localPosition = newPos;
		if (mWidth != w || mHeight != h)
		{
			mWidth = w;
			mHeight = h;
			if (autoResizeBoxCollider) ResizeCollider();
			MarkAsChanged();
			if (onChange != null) onChange();
		}
	}

	float AnchorSide(AnchorPoint ap, Transform parentT, Transform trans, bool horizontal, float current)
	{
		if (!ap.target) return current;
		Vector3[] sides = ap.GetSides(parentT);
		if (sides != null)
			return horizontal ? NGUIMath.Lerp(sides[0].x, sides[2].x, ap.relative) + ap.absolute
				: NGUIMath.Lerp(sides[3].y, sides[1].y, ap.relative) + ap.absolute;
		Vector3 lp = GetLocalPos(ap, trans);
		return (horizontal ? lp.x : lp.y) + ap.absolute;
	}

	/// <summary>Places the widget: x/y is the centre, in the parent's space.</summary>
	public override void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		float fx = Mathf.Lerp(x, x + width, po.x);
		float fy = Mathf.Lerp(y, y + height, po.y);
		int finalWidth = Mathf.FloorToInt(width + 0.5f);
		int finalHeight = Mathf.FloorToInt(height + 0.5f);
		if (po.x == 0.5f) finalWidth = ((finalWidth >> 1) << 1);
		if (po.y == 0.5f) finalHeight = ((finalHeight >> 1) << 1);
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		pos.x = Mathf.Floor(fx + 0.5f);
		pos.y = Mathf.Floor(fy + 0.5f);
		if (finalWidth < minWidth) finalWidth = minWidth;
		if (finalHeight < minHeight) finalHeight = minHeight;
		t.localPosition = pos;
		this.width = finalWidth;
		this.height = finalHeight;
		if (isAnchored)
		{
			t = t.parent;
			if (leftAnchor.target) leftAnchor.SetHorizontal(t, x);
			if (rightAnchor.target) rightAnchor.SetHorizontal(t, x + width);
			if (bottomAnchor.target) bottomAnchor.SetVertical(t, y);
			if (topAnchor.target) topAnchor.SetVertical(t, y + height);
		}
	}

	/// <summary>Rounds the position to whole pixels and the size to the pivot's needs.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.z = Mathf.Round(pos.z);
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		cachedTransform.localPosition = pos;
		Vector3 ls = cachedTransform.localScale;
		cachedTransform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}

	/// <summary>Refills the geometry when the widget changed; true when it did.</summary>
	public bool UpdateGeometry(int frame)
	{
		float fa = CalculateFinalAlpha(frame);
		if (mChanged || fillGeometry)
		{
			mChanged = false;
			fillGeometry = false;
			geometry.Clear();
			if (fa > 0.001f && enabled && NGUITools.GetActive(gameObject))
			{
				OnFill(geometry.verts, geometry.uvs, geometry.cols);
			}
			if (drawCall != null) drawCall.isDirty = true;
			return true;
		}
		return false;
	}

	/// <summary>Writes the widget's vertices; a plain widget has none.</summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

	protected override void OnUpdate() { }
}
