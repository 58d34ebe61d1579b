using System.Collections.Generic;
using UnityEngine;

namespace JALVIVO
{
    /// <summary>
    /// Per dynamic font, the measured width of each character at each size and style, so a text's
    /// extent is not measured again character by character.
    /// </summary>
    public static class NGUIFontCache
    {
        public class FontCache
        {
            Dictionary<long, float> mWidths = new Dictionary<long, float>();

            public float GetWidth(Font ttf, char ch, int fontSize, FontStyle style)
            {
                long key = ((long)ch << 32) | ((long)(fontSize & 0xFFFFFF) << 8) | (long)((int)style & 0xFF);
                float width;
                if (mWidths.TryGetValue(key, out width))
                {
                    return width;
                }
                // Measured the way the labels measure: NGUIText's settings are set for this font
                // and size, then put back.
                UIFont oldBitmap = NGUIText.bitmapFont;
                Font oldDynamic = NGUIText.dynamicFont;
                int oldSize = NGUIText.fontSize;
                float oldScale = NGUIText.fontScale;
                FontStyle oldStyle = NGUIText.fontStyle;
                NGUIText.bitmapFont = null;
                NGUIText.dynamicFont = ttf;
                NGUIText.fontSize = fontSize;
                NGUIText.fontScale = 1f;
                NGUIText.fontStyle = style;
                width = NGUIText.GetGlyphWidth(ch, 0);
                NGUIText.bitmapFont = oldBitmap;
                NGUIText.dynamicFont = oldDynamic;
                NGUIText.fontSize = oldSize;
                NGUIText.fontScale = oldScale;
                NGUIText.fontStyle = oldStyle;
                mWidths[key] = width;
                return width;
            }
        }

        static Dictionary<Font, FontCache> mCaches = new Dictionary<Font, FontCache>();

        /// <summary>
        /// The cache of a font; with create false a font not measured yet gives null.
        /// </summary>
        public static FontCache Get(Font ttf, bool create)
        {
            FontCache cache;
            if (ttf == null)
            {
                return create ? new FontCache() : null;
            }
            if (!mCaches.TryGetValue(ttf, out cache) && create)
            {
                cache = new FontCache();
                mCaches.Add(ttf, cache);
            }
            return cache;
        }
    }
}
