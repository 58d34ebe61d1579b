// Replacement for the NGUI library, written from the game's calls: UIDrawCall, one batch of a panel:
// the widgets in a row of its depth order that share material, texture and shader, and the render
// queue the panel gave the batch. Nothing is sent to a GPU.
using System.Collections.Generic;
using UnityEngine;

public class UIDrawCall
{
	/// <summary>How a panel limits what its widgets show (the game reads None, SoftClip and
	/// ConstrainButDontClip; TextureMask clips as SoftClip does).</summary>
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }

	public readonly List<UIWidget> widgets = new List<UIWidget>();
	public readonly Material baseMaterial;
	public readonly Texture mainTexture;
	public readonly Shader shader;

	public int renderQueue = 3000;

	public UIDrawCall(Material material, Texture texture, Shader shader)
	{
		baseMaterial = material;
		mainTexture = texture;
		this.shader = shader;
	}

	/// <summary>The queue the batch is drawn at.</summary>
	public int finalRenderQueue { get { return renderQueue; } }

	public bool Accepts(UIWidget w)
	{
		return w.material == baseMaterial && w.mainTexture == mainTexture && w.shader == shader;
	}
}
