// Replacement for the NGUI library, written from the game's calls: UIAtlas, a texture holding many
// sprites (their list, looked up by name), or a pointer to another atlas (replacement).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[HideInInspector][SerializeField] Material material;
	[HideInInspector][SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[HideInInspector][SerializeField] float mPixelSize = 1f;
	[HideInInspector][SerializeField] UIAtlas mReplacement;

	[System.NonSerialized] Dictionary<string, int> mSpriteIndices = new Dictionary<string, int>();
	[System.NonSerialized] int mPMA = -1;

	/// <summary>The atlas's material; on a replacing atlas, the one it points at.</summary>
	public Material spriteMaterial
	{
		get { return (mReplacement != null) ? mReplacement.spriteMaterial : material; }
		set
		{
			if (mReplacement != null) mReplacement.spriteMaterial = value;
			else if (material != value)
			{
				material = value;
				mPMA = -1;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Sets this atlas's own material (the loader's path), whatever it points at.</summary>
	public Material read_material
	{
		get { return material; }
		set { material = value; mPMA = -1; }
	}

	public bool premultipliedAlpha
	{
		get
		{
			if (mReplacement != null) return mReplacement.premultipliedAlpha;
			if (mPMA == -1)
			{
				Material mat = spriteMaterial;
				mPMA = (mat != null && mat.shader != null && mat.shader.name.Contains("Premultiplied")) ? 1 : 0;
			}
			return mPMA == 1;
		}
	}

	public List<UISpriteData> spriteList
	{
		get { return (mReplacement != null) ? mReplacement.spriteList : mSprites; }
		set
		{
			if (mReplacement != null) mReplacement.spriteList = value;
			else mSprites = value;
			MarkSpriteListAsChanged();
		}
	}

	public Texture texture
	{
		get { return (mReplacement != null) ? mReplacement.texture : (material != null ? material.mainTexture : null); }
	}

	public float pixelSize
	{
		get { return (mReplacement != null) ? mReplacement.pixelSize : mPixelSize; }
		set
		{
			if (mReplacement != null) mReplacement.pixelSize = value;
			else
			{
				float val = Mathf.Clamp(value, 0.25f, 4f);
				if (mPixelSize != val)
				{
					mPixelSize = val;
					MarkAsChanged();
				}
			}
		}
	}

	/// <summary>Another atlas this one stands for: everything is read from it.</summary>
	public UIAtlas replacement
	{
		get { return mReplacement; }
		set
		{
			UIAtlas rep = value;
			if (rep == this) rep = null;
			if (mReplacement != rep)
			{
				if (rep != null && rep.replacement == this) rep.replacement = null;
				mReplacement = rep;
				MarkAsChanged();
			}
		}
	}

	public UISpriteData GetSprite(string name)
	{
		if (mReplacement != null) return mReplacement.GetSprite(name);
		if (string.IsNullOrEmpty(name)) return null;
		if (mSpriteIndices.Count == 0 && mSprites.Count > 0) MarkSpriteListAsChanged();
		int index;
		if (mSpriteIndices.TryGetValue(name, out index))
		{
			if (index > -1 && index < mSprites.Count && mSprites[index].name == name) return mSprites[index];
			MarkSpriteListAsChanged();
			return mSpriteIndices.TryGetValue(name, out index) ? mSprites[index] : null;
		}
		for (int i = 0; i < mSprites.Count; ++i)
		{
			UISpriteData s = mSprites[i];
			if (s.name == name)
			{
				mSpriteIndices[name] = i;
				return s;
			}
		}
		return null;
	}

	/// <summary>Rebuilds the name index after the sprite list changed.</summary>
	public void MarkSpriteListAsChanged()
	{
		mSpriteIndices.Clear();
		for (int i = 0; i < mSprites.Count; ++i)
			if (mSprites[i] != null && !mSpriteIndices.ContainsKey(mSprites[i].name)) mSpriteIndices[mSprites[i].name] = i;
	}

	public BetterList<string> GetListOfSprites()
	{
		if (mReplacement != null) return mReplacement.GetListOfSprites();
		BetterList<string> list = new BetterList<string>();
		for (int i = 0; i < mSprites.Count; ++i)
		{
			UISpriteData s = mSprites[i];
			if (s != null && !string.IsNullOrEmpty(s.name)) list.Add(s.name);
		}
		return list;
	}

	/// <summary>Tells every sprite and bitmap font using this atlas to refresh.</summary>
	public void MarkAsChanged()
	{
		UISprite[] list = NGUITools.FindActive<UISprite>();
		for (int i = 0; i < list.Length; ++i)
		{
			UISprite sp = list[i];
			if (References(sp.atlas))
			{
				UIAtlas atl = sp.atlas;
				sp.atlas = null;
				sp.atlas = atl;
			}
		}
		UIFont[] fonts = NGUITools.FindActive<UIFont>();
		for (int i = 0; i < fonts.Length; ++i)
			if (References(fonts[i].atlas)) fonts[i].MarkAsChanged();
	}

	public bool References(UIAtlas atlas)
	{
		if (atlas == null) return false;
		if (atlas == this) return true;
		return (mReplacement != null) ? mReplacement.References(atlas) : false;
	}
}
