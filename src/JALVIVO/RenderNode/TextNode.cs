/*
 * Text layout nodes and their init payloads. TextNode measures its string from the font's glyph
 * metrics and takes its height from the font size. It places itself on a line the same way the
 * other nodes do and queues one text request. While d_bMouseEnter is set, it instead asks the
 * owner for per-element pieces and queues each one in the owner's hover colour. The font falls
 * back from the node's own font, to the owner's font, to a default font.
 */
using UnityEngine;
using System.Collections.Generic;
using JALVIVO;
namespace JALVIVO.RenderNode
{
    /// <summary>
    /// If a caller never sets fontSize, it is 24.
    /// </summary>
    public class sInitTextData
    {
        public string text;
        public Color color;
        public UIFont font;
        public bool bUnderline;
        public bool bGlint;
        public int fontSize = 24;
        public sInitTextData(string txt)
        {
            text = txt;
        }
    }

    /// <summary>
    /// Adds appendText, which HyperlinkNode stores as its link payload.
    /// </summary>
    public class sInitHyerlinkData : sInitTextData
    {
        public string appendText;
        public sInitHyerlinkData(string txt)
            : base(txt)
        {
        }
    }

    public class TextNode : NodeBase
    {
        private const string NodeType = "TextNode";
        protected string d_text;
        protected Color d_textColor;
        protected UIFont d_pFont;
        protected bool d_bUnderline;
        protected int d_fontSize;
        //删除线
        protected bool d_bStrike;
        protected bool d_bMouseEnter;

        public TextNode()
        {
        }

        #region Node Members
        public override string getType()
        {
            return NodeType;
        }

        public override void init(object obj)
        {
            // There is no null check, so obj must be an sInitTextData.
            sInitTextData initData = (sInitTextData)obj;
            d_text = initData.text;
            d_textColor = initData.color;
            d_pFont = initData.font;
            d_bUnderline = initData.bUnderline;
            d_bGlint = initData.bGlint;
            d_fontSize = initData.fontSize;
        }

        public override string getAppend()
        {
            return string.Empty;
        }

        /// <summary>
        /// Height is simply the font size in pixels; getHeight then raises it to the owner's
        /// minimum line height.
        /// </summary>
        public override float getHeightImp()
        {
            UIFont font = getFont();
            return (float)getFontSize();
        }

        public override float getWidth()
        {
            UIFont font = getFont();
            return CalculateTextLength();
        }

        /// <summary>
        /// The owner's font is looked up again on each call, but the default font is stored in
        /// d_pFont. Once it is stored, later calls return it even if the owner has gained a font.
        /// </summary>
        UIFont getFont()
        {
            if (d_pFont != null)
            {
                return d_pFont;
            }
            if (owner != null && owner.bitmapFont != null)
            {
                return owner.bitmapFont;
            }
            
            d_pFont = Fonts.GetDefaultFont();
            return d_pFont;
        }

        /// <summary>
        /// A size of 0 or less falls back to the owner's label size, or to 24 when there is no
        /// owner.
        /// </summary>
        protected virtual int getFontSize()
        {
            if (d_fontSize > 0)
            {
                return d_fontSize;
            }
            return owner != null ? owner.labelFontSize : 24;
        }

        protected virtual UILabel.Effect getFontEffect()
        {
            return owner != null ? owner.labelEffect : UILabel.Effect.None;
        }

        protected virtual Color getTextColour()
        {
            return d_textColor;
        }

        protected virtual bool isUnderLine()
        {
            return d_bUnderline;
        }

        /// <summary>
        /// 检查接口是否是超连接
        /// </summary>
        /// <returns></returns>
        public virtual bool IsHyText()
        {
            return false;
        }

        #endregion Node Members

