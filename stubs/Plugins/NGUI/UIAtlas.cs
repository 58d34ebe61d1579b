// Replacement for the NGUI library, written from the game's calls: UIAtlas, one texture (through its
// material) holding many sprites, found by name. An atlas may instead stand for another one (its
// replacement, e.g. the same art in another language): then everything is read from that one.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material ownMaterial;
	[SerializeField] List<UISpriteData> sprites = new List<UISpriteData>();
	[SerializeField] float unitsPerPixel = 1f;
	[SerializeField] UIAtlas standsFor;

	[System.NonSerialized] Dictionary<string, UISpriteData> byName;

	/// <summary>The material the sprites are drawn with (the replacement's when there is one).</summary>
	public Material spriteMaterial { get { return standsFor != null ? standsFor.spriteMaterial : ownMaterial; } }

	/// <summary>This atlas's own material, whatever it stands for (what the loader sets).</summary>
	public Material read_material
	{
		get { return ownMaterial; }
		set { ownMaterial = value; }
	}

	public bool premultipliedAlpha
	{
		get
		{
			Material m = spriteMaterial;
			return m != null && m.shader != null && m.shader.name.Contains("Premultiplied");
		}
	}

	public List<UISpriteData> spriteList
	{
		get { return standsFor != null ? standsFor.spriteList : sprites; }
	}

	public float pixelSize { get { return standsFor != null ? standsFor.pixelSize : unitsPerPixel; } }

	/// <summary>The atlas this one stands for. Changing it has the sprites using this atlas look
	/// their sprites up again.</summary>
	public UIAtlas replacement
	{
		get { return standsFor; }
		set
		{
			if (value == this) value = null;
			if (standsFor == value) return;
			standsFor = value;
			foreach (UISprite sp in NGUITools.FindActive<UISprite>())
				if (Leads(sp.atlas)) sp.AtlasChanged();
		}
	}

	/// <summary>True when 'other' is this atlas or stands for it, directly or through others.</summary>
	bool Leads(UIAtlas other)
	{
		for (UIAtlas a = other; a != null; a = a.standsFor)
			if (a == this) return true;
		return false;
	}

	public UISpriteData GetSprite(string name)
	{
		if (standsFor != null) return standsFor.GetSprite(name);
		if (string.IsNullOrEmpty(name)) return null;
		UISpriteData found;
		if (byName != null && byName.TryGetValue(name, out found)) return found;
		MarkSpriteListAsChanged();   // the list may have changed since it was indexed
		return byName.TryGetValue(name, out found) ? found : null;
	}

	/// <summary>Indexes the sprite list again after it was filled or changed.</summary>
	public void MarkSpriteListAsChanged()
	{
		byName = new Dictionary<string, UISpriteData>();
		foreach (UISpriteData s in sprites)
			if (s != null && s.name != null && !byName.ContainsKey(s.name)) byName[s.name] = s;
	}
}
