/*
 * Measures the pixel width of text in NGUI fonts and finds the scene's first UIFont once, then
 * caches it as the default font. GetTextExtent adds up per-character widths: dynamic fonts read
 * them from an NGUIFontCache, and bitmap fonts use GetFontWidth, which adds kerning against the
 * previous character.
 */
using PackTool;
using UnityEngine;

/// <summary>
/// 字体及图标
/// </summary>
namespace JALVIVO
{
public class Fonts
{
	private static UIFont DefaultFont = null;
	public static UIFont GetFont(string name)
	{
		// Only the default font can be looked up; any other name returns null.
		if (GetDefaultFont().name == name)
		{
			return DefaultFont;
		}
		return null;
	}
	
	public static UIFont GetDefaultFont()
	{
		if (DefaultFont==null)
			DefaultFont = GameObject.FindObjectOfType<UIFont>();
		
		return DefaultFont;
	}
	
	// 获取某个字符串的像素宽度
	public static float GetTextExtent(UIFont font,int fontSize, string tex)
	{
		if (string.IsNullOrEmpty(tex))
		{
			return 0;
		}
		float extent = 0;
		if (font.isDynamic)
		{
			Font ttf = font.dynamicFont;
			NGUIFontCache.FontCache cache = NGUIFontCache.Get(ttf, true);
			FontStyle style = font.dynamicFontStyle;
			
			for (int i=0; i<tex.Length; ++i)
			{
				extent+=cache.GetWidth(ttf, tex[i], fontSize, style);
			}
		}
		else
		{
			BMFont font_tmp = font.bmFont;
			// The first character has no predecessor, so prev is 0 and no kerning is added.
			extent = GetFontWidth( font_tmp, fontSize, tex[0], 0);
			for (int i=1; i!=tex.Length; ++i)
			{
				extent+=GetFontWidth(font_tmp,fontSize,tex[i], tex[i-1]);
			}
		}
				
		
		return extent;
	}
	
	public static float GetFontWidth(BMFont font,int fontSize,int ch, int prev)
	{
		BMGlyph cur_char = font.GetGlyph(ch);
		if (cur_char!=null)
		{
			float extent = NGUIText.fontScale*( prev!=0?cur_char.advance+cur_char.GetKerning(prev):cur_char.advance);			
			return extent;
		}
		return 0;
	}
}
}
