// Replacement for the NGUI library, written from the game's calls: UIDrawCall, one batch of a panel's
// widgets sharing a material and texture, with its render queue. The geometry is gathered and kept;
// nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }

	static BetterList<UIDrawCall> mActiveList = new BetterList<UIDrawCall>();

	public static BetterList<UIDrawCall> activeList { get { return mActiveList; } }

	public int widgetCount = 0;
	public int depthStart = int.MaxValue;
	public int depthEnd = int.MinValue;
	public UIPanel manager;
	public UIPanel panel;
	public Texture2D clipTexture;
	public bool alwaysOnScreen = false;
	public bool isDirty = false;

	public BetterList<Vector3> verts = new BetterList<Vector3>();
	public BetterList<Vector2> uvs = new BetterList<Vector2>();
	public BetterList<Color32> cols = new BetterList<Color32>();

	public readonly List<UIWidget> widgets = new List<UIWidget>();

	Material mMaterial;
	Texture mTexture;
	Shader mShader;
	int mRenderQueue = 3000;
	int mSortingOrder = 0;
	bool mVisible = true;

	public int renderQueue
	{
		get { return mRenderQueue; }
		set { mRenderQueue = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	/// <summary>The queue it is drawn at (the panel's, with the draw call's own step).</summary>
	public int finalRenderQueue { get { return mRenderQueue; } }

	public bool isActive { get { return mVisible; } set { mVisible = value; } }

	public Material baseMaterial { get { return mMaterial; } set { if (mMaterial != value) { mMaterial = value; isDirty = true; } } }
	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public Shader shader { get { return mShader; } set { if (mShader != value) { mShader = value; isDirty = true; } } }

	public static UIDrawCall Create(UIPanel panel, Material mat, Texture tex, Shader shader)
	{
		UIDrawCall dc = new UIDrawCall();
		dc.manager = panel;
		dc.panel = panel;
		dc.mMaterial = mat;
		dc.mTexture = tex;
		dc.mShader = shader;
		dc.isDirty = true;
		mActiveList.Add(dc);
		return dc;
	}

	/// <summary>Gathers the geometry of its widgets.</summary>
	public void UpdateGeometry()
	{
		verts.Clear();
		uvs.Clear();
		cols.Clear();
		for (int i = 0; i < widgets.Count; ++i)
		{
			UIGeometry g = widgets[i].geometry;
			for (int v = 0; v < g.verts.size; ++v) verts.Add(g.verts.buffer[v]);
			for (int v = 0; v < g.uvs.size; ++v) uvs.Add(g.uvs.buffer[v]);
			for (int v = 0; v < g.cols.size; ++v) cols.Add(g.cols.buffer[v]);
		}
		widgetCount = widgets.Count;
		isDirty = false;
	}

	public static void Destroy(UIDrawCall dc)
	{
		if (dc == null) return;
		for (int i = 0; i < dc.widgets.Count; ++i)
			if (dc.widgets[i] != null && dc.widgets[i].drawCall == dc) dc.widgets[i].drawCall = null;
		dc.widgets.Clear();
		mActiveList.Remove(dc);
	}

}
