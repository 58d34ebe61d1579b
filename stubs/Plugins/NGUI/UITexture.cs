// Replacement for the NGUI library, written from the game's calls: UITexture, a widget showing a whole
// texture (set directly, or the main texture of its material).
using UnityEngine;

public class UITexture : UIBasicSprite
{
	/// <summary>Except when tiled, the widget takes the texture's size (rounded up to even).</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null || mType == Type.Tiled) return;
		width = tex.width + (tex.width & 1);
		height = tex.height + (tex.height & 1);
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;
		if (tex == null) return;
		Rect whole = new Rect(0f, 0f, 1f, 1f);
		int start = verts.size;
		Fill(verts, uvs, cols, whole, whole);
		if (onPostFill != null) onPostFill(this, start, verts, uvs, cols);
	}
}
