/*
 * Base for one carousel entry. The scroll view sets its angle and data and calls Show, Refresh and
 * Hide, and subclasses supply Show, Refresh and ChangeState. Drags and clicks on the entry are
 * passed to scrollview3D.
 */
using UnityEngine;

public abstract class UIScrollview3DItemAbs : MonoBehaviour {

	public UIScrollview3D scrollview3D;
	[HideInInspector]
	public UIScrollview3D.Scrollview3DData data;
	public float angle;
	[HideInInspector]
	public bool isInit;
	/// <summary>
	/// Starts true, so a first SetCenterState(true) does not call ChangeState; only a change does.
	/// </summary>
	private bool isCenter = true;

	public bool isDragScrollview = true;

	public abstract void Show();
	public abstract void Refresh();
	public abstract void ChangeState(bool isCenter);

	public void SetData(UIScrollview3D.Scrollview3DData data)
	{
		this.data = data;
	}

	public void SetCenterState(bool state)
	{
		if (isCenter != state)
		{
			isCenter = state;
			ChangeState(state);
		}
	}
	/// <summary>
	/// Clearing isInit makes the scroll view give the entry new data when it next enters the shown
	/// arc.
	/// </summary>
	public void Hide()
	{
		isInit = false;
	}

	void OnDrag(Vector2 vec)
	{
		if (isDragScrollview)
		{
			scrollview3D.Move(vec);
		}
	}

	void OnClick()
	{
		if (isDragScrollview && scrollview3D != null)
		{
			scrollview3D.MoveEntryToCenter(this);
		}
	}
}
