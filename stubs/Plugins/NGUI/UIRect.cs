// Replacement for the NGUI library, written from the game's calls: UIRect, what widgets and panels
// share: the cached object and transform, the alpha that multiplies down the hierarchy, and four side
// anchors that tie the rectangle's sides to another object's sides.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>Ties one side to a target: a point between the target's two opposite sides (relative
	/// 0 = left/bottom .. 1 = right/top) plus a pixel offset.</summary>
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.RoundToInt(absolute);
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			Set(relative, absolute);
		}

		/// <summary>Where the anchored side belongs, in the space of 'space' (x for a horizontal side,
		/// y for a vertical one). A target without an area counts as the point it stands at.</summary>
		internal float Resolve(Transform space, bool horizontal)
		{
			Vector3[] sides = AreaOf(target, space);
			float from, to;
			if (sides != null)
			{
				from = horizontal ? sides[0].x : sides[3].y;
				to = horizontal ? sides[2].x : sides[1].y;
			}
			else
			{
				Vector3 p = space != null ? space.InverseTransformPoint(target.position) : target.position;
				from = to = horizontal ? p.x : p.y;
			}
			return from + (to - from) * relative + absolute;
		}

		/// <summary>Changes the pixel offset so that the side resolves to 'at'.</summary>
		internal void Keep(Transform space, bool horizontal, float at)
		{
			absolute = Mathf.RoundToInt(at - (Resolve(space, horizontal) - absolute));
		}

		static Vector3[] AreaOf(Transform t, Transform space)
		{
			UIRect rect = t.GetComponent<UIRect>();
			if (rect != null) return rect.GetSides(space);
			UIRoot root = t.GetComponent<UIRoot>();
			return root != null ? root.GetSides(space) : null;
		}
	}

	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	/// <summary>Set whenever the rectangle must be worked out or filled again.</summary>
	[System.NonSerialized] protected bool mChanged = true;
	[System.NonSerialized] protected Transform mTrans;
	[System.NonSerialized] bool started;

	[System.NonSerialized] GameObject goCache;
	[System.NonSerialized] UIRect parentRect;
	[System.NonSerialized] Transform parentSeenUnder;
	[System.NonSerialized] bool parentKnown;
	[System.NonSerialized] bool anchorsDue = true;

	public GameObject cachedGameObject { get { if (goCache == null) goCache = gameObject; return goCache; } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public abstract float alpha { get; set; }

	/// <summary>Own alpha times the alpha of every rect above.</summary>
	public float finalAlpha
	{
		get
		{
			UIRect up = parent;
			return up != null ? up.finalAlpha * alpha : alpha;
		}
	}

	/// <summary>The nearest rect above this one (looked up again when the transform's parent changes).</summary>
	protected UIRect parent
	{
		get
		{
			Transform up = cachedTransform.parent;
			if (!parentKnown || up != parentSeenUnder)
			{
				parentKnown = true;
				parentSeenUnder = up;
				parentRect = up != null ? NGUITools.FindInParents<UIRect>(up) : null;
			}
			return parentRect;
		}
	}

	public abstract Vector3[] localCorners { get; }
	public abstract Vector3[] worldCorners { get; }

	public virtual bool canBeAnchored { get { return true; } }

	public bool isAnchored
	{
		get { return (leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target) && canBeAnchored; }
	}

	public bool isFullyAnchored
	{
		get { return leftAnchor.target && rightAnchor.target && bottomAnchor.target && topAnchor.target; }
	}

	/// <summary>Middles of the left, top, right and bottom sides, in relativeTo's space (world when null).</summary>
	public virtual Vector3[] GetSides(Transform relativeTo)
	{
		Vector3[] c = worldCorners;
		Vector3[] sides = { (c[0] + c[1]) * 0.5f, (c[1] + c[2]) * 0.5f, (c[2] + c[3]) * 0.5f, (c[3] + c[0]) * 0.5f };
		if (relativeTo != null)
			for (int i = 0; i < 4; ++i) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		return sides;
	}

	public void SetAnchor(GameObject go) { SetAnchor(go != null ? go.transform : null); }

	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
		UpdateAnchors();
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
		UpdateAnchors();
	}

	/// <summary>Moves the sides to their anchors now.</summary>
	public void UpdateAnchors()
	{
		if (isAnchored) OnAnchor();
	}

	/// <summary>Forget the cached parent (the hierarchy above changed).</summary>
	public virtual void ParentHasChanged() { parentKnown = false; }

	protected abstract void OnAnchor();

	/// <summary>Joins what is above; runs at Start and at every later enable.</summary>
	protected virtual void OnInit() { parentKnown = false; }

	protected virtual void OnUpdate() { }

	protected virtual void Awake()
	{
		goCache = gameObject;
		mTrans = transform;
	}

	protected virtual void OnEnable()
	{
		if (updateAnchors == AnchorUpdate.OnEnable) anchorsDue = true;
		if (started) OnInit();
	}

	protected void Start()
	{
		started = true;
		anchorsDue = true;
		OnInit();
	}

	protected virtual void OnDisable() { parentKnown = false; }

	protected void Update()
	{
		if (anchorsDue || updateAnchors == AnchorUpdate.OnUpdate)
		{
			anchorsDue = false;
			UpdateAnchors();
		}
		OnUpdate();
	}
}
