/*
 * Holds one language's snapshot of a UILabel and its Transform: text, position, rotation, scale,
 * plus the label's font, effect, spacing, colour, pivot, size and depth settings. SaveData copies
 * the live label and transform into the fields, and SetData writes them back. Each part is skipped
 * when its target reference is null. Literal backslash-n and backslash-r sequences in the text
 * become real line breaks.
 */
using System;
using UnityEngine;


/// <summary>
/// UI语言包的文本数据设置
/// </summary>
[Serializable]
public class UILabelLocalizeData
{
    public int m_type;

    /// <summary>
    /// UILabel所在节点
    /// </summary>
    [HideInInspector]
    public Transform m_labelObject;

    /// <summary>
    /// UILabel控件
    /// </summary>
    [HideInInspector]
    public UILabel m_labelUI;

    /// <summary>
    /// 本地化文字
    /// </summary>
    public string m_localizeText = string.Empty;

    /// <summary>
    /// 本地坐标
    /// </summary>
    public Vector3 m_localPosition = Vector3.zero;

    /// <summary>
    /// 本地旋转
    /// </summary>
    public Vector3 m_localEuler = Vector3.zero;

    /// <summary>
    /// 本地缩放
    /// </summary>
    public Vector3 m_localScale = Vector3.one;

    /// <summary>
    /// 字体尺寸
    /// </summary>
    public int m_fontSize = 18;
    /// <summary>
    /// 字体样式
    /// </summary>
    public FontStyle m_fontStyle;

    public UILabel.Overflow m_overflow;

    public NGUIText.Alignment m_Alignment;

    public UILabel.Crispness m_keepCrispWhenShrunk = UILabel.Crispness.OnDesktop;

    public bool m_applyGradient = true;

    public Color m_gradientTop = Color.white;

    public Color m_GradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public UILabel.Effect m_EffectStyle;
    /// <summary>
    /// 效果颜色
    /// </summary>
    public Color m_EffectColor = Color.black;

    /// <summary>
    /// 效果距离
    /// </summary>
    public Vector2 m_EffectDistance = Vector2.one;

    public int m_SpacingX;

    public int m_SpacingY;

    public bool m_UseFloatSpacing;

    public float m_FloatSpacingX;

    public float m_FloatSpacingY;

    /// <summary>
    /// Private and without SerializeField, so Unity does not serialize this field or m_Symbols.
    /// After loading they hold their initializers until SaveLabel runs.
    /// </summary>
    bool m_Encoding = true;

    NGUIText.SymbolStyle m_Symbols = NGUIText.SymbolStyle.Normal;

    public int m_MaxLineCount;

    /// <summary>
    /// 图片颜色
    /// </summary>
    public Color m_colorTint = Color.white;

    //空间枢纽
    public UIWidget.Pivot m_pivot = UIWidget.Pivot.Center;

    public int m_depth;
    //空间比例
    public float m_aspectRatio = 1f;

    public UIWidget.AspectRatioSource m_keepAspectRatio;
    //UIWidget 长
    public int m_width = 100;
    //UIWidget 宽
    public int m_height = 100;

    /// <summary>
    /// References and text are stored first, then SaveData captures the label's current transform
    /// and settings, so a new slot starts as a copy of what the label shows now.
    /// </summary>
    public void InitData(int type, string labelText, Transform tranObj, UILabel labelUI)
    {
        m_type = type;
        // Replaces the two-character sequence backslash n with a newline, then backslash r with a
        // carriage return, so "A\\nB" becomes two lines.
        string lineString = labelText.Replace("\\n", "\n");
        lineString = lineString.Replace("\\r", "\r");

        m_localizeText = lineString;

        m_labelObject = tranObj;

        m_labelUI = labelUI;


        SaveData();
    }

    /// <summary>
    /// Writes straight to the label without touching m_localizeText, so a later SetData with
    /// non-empty stored text overwrites it.
    /// </summary>
    public void SetLabelText(string labelText)
    {
        if (m_labelUI != null)
        {
            m_labelUI.text = labelText;
        }
    }

    public void SetLocalizeText(string text)
    {
        string lineString = text.Replace("\\n", "\n");
        lineString = lineString.Replace("\\r", "\r");

        m_localizeText = lineString;
    }

    /// <summary>
    /// Applies the transform, then the label settings. Both steps return early when m_localizeText
    /// is empty, so a slot without text leaves the label's text, layout and position unchanged.
    /// </summary>
    public void SetData()
    {
        SetTransfrom();
        SetLabel();
    }

    public void SaveData()
    {
        SaveTransform();
        SaveLabel();
    }

