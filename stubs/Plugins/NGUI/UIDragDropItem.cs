// Replacement for the NGUI library, written from the game's calls: UIDragDropItem, an item the player
// can pick up and drop somewhere. The touch that pressed it drags it (OnDragStart, OnDrag, OnDragEnd
// messages); while carried it sits under the drag root and takes no touches, and on release the
// object under the touch is handed to OnDragDropRelease. The game derives from it and overrides the
// OnDragDrop* steps, using the protected fields below.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	[System.NonSerialized] protected Transform mTrans;
	/// <summary>Where the item was before it was picked up.</summary>
	[System.NonSerialized] protected Transform mParent;
	[System.NonSerialized] protected UIRoot mRoot;
	/// <summary>The touch holding the item.</summary>
	[System.NonSerialized] protected UICamera.MouseOrTouch mTouch;

	bool m_carried;

	void Awake() { mTrans = transform; }

	protected virtual void OnPress(bool down) { mTouch = down ? UICamera.currentTouch : null; }

	protected virtual void OnDragStart()
	{
		if (!enabled || m_carried || mTouch != UICamera.currentTouch) return;
		m_carried = true;
		OnDragDropStart();
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (!enabled || !m_carried || mTouch != UICamera.currentTouch) return;
		OnDragDropMove(delta * (mRoot != null ? mRoot.pixelSizeAdjustment : 1f));
	}

	protected virtual void OnDragEnd()
	{
		if (!enabled || mTouch != UICamera.currentTouch) return;
		StopDragging(UICamera.hoveredObject);
	}

	/// <summary>Drops the item (when it is being carried) on go.</summary>
	public void StopDragging(GameObject go)
	{
		if (!m_carried) return;
		m_carried = false;
		OnDragDropRelease(go);
	}

	/// <summary>Picked up: the item stops taking touches, goes under the drag root, and the grid it
	/// came from closes the gap.</summary>
	protected virtual void OnDragDropStart()
	{
		SetTouchable(false);
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
		mTrans.localPosition = new Vector3(mTrans.localPosition.x, mTrans.localPosition.y, 0f);
		Behaviour mover = GetComponent<TweenPosition>();
		if (mover != null) mover.enabled = false;
		mover = GetComponent<SpringPosition>();
		if (mover != null) mover.enabled = false;
		Resettle(mParent);
	}

	protected virtual void OnDragDropMove(Vector2 delta) { mTrans.localPosition += new Vector3(delta.x, delta.y, 0f); }

	/// <summary>Dropped: the item goes back where it was and takes touches again.</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		mTrans.parent = mParent;
		mTrans.localPosition = new Vector3(mTrans.localPosition.x, mTrans.localPosition.y, 0f);
		SetTouchable(true);
		Resettle(mParent);
	}

	void SetTouchable(bool on)
	{
		UIDragScrollView drag = GetComponent<UIDragScrollView>();
		if (drag != null) drag.enabled = on;
		UIButton button = GetComponent<UIButton>();
		Collider col = GetComponent<Collider>();
		if (button != null) button.isEnabled = on;
		else if (col != null) col.enabled = on;
	}

	// the widgets find their panel again, and the grid of parent lays its items out again
	void Resettle(Transform parent)
	{
		NGUITools.MarkParentAsChanged(gameObject);
		UIGrid grid = NGUITools.FindInParents<UIGrid>(parent);
		if (grid != null) grid.repositionNow = true;
	}
}
