// Replacement for the NGUI library, written from the game's calls: UIRoot, the top of a UI hierarchy:
// it scales itself so that its virtual height (fixed, or the screen's) fills the view, and tells how
// many UI units one screen pixel is (pixelSizeAdjustment).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth = false;
	public bool fitHeight = true;

	Transform mTrans;
	Vector3[] mSides = new Vector3[4];

	public Scaling activeScaling
	{
		get
		{
			Scaling scaling = scalingStyle;
			if (scaling == Scaling.ConstrainedOnMobiles) return Application.isMobilePlatform ? Scaling.Constrained : Scaling.Flexible;
			return scaling;
		}
	}

	/// <summary>Width of the UI in virtual pixels.</summary>
	public int activeWidth
	{
		get
		{
			int h = activeHeight;
			if (Screen.height > 0) return Mathf.RoundToInt(h * (float)Screen.width / Screen.height);
			return manualWidth;
		}
	}

	/// <summary>Height of the UI in virtual pixels.</summary>
	public int activeHeight
	{
		get
		{
			if (activeScaling == Scaling.Flexible)
			{
				int height = Mathf.Max(2, Screen.height);
				if (height < minimumHeight) return minimumHeight;
				if (height > maximumHeight) return maximumHeight;
				return height;
			}
			else
			{
				float aspect = (Screen.height > 0) ? (float)Screen.width / Screen.height : 1f;
				float initialAspect = (float)manualWidth / manualHeight;
				if (fitWidth && fitHeight) return (aspect < initialAspect) ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
				if (fitWidth) return Mathf.RoundToInt(manualWidth / aspect);
				return manualHeight;
			}
		}
	}

	public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Screen.height); } }

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return (root != null) ? root.pixelSizeAdjustment : 1f;
	}

	public float GetPixelSizeAdjustment(int height)
	{
		height = Mathf.Max(2, height);
		if (activeScaling == Scaling.Constrained) return (float)activeHeight / height;
		if (height < minimumHeight) return (float)minimumHeight / height;
		if (height > maximumHeight) return (float)maximumHeight / height;
		return 1f;
	}

	/// <summary>Sides of the UI's area (left, top, right, bottom), in relativeTo's space.</summary>
	public Vector3[] GetSides(Transform relativeTo)
	{
		float hw = activeWidth * 0.5f, hh = activeHeight * 0.5f;
		Transform t = transform;
		mSides[0] = t.TransformPoint(-hw, 0f, 0f);
		mSides[1] = t.TransformPoint(0f, hh, 0f);
		mSides[2] = t.TransformPoint(hw, 0f, 0f);
		mSides[3] = t.TransformPoint(0f, -hh, 0f);
		if (relativeTo != null)
			for (int i = 0; i < 4; ++i) mSides[i] = relativeTo.InverseTransformPoint(mSides[i]);
		return mSides;
	}

	protected virtual void Awake() { mTrans = transform; }

	protected virtual void OnEnable() { list.Add(this); }

	protected virtual void OnDisable() { list.Remove(this); }

	protected virtual void Start()
	{
		UpdateScale();
	}


	void Update() { UpdateScale(); }

	/// <summary>Scales the root so that its active height spans the camera's view (2 units).</summary>
	public void UpdateScale()
	{
		if (mTrans == null) mTrans = transform;
		float calcActiveHeight = activeHeight;
		if (calcActiveHeight > 0f)
		{
			float size = 2f / calcActiveHeight;
			Vector3 ls = mTrans.localScale;
			if (!(Mathf.Abs(ls.x - size) <= float.Epsilon) || !(Mathf.Abs(ls.y - size) <= float.Epsilon) || !(Mathf.Abs(ls.z - size) <= float.Epsilon))
			{
				mTrans.localScale = new Vector3(size, size, size);
			}
		}
	}

	public static void Broadcast(string funcName)
	{
		for (int i = 0, imax = list.Count; i < imax; ++i)
		{
			UIRoot root = list[i];
			if (root != null) root.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void Broadcast(string funcName, object param)
	{
		for (int i = 0, imax = list.Count; i < imax; ++i)
		{
			UIRoot root = list[i];
			if (root != null) root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		}
	}
}