    void SaveTransform()
    {
        if (m_labelObject == null)
        {
            return;
        }

        m_localPosition = m_labelObject.localPosition;
        m_localEuler = m_labelObject.localEulerAngles;
        m_localScale = m_labelObject.localScale;
    }
    /// <summary>
    /// Copies every display setting but not the text, which changes only through InitData or
    /// SetLocalizeText.
    /// </summary>
    void SaveLabel()
    {
        if (m_labelUI == null)
        {
            return;
        }

        m_fontSize = m_labelUI.fontSize;

        m_fontStyle = m_labelUI.fontStyle;

        m_overflow = m_labelUI.overflowMethod;

        m_Alignment = m_labelUI.alignment;

        m_keepCrispWhenShrunk = m_labelUI.keepCrispWhenShrunk;

        m_applyGradient = m_labelUI.applyGradient;
        m_gradientTop = m_labelUI.gradientTop;
        m_GradientBottom = m_labelUI.gradientBottom;

        m_EffectStyle = m_labelUI.effectStyle;

        m_EffectColor = m_labelUI.effectColor;

        m_EffectDistance = m_labelUI.effectDistance;

        m_UseFloatSpacing = m_labelUI.useFloatSpacing;

        m_FloatSpacingX = m_labelUI.floatSpacingX;

        m_FloatSpacingY = m_labelUI.floatSpacingY;

        m_SpacingX = m_labelUI.spacingX;

        m_SpacingY = m_labelUI.spacingY;

        m_MaxLineCount = m_labelUI.maxLineCount;

        m_Encoding = m_labelUI.supportEncoding;

        m_Symbols = m_labelUI.symbolStyle;

        m_colorTint = m_labelUI.color;

        m_pivot = m_labelUI.pivot;

        m_depth = m_labelUI.depth;

        m_aspectRatio = m_labelUI.aspectRatio;

        m_keepAspectRatio = m_labelUI.keepAspectRatio;

        m_width = m_labelUI.width;

        m_height = m_labelUI.height;
    }
    void SetTransfrom()
    {
        if (m_labelObject == null || string.IsNullOrEmpty(m_localizeText))
        {
            return;
        }

        m_labelObject.localPosition = m_localPosition;
        m_labelObject.localEulerAngles = m_localEuler;
        m_labelObject.localScale = m_localScale;
    }
    void SetLabel()
    {
        if (m_labelUI == null || string.IsNullOrEmpty(m_localizeText))
        {
            return;
        }

        // Conversion is repeated here so text typed with escape sequences directly into the
        // serialized field still gets line breaks. On already converted text it changes nothing.
        string lineString = m_localizeText.Replace("\\n", "\n");
        lineString = lineString.Replace("\\r", "\r");

        m_labelUI.text = lineString;

        m_labelUI.fontSize = m_fontSize;

        m_labelUI.fontStyle = m_fontStyle;

        m_labelUI.keepCrispWhenShrunk = m_keepCrispWhenShrunk;

        m_labelUI.overflowMethod = m_overflow;

        m_labelUI.alignment = m_Alignment;

        m_labelUI.applyGradient = m_applyGradient;
        m_labelUI.gradientTop = m_gradientTop;
        m_labelUI.gradientBottom = m_GradientBottom;

        m_labelUI.effectStyle = m_EffectStyle;

        m_labelUI.effectColor = m_EffectColor;

        m_labelUI.effectDistance = m_EffectDistance;

        m_labelUI.useFloatSpacing = m_UseFloatSpacing;

        m_labelUI.floatSpacingX = m_FloatSpacingX;

        m_labelUI.floatSpacingY = m_FloatSpacingY;

        m_labelUI.spacingX = m_SpacingX;

        m_labelUI.spacingY = m_SpacingY;

        m_labelUI.supportEncoding = m_Encoding;

        m_labelUI.symbolStyle = m_Symbols;

        m_labelUI.maxLineCount = m_MaxLineCount;

        m_labelUI.color = m_colorTint;

        m_labelUI.pivot = m_pivot;

        // A ratio of exactly 1, or 0.01 and below, is not applied and the label keeps its current
        // ratio. A saved 1.5 is applied, while a saved 1 or 0 is not.
        if (m_aspectRatio > 0.01f && m_aspectRatio != 1f)
        {
            m_labelUI.aspectRatio = m_aspectRatio;
        }

        m_labelUI.keepAspectRatio = m_keepAspectRatio;

        // Runs after the ratio settings are assigned, so the new width and height are applied with
        // them in place. Depth follows, and MarkAsChanged comes once every property is set.
        m_labelUI.SetDimensions(m_width, m_height);

        m_labelUI.depth = m_depth;

        m_labelUI.MarkAsChanged();
    }
}
