// Replacement for the NGUI library, written from the game's calls: UIPanel, the owner of a group of
// widgets: alpha, depth, clipping region and offset, sorting order and render queue. Each frame it
// refills the geometry of its changed widgets and batches them into draw calls (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public static List<UIPanel> list = new List<UIPanel>();

	public enum RenderQueue { Automatic, StartAt, Explicit }

	public delegate void OnGeometryUpdated();
	public delegate void OnClippingMoved(UIPanel panel);

	public OnGeometryUpdated onGeometryUpdated;
	public OnClippingMoved onClipMove;

	public bool alwaysOnScreen = false;
	public bool softBorderPadding = true;
	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;

	[System.NonSerialized] public List<UIWidget> widgets = new List<UIWidget>();
	[System.NonSerialized] public List<UIDrawCall> drawCalls = new List<UIDrawCall>();
	[System.NonSerialized] public Matrix4x4 worldToLocal = Matrix4x4.identity;
	[System.NonSerialized] public Vector4 drawCallClipRange = new Vector4(0f, 0f, 1f, 1f);

	[HideInInspector][SerializeField] float mAlpha = 1f;
	[HideInInspector][SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[HideInInspector][SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[HideInInspector][SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[HideInInspector][SerializeField] int mDepth = 0;
	[HideInInspector][SerializeField] int mSortingOrder = 0;
	[HideInInspector][SerializeField] Vector2 mClipOffset = Vector2.zero;

	[System.NonSerialized] bool mRebuild = false;
	[System.NonSerialized] bool mVisible = true;
	[System.NonSerialized] int mAlphaFrameID = -1;
	[System.NonSerialized] int mFrame = -1;
	[System.NonSerialized] UIPanel mParentPanel = null;
	[System.NonSerialized] Vector3[] mCorners = new Vector3[4];

	static int mUpdateFrame = -1;

	public override bool canBeAnchored { get { return mClipping != UIDrawCall.Clipping.None; } }

	public override float alpha
	{
		get { return mAlpha; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mAlpha != val)
			{
				mAlphaFrameID = -1;
				mAlpha = val;
				SetDirty();
			}
		}
	}

	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				list.Sort(CompareFunc);
			}
		}
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set
		{
			if (mSortingOrder != value)
			{
				mSortingOrder = value;
				UpdateDrawCalls();
			}
		}
	}

	/// <summary>Whether its draw calls are shown (the game hides half-built screens with it).</summary>
	public bool visible
	{
		get { return mVisible; }
		set
		{
			if (mVisible != value)
			{
				mVisible = value;
				for (int i = 0; i < drawCalls.Count; ++i) drawCalls[i].isActive = value;
			}
		}
	}

	public static int CompareFunc(UIPanel a, UIPanel b)
	{
		if (a != b && a != null && b != null)
		{
			if (a.mDepth < b.mDepth) return -1;
			if (a.mDepth > b.mDepth) return 1;
			return (a.GetInstanceID() < b.GetInstanceID()) ? -1 : 1;
		}
		return 0;
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	public UIPanel parentPanel { get { return mParentPanel; } }

	public int clipCount
	{
		get
		{
			int count = 0;
			UIPanel p = this;
			while (p != null)
			{
				if (p.mClipping == UIDrawCall.Clipping.SoftClip || p.mClipping == UIDrawCall.Clipping.TextureMask) ++count;
				p = p.mParentPanel;
			}
			return count;
		}
	}

	public bool hasCumulativeClipping { get { return clipCount != 0; } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
			{
				mClipOffset = value;
				InvalidateClipping();
				if (onClipMove != null) onClipMove(this);
			}
		}
	}

	void InvalidateClipping()
	{
		mResized = true;
		mAlphaFrameID = -1;
		for (int i = 0, imax = list.Count; i < imax; ++i)
		{
			UIPanel p = list[i];
			if (p != this && p.parentPanel == this) p.InvalidateClipping();
		}
	}

	[System.NonSerialized] bool mResized = false;

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set
		{
			if (mClipping != value)
			{
				mResized = true;
				mClipping = value;
				mRebuild = true;
			}
		}
	}

	/// <summary>Clip region: centre x, y and size z, w (before the clip offset).</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set
		{
			if (Mathf.Abs(mClipRange.x - value.x) > 0.001f || Mathf.Abs(mClipRange.y - value.y) > 0.001f ||
				Mathf.Abs(mClipRange.z - value.z) > 0.001f || Mathf.Abs(mClipRange.w - value.w) > 0.001f)
			{
				mResized = true;
				mClipRange = value;
				if (onClipMove != null) onClipMove(this);
			}
		}
	}

	/// <summary>The clip region as used: offset included; without clipping the whole view.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			if (mClipping != UIDrawCall.Clipping.None)
				return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
			return new Vector4(0f, 0f, size.x, size.y);
		}
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { if (mClipSoftness != value) mClipSoftness = value; }
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - 0.5f * cr.z;
			float y0 = cr.y - 0.5f * cr.w;
			float x1 = x0 + cr.z;
			float y1 = y0 + cr.w;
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
			Vector3[] lc = localCorners;
			Transform wt = cachedTransform;
			for (int i = 0; i < 4; ++i) mCorners[i] = wt.TransformPoint(lc[i]);
			return mCorners;
		}
	}

	/// <summary>Clip size, or the root's view size when not clipping.</summary>
	public Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		UIRoot rt = root;
		if (rt != null) return new Vector2(rt.activeWidth, rt.activeHeight);
		return NGUITools.screenSize;
	}

	public override float CalculateFinalAlpha(int frameID)
	{
		if (mAlphaFrameID != frameID)
		{
			mAlphaFrameID = frameID;
			UIRect pt = parent;
			finalAlpha = (parent != null) ? pt.CalculateFinalAlpha(frameID) * mAlpha : mAlpha;
		}
		return finalAlpha;
	}

	public override void Invalidate(bool includeChildren)
	{
		mAlphaFrameID = -1;
		base.Invalidate(includeChildren);
	}

	public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip) return true;
		Vector4 cr = finalClipRegion;
		Transform t = cachedTransform;
		a = t.InverseTransformPoint(a);
		b = t.InverseTransformPoint(b);
		c = t.InverseTransformPoint(c);
		d = t.InverseTransformPoint(d);
		float minX = Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x));
		float maxX = Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x));
		float minY = Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y));
		float maxY = Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y));
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		if (maxX < cr.x - hx) return false;
		if (maxY < cr.y - hy) return false;
		if (minX > cr.x + hx) return false;
		if (minY > cr.y + hy) return false;
		return true;
	}

	public bool IsVisible(Vector3 worldPos)
	{
		if (mAlpha < 0.001f) return false;
		if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip) return true;
		Vector4 cr = finalClipRegion;
		Vector3 pos = cachedTransform.InverseTransformPoint(worldPos);
		if (pos.x < cr.x - cr.z * 0.5f) return false;
		if (pos.x > cr.x + cr.z * 0.5f) return false;
		if (pos.y < cr.y - cr.w * 0.5f) return false;
		if (pos.y > cr.y + cr.w * 0.5f) return false;
		return true;
	}

	public bool IsVisible(UIWidget w)
	{
		UIPanel p = this;
		while (p != null)
		{
			if ((p.mClipping == UIDrawCall.Clipping.None || p.mClipping == UIDrawCall.Clipping.ConstrainButDontClip) && !w.hideIfOffScreen)
			{
				p = p.mParentPanel;
				continue;
			}
			Vector3[] corners = w.worldCorners;
			if (!p.IsVisible(corners[0], corners[1], corners[2], corners[3])) return false;
			p = p.mParentPanel;
		}
		return true;
	}

	/// <summary>Makes every widget refill and every draw call rebuild.</summary>
	public void SetDirty()
	{
		for (int i = 0, imax = drawCalls.Count; i < imax; ++i) drawCalls[i].isDirty = true;
		Invalidate(true);
		for (int i = 0; i < widgets.Count; ++i) widgets[i].fillGeometry = true;
	}

	void FindParent()
	{
		Transform parentT = cachedTransform.parent;
		mParentPanel = (parentT != null) ? NGUITools.FindInParents<UIPanel>(parentT.gameObject) : null;
	}

	public override void ParentHasChanged()
	{
		base.ParentHasChanged();
		FindParent();
	}

	protected override void OnStart() { }

	protected override void OnEnable()
	{
		mRebuild = true;
		mAlphaFrameID = -1;
		base.OnEnable();
		mTrans = transform;
	}

	protected override void OnInit()
	{
		if (list.Contains(this)) return;
		base.OnInit();
		FindParent();
		list.Add(this);
		list.Sort(CompareFunc);
		mRebuild = true;
		// widgets below that started before this panel existed move to it
		UIWidget[] ws = GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < ws.Length; ++i)
		{
			UIWidget w = ws[i];
			if (w.panel != this && UIPanel.Find(w.cachedTransform, false) == this)
			{
				w.RemoveFromPanel();
				w.CreatePanel();
			}
		}
	}

	protected override void OnDisable()
	{
		for (int i = 0; i < drawCalls.Count; ++i) UIDrawCall.Destroy(drawCalls[i]);
		drawCalls.Clear();
		list.Remove(this);
		mAlphaFrameID = -1;
		base.OnDisable();
	}

	void OnDestroy()
	{
		for (int i = 0; i < drawCalls.Count; ++i) UIDrawCall.Destroy(drawCalls[i]);
		drawCalls.Clear();
		list.Remove(this);
	}

	protected override void OnAnchor()
	{
		if (mClipping == UIDrawCall.Clipping.None) return;
		Transform trans = cachedTransform;
		Transform parentT = trans.parent;
		Vector2 size = GetViewSize();
		Vector2 offset = trans.localPosition;
		float lt = offset.x + mClipRange.x - size.x * 0.5f, rt = lt + size.x;
		float bt = offset.y + mClipRange.y - size.y * 0.5f, tt = bt + size.y;
		Vector3[] sides;
		if (leftAnchor.target && (sides = leftAnchor.GetSides(parentT)) != null) lt = NGUIMath.Lerp(sides[0].x, sides[2].x, leftAnchor.relative) + leftAnchor.absolute;
		if (rightAnchor.target && (sides = rightAnchor.GetSides(parentT)) != null) rt = NGUIMath.Lerp(sides[0].x, sides[2].x, rightAnchor.relative) + rightAnchor.absolute;
		if (bottomAnchor.target && (sides = bottomAnchor.GetSides(parentT)) != null) bt = NGUIMath.Lerp(sides[3].y, sides[1].y, bottomAnchor.relative) + bottomAnchor.absolute;
		if (topAnchor.target && (sides = topAnchor.GetSides(parentT)) != null) tt = NGUIMath.Lerp(sides[3].y, sides[1].y, topAnchor.relative) + topAnchor.absolute;
		baseClipRegion = new Vector4(Mathf.Lerp(lt, rt, 0.5f) - offset.x, Mathf.Lerp(bt, tt, 0.5f) - offset.y, rt - lt, tt - bt);
	}

	/// <summary>Refills the changed widgets and rebuilds the draw calls of every panel, once a frame.</summary>
	void LateUpdate()
	{
		if (mUpdateFrame != Time.frameCount)
		{
			mUpdateFrame = Time.frameCount;
			for (int i = 0, imax = list.Count; i < imax; ++i) list[i].UpdateSelf();
			int rq = 3000;
			for (int i = 0, imax = list.Count; i < imax; ++i)
			{
				UIPanel p = list[i];
				if (p.renderQueue == RenderQueue.Automatic)
				{
					p.startingRenderQueue = rq;
					p.UpdateDrawCalls();
					rq += p.drawCalls.Count;
				}
				else if (p.renderQueue == RenderQueue.StartAt)
				{
					p.UpdateDrawCalls();
					if (p.drawCalls.Count != 0) rq = Mathf.Max(rq, p.startingRenderQueue + p.drawCalls.Count);
				}
				else
				{
					p.UpdateDrawCalls();
					if (p.drawCalls.Count != 0) rq = Mathf.Max(rq, p.startingRenderQueue + 1);
				}
			}
		}
	}

	/// <summary>Brings this panel's geometry and draw calls up to date now.</summary>
	public void Refresh()
	{
		mRebuild = true;
		mUpdateFrame = -1;
		if (list.Count > 0) list[0].LateUpdate();
	}

	void UpdateSelf()
	{
		mFrame = Time.frameCount;
		worldToLocal = cachedTransform.worldToLocalMatrix;
		bool changed = UpdateWidgets();
		if (mRebuild || changed && DrawCallsChanged())
		{
			mRebuild = false;
			FillAllDrawCalls();
		}
		else
		{
			for (int i = 0; i < drawCalls.Count; ++i)
				if (drawCalls[i].isDirty) drawCalls[i].UpdateGeometry();
		}
		mResized = false;
		if (changed && onGeometryUpdated != null) onGeometryUpdated();
	}

	bool UpdateWidgets()
	{
		bool changed = false;
		for (int i = 0, imax = widgets.Count; i < imax; ++i)
		{
			UIWidget w = widgets[i];
			if (w.panel != this || !w.enabled) continue;
			if (mResized || w.hideIfOffScreen) w.Invalidate(false);
			if (w.UpdateGeometry(mFrame)) changed = true;
		}
		return changed;
	}

	bool DrawCallsChanged()
	{
		for (int i = 0, imax = widgets.Count; i < imax; ++i)
		{
			UIWidget w = widgets[i];
			if ((w.drawCall == null) == w.hasVertices) return true;
		}
		return false;
	}

	/// <summary>Groups the widgets, in depth order, into draw calls by material, texture and shader.</summary>
	void FillAllDrawCalls()
	{
		for (int i = 0; i < drawCalls.Count; ++i) UIDrawCall.Destroy(drawCalls[i]);
		drawCalls.Clear();
		SortWidgets();
		UIDrawCall dc = null;
		for (int i = 0; i < widgets.Count; ++i)
		{
			UIWidget w = widgets[i];
			w.drawCall = null;
			if (!w.isVisible || !w.hasVertices) continue;
			Material mat = w.material;
			Texture tex = w.mainTexture;
			Shader sdr = w.shader;
			if (dc == null || dc.baseMaterial != mat || dc.mainTexture != tex || dc.shader != sdr)
			{
				dc = UIDrawCall.Create(this, mat, tex, sdr);
				dc.depthStart = w.depth;
				dc.isActive = mVisible;
				drawCalls.Add(dc);
			}
			dc.depthEnd = w.depth;
			dc.widgets.Add(w);
			w.drawCall = dc;
		}
		for (int i = 0; i < drawCalls.Count; ++i) drawCalls[i].UpdateGeometry();
		UpdateDrawCalls();
	}

	/// <summary>Sets the render queue and sorting order of the draw calls.</summary>
	public void UpdateDrawCalls()
	{
		int rq = startingRenderQueue;
		for (int i = 0; i < drawCalls.Count; ++i)
		{
			UIDrawCall dc = drawCalls[i];
			dc.renderQueue = (renderQueue == RenderQueue.Explicit) ? startingRenderQueue : rq++;
			dc.sortingOrder = mSortingOrder;
			dc.isActive = mVisible;
		}
	}

	public void SortWidgets()
	{
		widgets.Sort((a, b) => a.depth.CompareTo(b.depth));
	}

	public void AddWidget(UIWidget w)
	{
		if (w == null || widgets.Contains(w)) return;
		int i = 0;
		while (i < widgets.Count && widgets[i].depth <= w.depth) ++i;
		widgets.Insert(i, w);
		mRebuild = true;
	}

	public void RemoveWidget(UIWidget w)
	{
		if (widgets.Remove(w))
		{
			if (w.drawCall != null)
			{
				w.drawCall.widgets.Remove(w);
				w.drawCall.isDirty = true;
			}
			w.drawCall = null;
			mRebuild = true;
		}
	}

	/// <summary>Offset that moves the min..max rectangle (panel space) inside the clip region.</summary>
	public virtual Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float offsetX = cr.z * 0.5f;
		float offsetY = cr.w * 0.5f;
		Vector2 minRect = new Vector2(min.x, min.y);
		Vector2 maxRect = new Vector2(max.x, max.y);
		Vector2 minArea = new Vector2(cr.x - offsetX, cr.y - offsetY);
		Vector2 maxArea = new Vector2(cr.x + offsetX, cr.y + offsetY);
		if (softBorderPadding && mClipping == UIDrawCall.Clipping.SoftClip)
		{
			minArea.x += mClipSoftness.x;
			minArea.y += mClipSoftness.y;
			maxArea.x -= mClipSoftness.x;
			maxArea.y -= mClipSoftness.y;
		}
		return NGUIMath.ConstrainRect(minRect, maxRect, minArea, maxArea);
	}

	public bool ConstrainTargetToBounds(Transform target, ref Bounds targetBounds, bool immediate)
	{
		Vector3 min = targetBounds.min;
		Vector3 max = targetBounds.max;
		Vector3 offset = CalculateConstrainOffset(min, max);
		if (offset.sqrMagnitude > 0f)
		{
			if (immediate)
			{
				target.localPosition += offset;
				targetBounds.center += offset;
				SpringPosition sp = target.GetComponent<SpringPosition>();
				if (sp != null) sp.enabled = false;
			}
			else
			{
				SpringPosition sp = SpringPosition.Begin(target.gameObject, target.localPosition + offset, 13f);
				sp.ignoreTimeScale = true;
				sp.worldSpace = false;
			}
			return true;
		}
		return false;
	}

	public bool ConstrainTargetToBounds(Transform target, bool immediate)
	{
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, target);
		return ConstrainTargetToBounds(target, ref bounds, immediate);
	}

	/// <summary>The panel that owns trans (the closest above it); with createIfMissing, a new one on the root.</summary>
	public static UIPanel Find(Transform trans) { return Find(trans, false, -1); }

	public static UIPanel Find(Transform trans, bool createIfMissing) { return Find(trans, createIfMissing, -1); }

	public static UIPanel Find(Transform trans, bool createIfMissing, int layer)
	{
		UIPanel panel = null;
		while (panel == null && trans != null)
		{
			panel = trans.GetComponent<UIPanel>();
			if (panel != null) return panel;
			if (trans.parent == null) break;
			trans = trans.parent;
		}
		if (createIfMissing && panel == null && trans != null)
		{
			panel = trans.gameObject.AddComponent<UIPanel>();
			SetChildLayer(panel.cachedTransform, panel.cachedGameObject.layer);
		}
		return panel;
	}

	static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (child.GetComponent<UIPanel>() == null)
			{
				child.gameObject.layer = layer;
				SetChildLayer(child, layer);
			}
		}
	}

	public override void SetRect(float x, float y, float width, float height)
	{
		int finalWidth = Mathf.FloorToInt(width + 0.5f);
		int finalHeight = Mathf.FloorToInt(height + 0.5f);
		finalWidth = ((finalWidth >> 1) << 1);
		finalHeight = ((finalHeight >> 1) << 1);
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		pos.x = Mathf.Floor(x + 0.5f);
		pos.y = Mathf.Floor(y + 0.5f);
		if (finalWidth < 2) finalWidth = 2;
		if (finalHeight < 2) finalHeight = 2;
		baseClipRegion = new Vector4(pos.x, pos.y, finalWidth, finalHeight);
		if (isAnchored)
		{
			t = t.parent;
			if (leftAnchor.target) leftAnchor.SetHorizontal(t, x);
			if (rightAnchor.target) rightAnchor.SetHorizontal(t, x + width);
			if (bottomAnchor.target) bottomAnchor.SetVertical(t, y);
			if (topAnchor.target) topAnchor.SetVertical(t, y + height);
		}
	}
}
