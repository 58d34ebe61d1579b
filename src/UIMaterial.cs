using UnityEngine;

/// <summary>
/// NGUI sprite whose texture is read from a named property of an assigned material instead of an
/// atlas. uvRect is a fraction of the texture, and border is in texture pixels.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/NGUI Material")]
public class UIMaterial : UIBasicSprite
{
	[SerializeField][HideInInspector] Material mMat;
	[SerializeField][HideInInspector] bool mFixedAspect = false;
	[HideInInspector][SerializeField] string mTexturePropertyName;
	[SerializeField][HideInInspector] Vector4 mBorder = Vector4.zero;
	[HideInInspector][SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	/// <summary>
	/// Cached premultiplied-alpha flag, where -1 means not computed yet. It is reset whenever the
	/// material or texture property changes.
	/// </summary>
	[System.NonSerialized] int mPMA = -1;

	/// <summary>
	/// Sprite's content area.
	/// </summary>

	public override Vector4 border { get { return mBorder; } set { if (mBorder != value) { mBorder = value; MarkAsChanged(); } } }

	/// <summary>
	/// UV rectangle used by the texture.
	/// </summary>

	public Rect uvRect { get { return mRect; } set { if (mRect != value) { mRect = value; MarkAsChanged(); } } }

	/// <summary>
	/// Texture used by the provider -- dynamically set / provided by the derived classes.
	/// </summary>

	public override Texture mainTexture
	{
		get
		{
			return (mMat != null && mMat.HasProperty(texturePropertyName)) ? mMat.GetTexture(texturePropertyName) : null;
		}
		set
		{
			// Writes into the assigned material itself, so a material is required; with none,
			// SetTexture throws. Removing the widget from its panel makes it re-batch with the new
			// texture.
			if (mainTexture != value)
			{
				mMat.SetTexture(texturePropertyName, value);
				RemoveFromPanel();
				mPMA = -1;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Material used by the provider.
	/// </summary>

	public override Material material { get { return mMat; } set { if (mMat != value) { RemoveFromPanel(); mMat = value; mPMA = -1; MarkAsChanged(); } } }

	/// <summary>
	/// Name of the material property that holds the texture.
	/// </summary>

	public string texturePropertyName
	{
		get
		{
			return mTexturePropertyName;
		}
		set
		{
			if (mTexturePropertyName != value)
			{
				mTexturePropertyName = value;
				RemoveFromPanel();
				mPMA = -1;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Shader used by the provider.
	/// </summary>

	public override Shader shader { get { return (mMat != null) ? mMat.shader : null; } set { } }

	/// <summary>
	/// Whether the shader used is using premultiplied alpha.
	/// </summary>

	public override bool premultipliedAlpha
	{
		get
		{
			if (mPMA == -1)
			{
				Material mat = material;
				// Premultiplied alpha is detected only by the shader name containing
				// "Premultiplied".
				mPMA = (mat != null && mat.shader != null && mat.shader.name.Contains("Premultiplied")) ? 1 : 0;
			}
			return mPMA == 1;
		}
	}

	/// <summary>
	/// Fixed aspect ratio can be useful with icon-based sprites as it will prevent them from becoming stretched.
	/// </summary>

	public bool fixedAspect
	{
		get
		{
			return mFixedAspect;
		}
		set
		{
			if (mFixedAspect != value)
			{
				mFixedAspect = value;
				// Resetting to the full region keeps an old letterbox from lingering after fixed
				// aspect is turned off.
				mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Virtual function called by the UIScreen that fills the buffers.
	/// </summary>

	public override Vector4 drawingDimensions
	{
		get
		{
			Vector2 offset = pivotOffset;

			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;

			Texture tex = mainTexture;

			if (tex != null && mType != Type.Tiled)
			{
				int w = tex.width;
				int h = tex.height;

				int padRight = 0, padBottom = 0;
				float x = 1f;
				float y = 1f;

				if (w > 0 && h > 0)
				{
					if (mType == Type.Simple || mType == Type.Filled)
					{
						// An odd texture size trims one texel from the right or bottom edge, or
						// from the left or top when flipped. For example, a 3-pixel-wide texture
						// in a 30-wide widget trims 10 units.
						if ((w & 1) != 0) ++padRight;
						if ((h & 1) != 0) ++padBottom;

						x = (1f / w) * mWidth;
						y = (1f / h) * mHeight;
					}
				}

				if (mFlip == Flip.Horizontally || mFlip == Flip.Both)
				{
					x0 += padRight * x;
				}
				else
				{
					x1 -= padRight * x;
				}

				if (mFlip == Flip.Vertically || mFlip == Flip.Both)
				{
					y0 += padBottom * y;
				}
				else
				{
					y1 -= padBottom * y;
				}
			}

			float fw, fh;

			// With fixed aspect the border is ignored, so the draw region spans the whole
			// letterboxed area.
			if (mFixedAspect)
			{
				fw = 0f;
				fh = 0f;
			}
			else
			{
				Vector4 b = border;
				fw = b.x + b.z;
				fh = b.y + b.w;
			}

			float v0 = Mathf.Lerp(x0, x1 - fw, mDrawRegion.x);
			float v1 = Mathf.Lerp(y0, y1 - fh, mDrawRegion.y);
			float u0 = Mathf.Lerp(x0 + fw, x1, mDrawRegion.z);
			float u1 = Mathf.Lerp(y0 + fh, y1, mDrawRegion.w);
			return new Vector4(v0, v1, u0, u1);
		}
	}

	/// <summary>
	/// Convenience function that resizes an empty sprite to be pixel-perfect.
	/// </summary>

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType == Type.Tiled) return;

		Texture tex = mainTexture;

		if (tex == null) return;
		if (mType == Type.Simple || mType == Type.Filled || !hasBorder)
		{
			if (tex != null)
			{
				int w = tex.width;
				int h = tex.height;

				// Odd sizes are rounded up to even. For example, 33x20 becomes 34x20.
				if ((w & 1) == 1) ++w;
				if ((h & 1) == 1) ++h;

				width = w;
				height = h;
			}
		}
	}

	/// <summary>
	/// Adjust the draw region to keep the texture's aspect ratio.
	/// </summary>

	override protected void OnUpdate()
	{
		base.OnUpdate();

		if (mFixedAspect)
		{
			Texture tex = mainTexture;

			if (tex != null)
			{
				int w = tex.width;
				int h = tex.height;

				if ((w & 1) == 1) ++w;
				if ((h & 1) == 1) ++h;

				float framewidth = mWidth;
				float frameheight = mHeight;
				float ratio1 = (float)framewidth / frameheight;
				float ratio2 = (float)w / h;
				if (ratio2 < ratio1)
				{
					// Letterboxing example: a 200x100 frame (ratio 2) with a 100x100 texture
					// (ratio 1) gives shrink = (200-100)/200*0.5 = 0.25, so the region is x 0.25
					// to 0.75.
					float shrink = (framewidth - frameheight * ratio2) / framewidth * 0.5f;
					drawRegion = new Vector4(shrink, 0f, 1f - shrink, 1f);
				}
				else
				{
					float shrink = (frameheight - framewidth / ratio2) / frameheight * 0.5f;
					drawRegion = new Vector4(0f, shrink, 1f, 1f - shrink);
				}
			}
		}
	}

	/// <summary>
	/// Actual fill code, extracted into a separate function for derived implementations.
	/// </summary>

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;
		if (tex == null) return;

		// The rect is converted to pixels so the border can be subtracted in pixels, then
		// converted back to UVs. For example, a border.x of 16 on a 256-wide texture puts
		// inner.xMin at 0.0625.
		Rect r = new Rect(mRect.x * tex.width, mRect.y * tex.height, tex.width * mRect.width, tex.height * mRect.height);
		Rect inner = r;
		Vector4 b = border;

		inner.xMin += b.x;
		inner.yMin += b.y;
		inner.xMax -= b.z;
		inner.yMax -= b.w;

		float tw = 1f / tex.width;
		float th = 1f / tex.height;

		r.xMin *= tw;
		r.xMax *= tw;
		r.yMin *= th;
		r.yMax *= th;

		inner.xMin *= tw;
		inner.xMax *= tw;
		inner.yMin *= th;
		inner.yMax *= th;

		// Records the index of this widget's first vertex, for use by onPostFill.
		int offset = verts.size;
		Fill(verts, uvs, cols, r, inner);

		if (onPostFill != null)
			onPostFill(this, offset, verts, uvs, cols);
	}
}
