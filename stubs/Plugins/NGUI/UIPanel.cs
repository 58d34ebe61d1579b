// Replacement for the NGUI library, written from the game's calls: UIPanel, the owner of the widgets
// below it: alpha, depth, sorting order, an optional clip rectangle (moved by scroll views through
// clipOffset), and the render queues of its batches. Once a frame every panel refills its changed
// widgets and regroups them into batches (UIDrawCall); nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPanel : UIRect
{
	/// <summary>Automatic: queues follow the panels' depth order from 3000; StartAt: from
	/// startingRenderQueue; Explicit: every batch at startingRenderQueue.</summary>
	public enum RenderQueue { Automatic, StartAt, Explicit }

	public delegate void OnClippingMoved(UIPanel panel);

	static readonly List<UIPanel> enabledPanels = new List<UIPanel>();
	static int queuesFrame = -1;

	public OnClippingMoved onClipMove;
	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;

	/// <summary>The widgets this panel shows, in depth order after each pass.</summary>
	[System.NonSerialized] public List<UIWidget> widgets = new List<UIWidget>();

	[SerializeField] float panelAlpha = 1f;
	[SerializeField] int panelDepth;
	[SerializeField] int panelSortingOrder;
	[SerializeField] UIDrawCall.Clipping clipMode = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 clipRect = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 clipEdge = new Vector2(4f, 4f);
	[SerializeField] Vector2 clipShift = Vector2.zero;

	[System.NonSerialized] readonly List<UIDrawCall> batches = new List<UIDrawCall>();
	[System.NonSerialized] bool regroup = true;
	[System.NonSerialized] bool shown = true;

	public override float alpha
	{
		get { return panelAlpha; }
		set
		{
			value = Mathf.Clamp01(value);
			if (panelAlpha != value) { panelAlpha = value; SetDirty(); }
		}
	}

	public int depth
	{
		get { return panelDepth; }
		set { panelDepth = value; }
	}

	public int sortingOrder
	{
		get { return panelSortingOrder; }
		set { panelSortingOrder = value; }
	}

	/// <summary>Whether the batches are shown (the game hides half-built screens with it).</summary>
	public bool visible
	{
		get { return shown; }
		set { shown = value; }
	}

	// ---- clipping

	public UIDrawCall.Clipping clipping
	{
		get { return clipMode; }
		set { if (clipMode != value) { clipMode = value; SetDirty(); } }
	}

	bool clips { get { return clipMode != UIDrawCall.Clipping.None && clipMode != UIDrawCall.Clipping.ConstrainButDontClip; } }

	public override bool canBeAnchored { get { return clipMode != UIDrawCall.Clipping.None; } }

	/// <summary>Clip rectangle before the offset: centre x, y and size z, w.</summary>
	public Vector4 baseClipRegion
	{
		get { return clipRect; }
		set
		{
			if (clipRect == value) return;
			clipRect = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	/// <summary>Moves the clip rectangle without moving the panel (what scrolling does).</summary>
	public Vector2 clipOffset
	{
		get { return clipShift; }
		set
		{
			if ((clipShift - value).sqrMagnitude <= 1e-6f) return;
			clipShift = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	public Vector2 clipSoftness
	{
		get { return clipEdge; }
		set { clipEdge = value; }
	}

	/// <summary>The clip rectangle in use (offset added), or the whole view centred when not clipping.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			if (clipMode == UIDrawCall.Clipping.None) return new Vector4(0f, 0f, size.x, size.y);
			return new Vector4(clipRect.x + clipShift.x, clipRect.y + clipShift.y, size.x, size.y);
		}
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	/// <summary>Clip size, or the UI root's virtual size (the screen's without a root).</summary>
	Vector2 GetViewSize()
	{
		if (clipMode != UIDrawCall.Clipping.None) return new Vector2(clipRect.z, clipRect.w);
		UIRoot root = NGUITools.FindInParents<UIRoot>(cachedTransform);
		return root != null ? new Vector2(root.activeWidth, root.activeHeight) : NGUITools.screenSize;
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float left = r.x - r.z * 0.5f, bottom = r.y - r.w * 0.5f, right = left + r.z, top = bottom + r.w;
			return new Vector3[] { new Vector3(left, bottom), new Vector3(left, top), new Vector3(right, top), new Vector3(right, bottom) };
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			for (int i = 0; i < 4; ++i) c[i] = cachedTransform.TransformPoint(c[i]);
			return c;
		}
	}

	/// <summary>Whether a world point is inside the clip rectangle (and the panel not faded out).</summary>
	public bool IsVisible(Vector3 worldPos)
	{
		if (panelAlpha < 0.001f) return false;
		if (!clips) return true;
		Vector4 r = finalClipRegion;
		Vector3 p = cachedTransform.InverseTransformPoint(worldPos);
		return Mathf.Abs(p.x - r.x) <= r.z * 0.5f && Mathf.Abs(p.y - r.y) <= r.w * 0.5f;
	}

	/// <summary>Whether any part of the widget is inside this panel's clip rectangle and those of the
	/// clipping panels above.</summary>
	public bool IsVisible(UIWidget w)
	{
		Vector3[] corners = w.worldCorners;
		for (UIPanel p = this; p != null; p = p.ParentPanel())
		{
			if (!p.clips) continue;
			Vector4 r = p.finalClipRegion;
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue);
			foreach (Vector3 c in corners)
			{
				Vector3 lc = p.cachedTransform.InverseTransformPoint(c);
				min = Vector3.Min(min, lc);
				max = Vector3.Max(max, lc);
			}
			if (max.x < r.x - r.z * 0.5f || min.x > r.x + r.z * 0.5f || max.y < r.y - r.w * 0.5f || min.y > r.y + r.w * 0.5f) return false;
		}
		return true;
	}

	UIPanel ParentPanel()
	{
		Transform up = cachedTransform.parent;
		return up != null ? NGUITools.FindInParents<UIPanel>(up) : null;
	}

	/// <summary>Offset that brings the min..max rectangle (panel space) inside the clip rectangle,
	/// less the soft edge when clipping softly.</summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 r = finalClipRegion;
		Vector2 half = new Vector2(r.z * 0.5f, r.w * 0.5f);
		if (clipMode == UIDrawCall.Clipping.SoftClip) half -= clipEdge;
		Vector2 centre = new Vector2(r.x, r.y);
		return NGUIMath.ConstrainRect(min, max, centre - half, centre + half);
	}

	/// <summary>Moves target (at once, or with a spring) so that its widgets lie inside the clip
	/// rectangle; false when they already do.</summary>
	public bool ConstrainTargetToBounds(Transform target, bool immediate)
	{
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, target);
		Vector3 offset = CalculateConstrainOffset(b.min, b.max);
		if (offset.sqrMagnitude <= 0f) return false;
		if (immediate)
		{
			target.localPosition += offset;
			SpringPosition running = target.GetComponent<SpringPosition>();
			if (running != null) running.enabled = false;
		}
		else
		{
			SpringPosition sp = SpringPosition.Begin(target.gameObject, target.localPosition + offset, 13f);
			sp.ignoreTimeScale = true;
			sp.worldSpace = false;
		}
		return true;
	}

	/// <summary>The clip rectangle follows the anchored sides.</summary>
	protected override void OnAnchor()
	{
		if (clipMode == UIDrawCall.Clipping.None) return;
		Transform space = cachedTransform.parent;
		Vector3 at = cachedTransform.localPosition;
		Vector4 r = finalClipRegion;
		float left = at.x + r.x - r.z * 0.5f, right = left + r.z;
		float bottom = at.y + r.y - r.w * 0.5f, top = bottom + r.w;
		if (leftAnchor.target) left = leftAnchor.Resolve(space, true);
		if (rightAnchor.target) right = rightAnchor.Resolve(space, true);
		if (bottomAnchor.target) bottom = bottomAnchor.Resolve(space, false);
		if (topAnchor.target) top = topAnchor.Resolve(space, false);
		baseClipRegion = new Vector4((left + right) * 0.5f - at.x - clipShift.x, (bottom + top) * 0.5f - at.y - clipShift.y, right - left, top - bottom);
	}

	// ---- widgets and batches

	/// <summary>Has every widget filled again and the batches regrouped.</summary>
	public void SetDirty()
	{
		foreach (UIWidget w in widgets) w.SetDirty();
		regroup = true;
	}

	internal void AddWidget(UIWidget w)
	{
		if (!widgets.Contains(w)) { widgets.Add(w); regroup = true; }
	}

	internal void RemoveWidget(UIWidget w)
	{
		if (widgets.Remove(w)) regroup = true;
		if (w.drawCall != null) w.drawCall.widgets.Remove(w);
	}

	internal void WidgetsChanged() { regroup = true; }

	protected override void OnEnable()
	{
		if (!enabledPanels.Contains(this)) enabledPanels.Add(this);
		regroup = true;
		base.OnEnable();
	}

	/// <summary>Widgets below that found no panel, or a panel further up, come to this one.</summary>
	protected override void OnInit()
	{
		base.OnInit();
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			if (w.panel != this && NGUITools.FindInParents<UIPanel>(w.cachedTransform) == this)
			{
				w.RemoveFromPanel();
				w.CreatePanel();
			}
	}

	protected override void OnDisable()
	{
		enabledPanels.Remove(this);
		DropBatches();
		base.OnDisable();
	}

	void OnDestroy()
	{
		enabledPanels.Remove(this);
		DropBatches();
	}

	void DropBatches()
	{
		foreach (UIDrawCall dc in batches)
			foreach (UIWidget w in dc.widgets)
				if (w.drawCall == dc) w.drawCall = null;
		batches.Clear();
		regroup = true;
	}

	/// <summary>The first panel to get here in a frame updates all of them, lowest depth first, and
	/// hands out the render queues.</summary>
	void LateUpdate()
	{
		if (queuesFrame == Time.frameCount) return;
		queuesFrame = Time.frameCount;
		List<UIPanel> ordered = enabledPanels.OrderBy(p => p.panelDepth).ToList();
		int next = 3000;
		foreach (UIPanel p in ordered)
		{
			p.Rebuild();
			if (p.renderQueue == RenderQueue.Automatic) p.startingRenderQueue = next;
			int q = p.startingRenderQueue;
			foreach (UIDrawCall dc in p.batches)
				dc.renderQueue = p.renderQueue == RenderQueue.Explicit ? q : q++;
			if (p.renderQueue == RenderQueue.Automatic) next = q;
			else if (p.batches.Count != 0) next = Mathf.Max(next, p.renderQueue == RenderQueue.Explicit ? q + 1 : q);
		}
	}

	/// <summary>Refills the changed widgets; on any change groups the widgets with quads, in depth
	/// order, into batches of the same material, texture and shader.</summary>
	void Rebuild()
	{
		bool changed = regroup;
		for (int i = 0; i < widgets.Count; ++i)
			if (widgets[i].Refill()) changed = true;
		if (!changed) return;
		DropBatches();
		regroup = false;
		List<UIWidget> byDepth = widgets.OrderBy(w => w.depth).ToList();
		widgets.Clear();
		widgets.AddRange(byDepth);
		UIDrawCall current = null;
		foreach (UIWidget w in widgets)
		{
			if (!w.geometry.hasVertices) continue;
			if (current == null || !current.Accepts(w))
			{
				current = new UIDrawCall(w.material, w.mainTexture, w.shader);
				batches.Add(current);
			}
			current.widgets.Add(w);
			w.drawCall = current;
		}
	}
}
