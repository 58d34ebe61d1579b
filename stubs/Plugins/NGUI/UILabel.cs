// Replacement for the NGUI library, written from the game's calls: UILabel, a text widget. It keeps
// its text and style settings; set to resize freely (or in height) it takes the size its text prints
// at (NGUIText's measure), at once when the text or style changes.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Crispness { Never, OnDesktop, Always }

	public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;

	[SerializeField] UIFont fontAsset;
	[SerializeField] string content = "";
	[SerializeField] int printSize = 16;
	[SerializeField] FontStyle printStyle = FontStyle.Normal;
	[SerializeField] NGUIText.Alignment align = NGUIText.Alignment.Automatic;
	[SerializeField] bool markup = true;
	[SerializeField] NGUIText.SymbolStyle symbols = NGUIText.SymbolStyle.Normal;
	[SerializeField] int lineLimit;
	[SerializeField] Overflow overflow = Overflow.ShrinkContent;
	[SerializeField] Effect effect = Effect.None;
	[SerializeField] Color effectTint = Color.black;
	[SerializeField] Vector2 effectOffset = Vector2.one;
	[SerializeField] bool gradient;
	[SerializeField] Color gradientHigh = Color.white;
	[SerializeField] Color gradientLow = new Color(0.7f, 0.7f, 0.7f);
	[SerializeField] int gapX, gapY;
	[SerializeField] bool floatGaps;
	[SerializeField] float floatGapX, floatGapY;

	/// <summary>Sets a setting and has the label work itself out again when it changed.</summary>
	void Change<T>(ref T field, T value)
	{
		if (EqualityComparer<T>.Default.Equals(field, value)) return;
		field = value;
		MarkAsChanged();
	}

	public string text { get { return content; } set { Change(ref content, value ?? ""); } }

	public UIFont bitmapFont
	{
		get { return fontAsset; }
		set { if (fontAsset != value) { RemoveFromPanel(); Change(ref fontAsset, value); } }
	}

	public override Material material { get { return fontAsset != null ? fontAsset.material : base.material; } }

	public int fontSize { get { return printSize; } set { Change(ref printSize, Mathf.Clamp(value, 0, 256)); } }
	public FontStyle fontStyle { get { return printStyle; } set { Change(ref printStyle, value); } }
	public NGUIText.Alignment alignment { get { return align; } set { Change(ref align, value); } }
	public bool supportEncoding { get { return markup; } set { Change(ref markup, value); } }
	public NGUIText.SymbolStyle symbolStyle { get { return symbols; } set { Change(ref symbols, value); } }
	public Overflow overflowMethod { get { return overflow; } set { Change(ref overflow, value); } }

	/// <summary>Most lines shown; 0 for no limit.</summary>
	public int maxLineCount { get { return lineLimit; } set { Change(ref lineLimit, Mathf.Max(value, 0)); } }

	public Effect effectStyle { get { return effect; } set { Change(ref effect, value); } }
	public Color effectColor { get { return effectTint; } set { Change(ref effectTint, value); } }
	public Vector2 effectDistance { get { return effectOffset; } set { Change(ref effectOffset, value); } }
	public bool applyGradient { get { return gradient; } set { Change(ref gradient, value); } }
	public Color gradientTop { get { return gradientHigh; } set { Change(ref gradientHigh, value); } }
	public Color gradientBottom { get { return gradientLow; } set { Change(ref gradientLow, value); } }
	public int spacingX { get { return gapX; } set { Change(ref gapX, value); } }
	public int spacingY { get { return gapY; } set { Change(ref gapY, value); } }
	public bool useFloatSpacing { get { return floatGaps; } set { Change(ref floatGaps, value); } }
	public float floatSpacingX { get { return floatGapX; } set { Change(ref floatGapX, value); } }
	public float floatSpacingY { get { return floatGapY; } set { Change(ref floatGapY, value); } }

	public override void MarkAsChanged()
	{
		base.MarkAsChanged();
		FitToText();
	}

	/// <summary>A label anchored on the sides it would resize stops resizing itself.</summary>
	protected override void OnAnchor()
	{
		if (overflow == Overflow.ResizeFreely && isFullyAnchored) overflow = Overflow.ShrinkContent;
		else if (overflow == Overflow.ResizeHeight && topAnchor.target && bottomAnchor.target) overflow = Overflow.ShrinkContent;
		base.OnAnchor();
	}

	/// <summary>Resizes the label to its printed text (width and height when resizing freely, wrapped
	/// at the width when resizing in height); sizes are rounded up to even.</summary>
	void FitToText()
	{
		if (overflow != Overflow.ResizeFreely && overflow != Overflow.ResizeHeight) return;
		Vector2 printed = Printed(overflow == Overflow.ResizeFreely ? 0f : mWidth);
		if (overflow == Overflow.ResizeFreely) mWidth = Even(Mathf.Max(minWidth, Mathf.RoundToInt(printed.x)));
		mHeight = Even(Mathf.Max(minHeight, Mathf.RoundToInt(printed.y)));
	}

	static int Even(int n) { return n + (n & 1); }

	/// <summary>The text's printed size with this label's font and settings.</summary>
	Vector2 Printed(float wrapWidth)
	{
		UIFont oldBitmap = NGUIText.bitmapFont;
		Font oldDynamic = NGUIText.dynamicFont;
		int oldSize = NGUIText.fontSize;
		float oldScale = NGUIText.fontScale;
		FontStyle oldStyle = NGUIText.fontStyle;

		int natural = fontAsset != null ? fontAsset.defaultSize : 16;
		int wanted = printSize > 0 ? printSize : natural;
		bool bitmap = fontAsset != null && !fontAsset.isDynamic && natural > 0;
		NGUIText.bitmapFont = fontAsset;
		NGUIText.dynamicFont = fontAsset != null ? fontAsset.dynamicFont : null;
		NGUIText.fontSize = bitmap ? natural : wanted;
		NGUIText.fontScale = bitmap ? (float)wanted / natural : 1f;
		NGUIText.fontStyle = printStyle;
		Vector2 size = NGUIText.Measure(content, wrapWidth, lineLimit,
			floatGaps ? floatGapX : gapX, floatGaps ? floatGapY : gapY, markup);

		NGUIText.bitmapFont = oldBitmap;
		NGUIText.dynamicFont = oldDynamic;
		NGUIText.fontSize = oldSize;
		NGUIText.fontScale = oldScale;
		NGUIText.fontStyle = oldStyle;
		return size;
	}
}
