// Replacement for the NGUI library, written from the game's calls: UIRect, the base of widgets and
// panels: cached transform, parent/root lookup, the four side anchors and the final alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>One side's anchor: a point between the target's two sides (relative 0..1) plus pixels.</summary>
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;
		[System.NonSerialized] public UIRect rect;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		/// <summary>Keeps the side where it is by turning localPos (in parent's space) into the absolute offset.</summary>
		public void SetHorizontal(Transform parent, float localPos)
		{
			Vector3[] sides = GetSides(parent);
			if (sides != null) absolute = Mathf.FloorToInt(localPos - NGUIMath.Lerp(sides[0].x, sides[2].x, relative) + 0.5f);
			else
			{
				Vector3 pos = target.position;
				if (parent != null) pos = parent.InverseTransformPoint(pos);
				absolute = Mathf.FloorToInt(localPos - pos.x + 0.5f);
			}
		}

		public void SetVertical(Transform parent, float localPos)
		{
			Vector3[] sides = GetSides(parent);
			if (sides != null) absolute = Mathf.FloorToInt(localPos - NGUIMath.Lerp(sides[3].y, sides[1].y, relative) + 0.5f);
			else
			{
				Vector3 pos = target.position;
				if (parent != null) pos = parent.InverseTransformPoint(pos);
				absolute = Mathf.FloorToInt(localPos - pos.y + 0.5f);
			}
		}

		/// <summary>Sides of the target in world space (left, top, right, bottom), or null when it has none.</summary>
		public Vector3[] GetSides(Transform relativeTo)
		{
			if (target == null) return null;
			if (rect == null || rect.cachedTransform != target) rect = target.GetComponent<UIRect>();
			if (rect != null) return rect.GetSides(relativeTo);
			UIRoot root = target.GetComponent<UIRoot>();
			if (root != null) return root.GetSides(relativeTo);
			return null;
		}
	}

	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	[System.NonSerialized] protected GameObject mGo;
	[System.NonSerialized] protected Transform mTrans;
	[System.NonSerialized] protected BetterList<UIRect> mChildren = new BetterList<UIRect>();
	[System.NonSerialized] protected bool mChanged = true;
	[System.NonSerialized] protected bool mStarted = false;
	[System.NonSerialized] protected bool mParentFound = false;
	[System.NonSerialized] protected UIRect mParent;
	[System.NonSerialized] protected UIRoot mRoot;
	[System.NonSerialized] protected bool mRootSet = false;
	[System.NonSerialized] protected bool mAnchorsCached = false;
	[System.NonSerialized] protected int mUpdateFrame = -1;
	[System.NonSerialized] public float finalAlpha = 1f;

	static protected Vector3[] mSides = new Vector3[4];

	public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public bool isFullyAnchored { get { return leftAnchor.target && rightAnchor.target && topAnchor.target && bottomAnchor.target; } }
	public virtual bool isAnchoredHorizontally { get { return leftAnchor.target || rightAnchor.target; } }
	public virtual bool isAnchoredVertically { get { return bottomAnchor.target || topAnchor.target; } }
	public virtual bool canBeAnchored { get { return true; } }

	/// <summary>The closest UIRect above this one.</summary>
	public UIRect parent
	{
		get
		{
			if (!mParentFound)
			{
				mParentFound = true;
				Transform p = cachedTransform.parent;
				mParent = p != null ? NGUITools.FindInParents<UIRect>(p) : null;
			}
			return mParent;
		}
	}

	public UIRoot root
	{
		get
		{
			if (parent != null) return mParent.root;
			if (!mRootSet)
			{
				mRootSet = true;
				mRoot = NGUITools.FindInParents<UIRoot>(cachedTransform);
			}
			return mRoot;
		}
	}

	public bool isAnchored { get { return (leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target) && canBeAnchored; } }

	public abstract float alpha { get; set; }

	public abstract float CalculateFinalAlpha(int frameID);

	public abstract Vector3[] localCorners { get; }
	public abstract Vector3[] worldCorners { get; }

	protected float cameraRayDistance { get { return 0f; } }

	public virtual void Invalidate(bool includeChildren)
	{
		mChanged = true;
		if (includeChildren)
			for (int i = 0; i < mChildren.size; ++i) mChildren.buffer[i].Invalidate(true);
	}

	/// <summary>Sides (left, top, right, bottom) in the space of relativeTo (world space when null).</summary>
	public virtual Vector3[] GetSides(Transform relativeTo)
	{
		Vector3[] c = worldCorners;
		mSides[0] = (c[0] + c[1]) * 0.5f;
		mSides[1] = (c[1] + c[2]) * 0.5f;
		mSides[2] = (c[2] + c[3]) * 0.5f;
		mSides[3] = (c[3] + c[0]) * 0.5f;
		if (relativeTo != null)
			for (int i = 0; i < 4; ++i) mSides[i] = relativeTo.InverseTransformPoint(mSides[i]);
		return mSides;
	}

	/// <summary>Position of the anchor's point, in the parent's local space.</summary>
	protected Vector3 GetLocalPos(AnchorPoint ac, Transform trans)
	{
		Transform p = trans != null ? trans.parent : null;
		Vector3 pos = ac.target.position;
		return p != null ? p.InverseTransformPoint(pos) : pos;
	}

	protected virtual void OnEnable()
	{
		mUpdateFrame = -1;
		if (updateAnchors == AnchorUpdate.OnEnable)
		{
			mAnchorsCached = false;
			mUpdateAnchors = true;
		}
		if (mStarted) OnInit();
		mUpdateFrame = -1;
	}

	protected virtual void OnInit()
	{
		mChanged = true;
		mRootSet = false;
		mParentFound = false;
		if (parent != null) mParent.mChildren.Add(this);
	}

	protected virtual void OnDisable()
	{
		if (mParent) mParent.mChildren.Remove(this);
		mParent = null;
		mRoot = null;
		mRootSet = false;
		mParentFound = false;
	}

	protected virtual void Awake()
	{
		mStarted = false;
		mGo = gameObject;
		mTrans = transform;
	}

	protected void Start()
	{
		mStarted = true;
		OnInit();
		OnStart();
	}

	[System.NonSerialized] bool mUpdateAnchors = true;

	public void Update()
	{
		if (mUpdateFrame != Time.frameCount)
		{
			if (updateAnchors == AnchorUpdate.OnUpdate || mUpdateAnchors)
			{
				mUpdateFrame = Time.frameCount;
				mUpdateAnchors = false;
				if (isAnchored) OnAnchor();
			}
			mUpdateFrame = Time.frameCount;
			OnUpdate();
		}
	}

	/// <summary>Applies the anchors now.</summary>
	public void UpdateAnchors()
	{
		if (isAnchored) OnAnchor();
	}

	protected abstract void OnAnchor();

	protected virtual void OnStart() { }

	protected virtual void OnUpdate() { }

	public void SetAnchor(Transform t)
	{
		leftAnchor.target = t;
		rightAnchor.target = t;
		topAnchor.target = t;
		bottomAnchor.target = t;
		ResetAnchors();
		UpdateAnchors();
	}

	public void SetAnchor(GameObject go)
	{
		SetAnchor(go != null ? go.transform : null);
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
		ResetAnchors();
		UpdateAnchors();
	}

	public void ResetAnchors()
	{
		mAnchorsCached = false;
		leftAnchor.rect = null;
		rightAnchor.rect = null;
		bottomAnchor.rect = null;
		topAnchor.rect = null;
	}

	public virtual void ParentHasChanged()
	{
		mParentFound = false;
		UIRect pt = NGUITools.FindInParents<UIRect>(cachedTransform.parent);
		if (mParent != pt)
		{
			if (mParent) mParent.mChildren.Remove(this);
			mParent = pt;
			if (mParent) mParent.mChildren.Add(this);
			mRootSet = false;
		}
		mParentFound = true;
	}

	public abstract void SetRect(float x, float y, float width, float height);
}