        public override void render(RenderCache cache, ref float x, ref uint yline, float zOffset, List<Vector2> vLineSize, Rect targetRect, Rect cliptRect, HorzFormatting xFormatting, float offsetX, float offsetY)
        {
            float width = getWidth();

            float height = getHeight();

            float maxWidth = targetRect.width;

            if (x + width > maxWidth)
            {
                x = 0;
                ++yline;
            }

            float hspace = AlignedFormatting(xFormatting, maxWidth, vLineSize[(int)yline].x);

            float y = offsetY;

            for (int i = 0; i < yline; ++i)
                y += vLineSize[i].y;

            y += vLineSize[(int)yline].y - height;
            Rect r = new Rect(x + offsetX + hspace, y, width, height);
            Color c = getTextColour();
            // The hover path draws each piece the owner returns for this node, so parts of the
            // text can be coloured on their own.
            if (d_bMouseEnter)
            {
                TempElementList.Clear();
                owner.GetText(this, TempElementList);
                for (int i = 0; i < TempElementList.Count; i++)
                {
                    Rect renderRect = TempElementList[i].element.rect;
                    renderRect.x += r.xMin;
                    // Piece rects are relative to the node. This puts the piece's bottom at the
                    // node's bottom raised by its own yMin; for r.yMax 50, height 20 and yMin 0 it
                    // gives y = 30.
                    renderRect.y = r.yMax - renderRect.height - TempElementList[i].element.rect.yMin;
                    
                    UIFont font = getFont();
                    cache.cacheText(this, TempElementList[i].text, font, d_fontSize, renderRect, owner.d_mouseEnterColour, isUnderLine(), d_bStrike, d_bGlint);
                }
                TempElementList.Clear();
            }
            else
            {
                UIFont font = getFont();
                // Hyperlink nodes also pass the append text, so RenderCache binds the label to
                // this node for mouse events.
                if (IsHyText())
                    cache.cacheHyText(this, d_text, getAppend(), font, d_fontSize, r, c, isUnderLine(), d_bStrike, d_bGlint);
                else
                    cache.cacheText(this, d_text, font, d_fontSize, r, c, isUnderLine(), d_bStrike, d_bGlint);
            }

            x = x + width;

            if (d_bNewLine)
            {
                x = 0;
                ++yline;
            }
 
        }

        /// <summary>
        /// Adds up each glyph's bearing plus the previous glyph's width, then the last glyph's
        /// width and 1.5, minus the first character's bearing. Two glyphs with bearing 1 and width
        /// 10 give x = 12, then 12 + 10 + 1.5 = 23.5, minus 1 = 22.5. Characters without a glyph
        /// are skipped, and empty text gives 1.5.
        /// </summary>
        private float CalculateTextLength()
        {

            TextElement ret = new TextElement();
            ret.x = 0;
            ret.y=0;
            uint i;
            string display = GetShowText();
            for (i = 0; i <display.Length; i++)
            {
                char ch = display[(int)i];

                UIFont.Glyph glyph = getFont().glyphs.Find(ch);

                if (glyph != null)
                {
                    ret.x += ret.y + glyph.metrics.horizBearingX;
                    ret.y = glyph.metrics.width;
                }
            }

            float textWidth = 0;

            if (ret.x > 0)
                textWidth += ret.x + ret.y+ 1.5f;
            else
                textWidth += ret.y + 1.5f;

            // The bearing is taken from the raw d_text[0], not from the display text, so a leading
            // '\n' uses that character's glyph if the font has one.
            if (textWidth > 0.0f && d_text.Length > 0)
            {

                UIFont.Glyph glyph = getFont().glyphs.Find(d_text[0]);
                if (glyph != null)
                {
                    ret.x = glyph.metrics.horizBearingX;
                    textWidth -= ret.x;
                }

            }
           
                            
            return textWidth;
        }

        private string GetShowText()
        {
            // A leading newline is shown as a space, so "\nabc" is measured and shown as " abc".
            if (d_text.StartsWith("\n") && !d_text.StartsWith(" "))
            { return " " + d_text.Substring(1); }
            return d_text;
        }

        public override string getShowText()
        {
            return GetShowText();
        }

        //根据超链接字符串匹配
        private static List<TextElement> TempElementList = new List<TextElement>();

       

        #region IPoolable

        /// <summary>
        /// Restores the defaults, with font size 24, so a pooled node behaves like a new one.
        /// </summary>
        public override void Release()
        {
            base.Release();
            d_text = null;
            d_textColor = Color.white;
            d_pFont = null;
            d_bUnderline = false;
            d_bGlint = false;
            d_fontSize =24;
        }

        #endregion
    }
}
