// Replacement for the NGUI library, written from the game's calls: UISprite, a widget showing one
// sprite of an atlas, found by name.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas atlasRef;
	[SerializeField] string nameInAtlas;

	/// <summary>The sprite's data once looked up (cleared when the atlas or name changes).</summary>
	[System.NonSerialized] protected UISpriteData mSprite;

	public UIAtlas atlas
	{
		get { return atlasRef; }
		set
		{
			if (atlasRef == value) return;
			RemoveFromPanel();
			atlasRef = value;
			mSprite = null;
			MarkAsChanged();
		}
	}

	public string spriteName
	{
		get { return nameInAtlas; }
		set
		{
			if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(nameInAtlas)) return;
			if (nameInAtlas == value) return;
			nameInAtlas = value ?? "";
			mSprite = null;
			MarkAsChanged();
		}
	}

	/// <summary>The named sprite in the atlas; with no name, the atlas's first sprite (whose name is
	/// then taken). Null when there is none.</summary>
	public UISpriteData GetAtlasSprite()
	{
		if (mSprite != null || atlasRef == null) return mSprite;
		if (!string.IsNullOrEmpty(nameInAtlas)) mSprite = atlasRef.GetSprite(nameInAtlas);
		else if (atlasRef.spriteList.Count > 0)
		{
			mSprite = atlasRef.spriteList[0];
			if (mSprite != null) nameInAtlas = mSprite.name;
		}
		return mSprite;
	}

	/// <summary>The atlas behind this sprite changed: look the sprite up again.</summary>
	internal void AtlasChanged()
	{
		mSprite = null;
		MarkAsChanged();
	}

	public override Material material { get { return atlasRef != null ? atlasRef.spriteMaterial : null; } }

	public override Vector4 border
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			return sp != null ? new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop) : Vector4.zero;
		}
	}

	public override float pixelSize { get { return atlasRef != null ? atlasRef.pixelSize : 1f; } }

	public override bool premultipliedAlpha { get { return atlasRef != null && atlasRef.premultipliedAlpha; } }

	/// <summary>A sliced sprite also keeps room for its padding.</summary>
	public override int minWidth
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			return SlicedMinimum(border.x + border.z + (sp != null ? sp.paddingLeft + sp.paddingRight : 0), 2);
		}
	}

	public override int minHeight
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			return SlicedMinimum(border.y + border.w + (sp != null ? sp.paddingBottom + sp.paddingTop : 0), 2);
		}
	}

	/// <summary>The drawn rectangle: the widget less the sprite's trimmed padding (scaled to the
	/// widget for simple and filled sprites, mirrored with the sprite), then the draw region of it.</summary>
	public override Vector4 drawingDimensions
	{
		get
		{
			Vector2 po = pivotOffset;
			float left = -po.x * mWidth, bottom = -po.y * mHeight, right = left + mWidth, top = bottom + mHeight;
			UISpriteData sp = GetAtlasSprite();
			if (sp != null && mType != Type.Tiled)
			{
				float padL = sp.paddingLeft, padR = sp.paddingRight, padB = sp.paddingBottom, padT = sp.paddingTop;
				if (mFlip == Flip.Horizontally || mFlip == Flip.Both) { float s = padL; padL = padR; padR = s; }
				if (mFlip == Flip.Vertically || mFlip == Flip.Both) { float s = padB; padB = padT; padT = s; }
				float fullW = sp.width + sp.paddingLeft + sp.paddingRight, fullH = sp.height + sp.paddingBottom + sp.paddingTop;
				float sx = 1f, sy = 1f;
				if ((mType == Type.Simple || mType == Type.Filled) && fullW > 0f && fullH > 0f)
				{
					sx = mWidth / fullW;
					sy = mHeight / fullH;
				}
				left += padL * sx;
				right -= padR * sx;
				bottom += padB * sy;
				top -= padT * sy;
			}
			return new Vector4(Mathf.Lerp(left, right, mDrawRegion.x), Mathf.Lerp(bottom, top, mDrawRegion.y),
				Mathf.Lerp(left, right, mDrawRegion.z), Mathf.Lerp(bottom, top, mDrawRegion.w));
		}
	}

	/// <summary>Simple, filled and borderless sprites take the sprite's own size (with padding,
	/// rounded up to even).</summary>
	public override void MakePixelPerfect()
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		base.MakePixelPerfect();
		if (mType == Type.Tiled || (mType == Type.Sliced && sp.hasBorder)) return;
		int w = Mathf.RoundToInt(pixelSize * (sp.width + sp.paddingLeft + sp.paddingRight));
		int h = Mathf.RoundToInt(pixelSize * (sp.height + sp.paddingBottom + sp.paddingTop));
		width = w + (w & 1);
		height = h + (h & 1);
	}

	/// <summary>The sprite's pixel rectangle (y from the top of the texture) turned into UVs, the
	/// inner one less the borders.</summary>
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;
		UISpriteData sp = GetAtlasSprite();
		if (tex == null || sp == null) return;
		Rect outer = new Rect(sp.x, sp.y, sp.width, sp.height);
		Rect inner = new Rect(sp.x + sp.borderLeft, sp.y + sp.borderTop,
			sp.width - sp.borderLeft - sp.borderRight, sp.height - sp.borderTop - sp.borderBottom);
		int start = verts.size;
		Fill(verts, uvs, cols, NGUIMath.ConvertToTexCoords(outer, tex.width, tex.height), NGUIMath.ConvertToTexCoords(inner, tex.width, tex.height));
		if (onPostFill != null) onPostFill(this, start, verts, uvs, cols);
	}
}
