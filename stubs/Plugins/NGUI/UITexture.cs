// Replacement for the NGUI library, written from the game's calls: UITexture, a widget showing a whole
// texture (or a uvRect part of it) with its own material or shader.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[HideInInspector][SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[HideInInspector][SerializeField] Texture mTexture;
	[HideInInspector][SerializeField] Material mMat;
	[HideInInspector][SerializeField] Shader mShader;
	[HideInInspector][SerializeField] Vector4 mBorder = Vector4.zero;
	[HideInInspector][SerializeField] bool mFixedAspect = false;

	[System.NonSerialized] int mPMA = -1;

	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			if (mMat != null) return mMat.mainTexture;
			return null;
		}
		set
		{
			if (mTexture != value)
			{
				RemoveFromPanel();
				mTexture = value;
				mPMA = -1;
				MarkAsChanged();
			}
		}
	}

	public override Material material
	{
		get { return mMat; }
		set
		{
			if (mMat != value)
			{
				RemoveFromPanel();
				mShader = null;
				mMat = value;
				mPMA = -1;
				MarkAsChanged();
			}
		}
	}

	public override Shader shader
	{
		get
		{
			if (mMat != null) return mMat.shader;
			if (mShader == null) mShader = Shader.Find("Unlit/Transparent Colored");
			return mShader;
		}
		set
		{
			if (mShader != value)
			{
				RemoveFromPanel();
				mShader = value;
				mPMA = -1;
				mMat = null;
				MarkAsChanged();
			}
		}
	}

	public override bool premultipliedAlpha
	{
		get
		{
			if (mPMA == -1)
			{
				Shader sh = shader;
				mPMA = (sh != null && sh.name.Contains("Premultiplied")) ? 1 : 0;
			}
			return mPMA == 1;
		}
	}

	public override Vector4 border
	{
		get { return mBorder; }
		set { if (mBorder != value) { mBorder = value; MarkAsChanged(); } }
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { if (mRect != value) { mRect = value; MarkAsChanged(); } }
	}

	public bool fixedAspect
	{
		get { return mFixedAspect; }
		set
		{
			if (mFixedAspect != value)
			{
				mFixedAspect = value;
				mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
				MarkAsChanged();
			}
		}
	}

	public override Vector4 drawingDimensions
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			Vector4 br = border;
			float fw = mFixedAspect ? 0f : br.x + br.z;
			float fh = mFixedAspect ? 0f : br.y + br.w;
			return new Vector4(
				Mathf.Lerp(x0, x1 - fw, mDrawRegion.x),
				Mathf.Lerp(y0, y1 - fh, mDrawRegion.y),
				Mathf.Lerp(x0 + fw, x1, mDrawRegion.z),
				Mathf.Lerp(y0 + fh, y1, mDrawRegion.w));
		}
	}

	/// <summary>Sizes the widget to the texture's size (times the uvRect).</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType == Type.Tiled) return;
		Texture tex = mainTexture;
		if (tex == null) return;
		if (mType == Type.Simple || mType == Type.Filled || !hasBorder)
		{
			int w = Mathf.RoundToInt(tex.width * uvRect.width);
			int h = Mathf.RoundToInt(tex.height * uvRect.height);
			if ((w & 1) == 1) ++w;
			if ((h & 1) == 1) ++h;
			width = w;
			height = h;
		}
	}

	/// <summary>With fixedAspect the drawn region keeps the texture's shape inside the widget.</summary>
	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (mFixedAspect)
		{
			Texture tex = mainTexture;
			if (tex != null && tex.width > 0 && tex.height > 0)
			{
				float texRatio = (float)tex.width / tex.height;
				float ratio = (float)mWidth / mHeight;
				if (texRatio < ratio)
				{
					float shrink = (mWidth - mHeight * texRatio) / mWidth * 0.5f;
					drawRegion = new Vector4(shrink, 0f, 1f - shrink, 1f);
				}
				else
				{
					float shrink = (mHeight - mWidth / texRatio) / mHeight * 0.5f;
					drawRegion = new Vector4(0f, shrink, 1f, 1f - shrink);
				}
			}
		}
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;
		if (tex == null) return;
		Rect outer = new Rect(mRect.x * tex.width, mRect.y * tex.height, tex.width * mRect.width, tex.height * mRect.height);
		Rect inner = outer;
		Vector4 br = border;
		inner.xMin += br.x;
		inner.yMin += br.y;
		inner.xMax -= br.z;
		inner.yMax -= br.w;
		float w = 1f / tex.width;
		float h = 1f / tex.height;
		outer = new Rect(outer.x * w, outer.y * h, outer.width * w, outer.height * h);
		inner = new Rect(inner.x * w, inner.y * h, inner.width * w, inner.height * h);
		int offset = verts.size;
		Fill(verts, uvs, cols, outer, inner);
		if (onPostFill != null) onPostFill(this, offset, verts, uvs, cols);
	}
}
