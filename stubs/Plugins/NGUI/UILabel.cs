// Replacement for the NGUI library, written from the game's calls: UILabel, a text widget. It keeps its
// text and style, and works out its wrapped text and printed size (NGUIText's per-character estimate)
// for its overflow mode: shrink, clamp, resize freely or resize height.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Crispness { Never, OnDesktop, Always }

	public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;

	[HideInInspector][SerializeField] Font mTrueTypeFont;
	[HideInInspector][SerializeField] UIFont mFont;
	[HideInInspector][SerializeField] string mText = "";
	[HideInInspector][SerializeField] int mFontSize = 16;
	[HideInInspector][SerializeField] FontStyle mFontStyle = FontStyle.Normal;
	[HideInInspector][SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[HideInInspector][SerializeField] bool mEncoding = true;
	[HideInInspector][SerializeField] int mMaxLineCount = 0;
	[HideInInspector][SerializeField] Effect mEffectStyle = Effect.None;
	[HideInInspector][SerializeField] Color mEffectColor = Color.black;
	[HideInInspector][SerializeField] NGUIText.SymbolStyle mSymbols = NGUIText.SymbolStyle.Normal;
	[HideInInspector][SerializeField] Vector2 mEffectDistance = Vector2.one;
	[HideInInspector][SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[HideInInspector][SerializeField] bool mApplyGradient = false;
	[HideInInspector][SerializeField] Color mGradientTop = Color.white;
	[HideInInspector][SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
	[HideInInspector][SerializeField] int mSpacingX = 0;
	[HideInInspector][SerializeField] int mSpacingY = 0;
	[HideInInspector][SerializeField] bool mUseFloatSpacing = false;
	[HideInInspector][SerializeField] float mFloatSpacingX = 0;
	[HideInInspector][SerializeField] float mFloatSpacingY = 0;

	[System.NonSerialized] bool mShouldBeProcessed = true;
	[System.NonSerialized] string mProcessedText = null;
	[System.NonSerialized] int mPrintedSize = 0;
	[System.NonSerialized] Vector2 mCalculatedSize = Vector2.zero;
	[System.NonSerialized] float mScale = 1f;

	bool shouldBeProcessed
	{
		get { return mShouldBeProcessed; }
		set
		{
			if (value)
			{
				mChanged = true;
				mShouldBeProcessed = true;
			}
			else mShouldBeProcessed = false;
		}
	}

	public override bool isAnchoredHorizontally { get { return base.isAnchoredHorizontally || mOverflow == Overflow.ResizeFreely; } }
	public override bool isAnchoredVertically { get { return base.isAnchoredVertically || mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight; } }

	public override Material material
	{
		get
		{
			if (mFont != null) return mFont.material;
			return base.material;
		}
		set { base.material = value; }
	}

	public override Texture mainTexture
	{
		get
		{
			if (mFont != null) return mFont.texture;
			if (mTrueTypeFont != null) return mTrueTypeFont.material != null ? mTrueTypeFont.material.mainTexture : null;
			return base.mainTexture;
		}
		set { base.mainTexture = value; }
	}

	public UIFont bitmapFont
	{
		get { return mFont; }
		set
		{
			if (mFont != value)
			{
				RemoveFromPanel();
				mFont = value;
				mTrueTypeFont = null;
				MarkAsChanged();
			}
		}
	}

	public UIFont font { get { return bitmapFont; } set { bitmapFont = value; } }

	public Font trueTypeFont
	{
		get
		{
			if (mTrueTypeFont != null) return mTrueTypeFont;
			return (mFont != null ? mFont.dynamicFont : null);
		}
		set
		{
			if (mTrueTypeFont != value)
			{
				RemoveFromPanel();
				mTrueTypeFont = value;
				mFont = null;
				MarkAsChanged();
			}
		}
	}

	public Object ambigiousFont
	{
		get { return (mFont != null) ? (Object)mFont : (Object)mTrueTypeFont; }
		set
		{
			UIFont bf = value as UIFont;
			if (bf != null) bitmapFont = bf;
			else trueTypeFont = value as Font;
		}
	}

	public string text
	{
		get { return mText; }
		set
		{
			if (mText == value) return;
			if (string.IsNullOrEmpty(value))
			{
				if (!string.IsNullOrEmpty(mText))
				{
					mText = "";
					MarkAsChanged();
				}
			}
			else if (mText != value)
			{
				mText = value;
				MarkAsChanged();
			}
			ProcessAndRequest();
			if (autoResizeBoxCollider) ResizeCollider();
		}
	}

	public int defaultFontSize { get { return (trueTypeFont != null) ? mFontSize : (mFont != null ? mFont.defaultSize : 16); } }

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			value = Mathf.Clamp(value, 0, 256);
			if (mFontSize != value)
			{
				mFontSize = value;
				shouldBeProcessed = true;
				ProcessAndRequest();
			}
		}
	}

	public FontStyle fontStyle
	{
		get { return mFontStyle; }
		set { if (mFontStyle != value) { mFontStyle = value; shouldBeProcessed = true; ProcessAndRequest(); } }
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set { if (mAlignment != value) { mAlignment = value; shouldBeProcessed = true; ProcessAndRequest(); } }
	}

	public bool applyGradient
	{
		get { return mApplyGradient; }
		set { if (mApplyGradient != value) { mApplyGradient = value; MarkAsChanged(); } }
	}

	public Color gradientTop
	{
		get { return mGradientTop; }
		set { if (mGradientTop != value) { mGradientTop = value; if (mApplyGradient) MarkAsChanged(); } }
	}

	public Color gradientBottom
	{
		get { return mGradientBottom; }
		set { if (mGradientBottom != value) { mGradientBottom = value; if (mApplyGradient) MarkAsChanged(); } }
	}

	public int spacingX
	{
		get { return mSpacingX; }
		set { if (mSpacingX != value) { mSpacingX = value; MarkAsChanged(); } }
	}

	public int spacingY
	{
		get { return mSpacingY; }
		set { if (mSpacingY != value) { mSpacingY = value; MarkAsChanged(); } }
	}

	public bool useFloatSpacing
	{
		get { return mUseFloatSpacing; }
		set { if (mUseFloatSpacing != value) { mUseFloatSpacing = value; shouldBeProcessed = true; } }
	}

	public float floatSpacingX
	{
		get { return mFloatSpacingX; }
		set { if (!Mathf.Approximately(mFloatSpacingX, value)) { mFloatSpacingX = value; MarkAsChanged(); } }
	}

	public float floatSpacingY
	{
		get { return mFloatSpacingY; }
		set { if (!Mathf.Approximately(mFloatSpacingY, value)) { mFloatSpacingY = value; MarkAsChanged(); } }
	}

	public float effectiveSpacingY { get { return mUseFloatSpacing ? mFloatSpacingY : mSpacingY; } }
	public float effectiveSpacingX { get { return mUseFloatSpacing ? mFloatSpacingX : mSpacingX; } }

	public bool supportEncoding
	{
		get { return mEncoding; }
		set { if (mEncoding != value) { mEncoding = value; shouldBeProcessed = true; } }
	}

	public NGUIText.SymbolStyle symbolStyle
	{
		get { return mSymbols; }
		set { if (mSymbols != value) { mSymbols = value; shouldBeProcessed = true; } }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { if (mOverflow != value) { mOverflow = value; shouldBeProcessed = true; } }
	}

	public bool multiLine
	{
		get { return mMaxLineCount != 1; }
		set { if ((mMaxLineCount != 1) != value) { mMaxLineCount = (value ? 0 : 1); shouldBeProcessed = true; } }
	}

	/// <summary>Most lines shown; 0 for no limit.</summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set
		{
			if (mMaxLineCount != value)
			{
				mMaxLineCount = Mathf.Max(value, 0);
				shouldBeProcessed = true;
				if (overflowMethod == Overflow.ShrinkContent) MakePixelPerfect();
			}
		}
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { if (mEffectStyle != value) { mEffectStyle = value; shouldBeProcessed = true; } }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { if (mEffectColor != value) { mEffectColor = value; if (mEffectStyle != Effect.None) shouldBeProcessed = true; } }
	}

	public Vector2 effectDistance
	{
		get { return mEffectDistance; }
		set { if (mEffectDistance != value) { mEffectDistance = value; shouldBeProcessed = true; } }
	}

	/// <summary>The text as shown: wrapped into lines and cut to what fits.</summary>
	public string processedText
	{
		get
		{
			if (mShouldBeProcessed) ProcessText();
			return mProcessedText;
		}
	}

	public Vector2 printedSize
	{
		get
		{
			if (shouldBeProcessed) ProcessText();
			return mCalculatedSize;
		}
	}

	public override Vector2 localSize
	{
		get
		{
			if (shouldBeProcessed) ProcessText();
			return base.localSize;
		}
	}

	public override Vector3[] localCorners
	{
		get
		{
			if (shouldBeProcessed) ProcessText();
			return base.localCorners;
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			if (shouldBeProcessed) ProcessText();
			return base.worldCorners;
		}
	}

	public override Vector4 drawingDimensions
	{
		get
		{
			if (shouldBeProcessed) ProcessText();
			return base.drawingDimensions;
		}
	}

	public override void MarkAsChanged()
	{
		shouldBeProcessed = true;
		base.MarkAsChanged();
	}

	void ProcessAndRequest() { ProcessText(); }

	protected override void OnInit()
	{
		base.OnInit();
		shouldBeProcessed = true;
	}

	protected override void OnStart()
	{
		base.OnStart();
		ProcessText();
	}

	protected override void OnAnchor()
	{
		if (mOverflow == Overflow.ResizeFreely)
		{
			if (isFullyAnchored) mOverflow = Overflow.ShrinkContent;
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			if (topAnchor.target != null && bottomAnchor.target != null) mOverflow = Overflow.ShrinkContent;
		}
		base.OnAnchor();
	}

	public void ProcessText() { ProcessText(false, true); }

	/// <summary>Wraps the text for the label's size and overflow mode, and resizes the label when its
	/// mode says so.</summary>
	void ProcessText(bool legacyMode, bool full)
	{
		mChanged = true;
		mShouldBeProcessed = false;
		float regionX = mDrawRegion.z - mDrawRegion.x;
		float regionY = mDrawRegion.w - mDrawRegion.y;

		NGUIText.rectWidth = legacyMode ? (mOverflow == Overflow.ResizeFreely ? 1000000 : mWidth) : mWidth;
		NGUIText.rectHeight = legacyMode ? (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight ? 1000000 : mHeight) : mHeight;
		NGUIText.regionWidth = (regionX != 1f) ? Mathf.RoundToInt(NGUIText.rectWidth * regionX) : NGUIText.rectWidth;
		NGUIText.regionHeight = (regionY != 1f) ? Mathf.RoundToInt(NGUIText.rectHeight * regionY) : NGUIText.rectHeight;

		mPrintedSize = Mathf.Abs(legacyMode ? Mathf.RoundToInt(cachedTransform.localScale.x) : defaultFontSize);
		if (mFontSize > 0 && (trueTypeFont != null || mFont == null || mFont.isDynamic)) mPrintedSize = mFontSize;
		mScale = 1f;

		if (NGUIText.regionWidth < 1 || NGUIText.regionHeight < 0)
		{
			mProcessedText = "";
			return;
		}

		if (mOverflow == Overflow.ResizeFreely)
		{
			NGUIText.rectWidth = 1000000;
			NGUIText.regionWidth = 1000000;
		}
		if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight)
		{
			NGUIText.rectHeight = 1000000;
			NGUIText.regionHeight = 1000000;
		}

		if (mPrintedSize > 0)
		{
			for (int ps = mPrintedSize; ps > 0; --ps)
			{
				mScale = (float)ps / mPrintedSize;
				UpdateNGUIText(ps);
				bool fits = NGUIText.WrapText(mText, out mProcessedText, true);
				if (mOverflow == Overflow.ShrinkContent && !fits && ps > 1) continue;
				if (mOverflow == Overflow.ResizeFreely)
				{
					mCalculatedSize = NGUIText.CalculatePrintedSize(mProcessedText);
					mWidth = Mathf.Max(minWidth, Mathf.RoundToInt(mCalculatedSize.x));
					if (regionX != 1f) mWidth = Mathf.RoundToInt(mWidth / regionX);
					mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mCalculatedSize.y));
					if (regionY != 1f) mHeight = Mathf.RoundToInt(mHeight / regionY);
					if ((mWidth & 1) == 1) ++mWidth;
					if ((mHeight & 1) == 1) ++mHeight;
				}
				else if (mOverflow == Overflow.ResizeHeight)
				{
					mCalculatedSize = NGUIText.CalculatePrintedSize(mProcessedText);
					mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mCalculatedSize.y));
					if (regionY != 1f) mHeight = Mathf.RoundToInt(mHeight / regionY);
					if ((mHeight & 1) == 1) ++mHeight;
				}
				else
				{
					mCalculatedSize = NGUIText.CalculatePrintedSize(mProcessedText);
				}
				if (legacyMode)
				{
					width = Mathf.RoundToInt(mCalculatedSize.x);
					height = Mathf.RoundToInt(mCalculatedSize.y);
					cachedTransform.localScale = Vector3.one;
				}
				break;
			}
		}
		else
		{
			cachedTransform.localScale = Vector3.one;
			mProcessedText = "";
			mScale = 1f;
		}

		if (full)
		{
			NGUIText.bitmapFont = null;
			NGUIText.dynamicFont = null;
		}
	}

	/// <summary>Sizes the label to its text (for the modes that do not size it themselves).</summary>
	public override void MakePixelPerfect()
	{
		if (ambigiousFont != null || mText != null)
		{
			Vector3 pos = cachedTransform.localPosition;
			pos.x = Mathf.RoundToInt(pos.x);
			pos.y = Mathf.RoundToInt(pos.y);
			pos.z = Mathf.RoundToInt(pos.z);
			cachedTransform.localPosition = pos;
			cachedTransform.localScale = Vector3.one;
			if (mOverflow == Overflow.ResizeFreely)
			{
				AssumeNaturalSize();
			}
			else
			{
				int w = width;
				int h = height;
				Overflow over = mOverflow;
				if (over != Overflow.ResizeHeight) mWidth = 100000;
				mHeight = 100000;
				mOverflow = Overflow.ShrinkContent;
				ProcessText(false, true);
				mOverflow = over;
				int minX = Mathf.RoundToInt(mCalculatedSize.x);
				int minY = Mathf.RoundToInt(mCalculatedSize.y);
				minX = Mathf.Max(minX, base.minWidth);
				minY = Mathf.Max(minY, base.minHeight);
				if ((minX & 1) == 1) ++minX;
				if ((minY & 1) == 1) ++minY;
				mWidth = Mathf.Max(w, minX);
				mHeight = Mathf.Max(h, minY);
				MarkAsChanged();
			}
		}
		else base.MakePixelPerfect();
	}

	/// <summary>Makes the label exactly as large as its one-line text.</summary>
	public void AssumeNaturalSize()
	{
		mWidth = 100000;
		mHeight = 100000;
		ProcessText(true, true);
		mWidth = Mathf.Max(base.minWidth, Mathf.RoundToInt(mCalculatedSize.x));
		mHeight = Mathf.Max(base.minHeight, Mathf.RoundToInt(mCalculatedSize.y));
		if ((mWidth & 1) == 1) ++mWidth;
		if ((mHeight & 1) == 1) ++mHeight;
		MarkAsChanged();
	}

	/// <summary>Wraps text as this label would; false when it does not all fit.</summary>
	public bool Wrap(string text, out string final) { return Wrap(text, out final, 1000000); }

	public bool Wrap(string text, out string final, int height)
	{
		UpdateNGUIText();
		NGUIText.rectHeight = height;
		NGUIText.regionHeight = height;
		bool retVal = NGUIText.WrapText(text, out final);
		NGUIText.bitmapFont = null;
		NGUIText.dynamicFont = null;
		return retVal;
	}

	public void UpdateNGUIText() { UpdateNGUIText(defaultFontSize); }

	void UpdateNGUIText(int size)
	{
		Font ttf = trueTypeFont;
		NGUIText.fontSize = mFontSize > 0 ? size : defaultFontSize;
		NGUIText.fontStyle = mFontStyle;
		NGUIText.rectWidth = mWidth;
		NGUIText.rectHeight = mHeight;
		NGUIText.regionWidth = Mathf.RoundToInt(mWidth * (mDrawRegion.z - mDrawRegion.x));
		NGUIText.regionHeight = Mathf.RoundToInt(mHeight * (mDrawRegion.w - mDrawRegion.y));
		NGUIText.gradient = mApplyGradient;
		NGUIText.encoding = mEncoding;
		NGUIText.symbolStyle = mSymbols;
		NGUIText.maxLines = mMaxLineCount;
		NGUIText.spacingX = effectiveSpacingX;
		NGUIText.spacingY = effectiveSpacingY;
		NGUIText.fontScale = 1f;
		NGUIText.bitmapFont = mFont;
		NGUIText.dynamicFont = ttf;
		if (mFont != null && !mFont.isDynamic && mFont.defaultSize > 0 && mFontSize > 0)
			NGUIText.fontScale = (float)NGUIText.fontSize / mFont.defaultSize;
		if (mOverflow == Overflow.ResizeFreely) { NGUIText.rectWidth = 1000000; NGUIText.regionWidth = 1000000; }
		if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) { NGUIText.rectHeight = 1000000; NGUIText.regionHeight = 1000000; }
		NGUIText.alignment = (mAlignment == NGUIText.Alignment.Automatic)
			? (pivot == Pivot.Left || pivot == Pivot.TopLeft || pivot == Pivot.BottomLeft ? NGUIText.Alignment.Left
				: pivot == Pivot.Right || pivot == Pivot.TopRight || pivot == Pivot.BottomRight ? NGUIText.Alignment.Right : NGUIText.Alignment.Center)
			: mAlignment;
		NGUIText.Update();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (mShouldBeProcessed) ProcessText();
	}
}
