using System;
using UnityEngine;

namespace JALVIVO
{
	public class PropertyHelper
	{
		/// <summary>
		/// 字符串转浮点
		/// </summary>
		/// <param name="str">String.</param>
		static public float stringToFloat( string str)
		{				
			float temp=0f;
			// Unparseable input yields 0 rather than an error.
			if (!float.TryParse(str, out temp))
			{
				return 0f;	
			}
					
			return temp;
		}
	
		/// <summary>
		/// 根据16进制颜色的串 构造 颜色 argb方式
		/// </summary>
		/// <returns>The ARGB.</returns>
		/// <param name="argb">Argb.</param>
		public static Color CreateARGB(uint argb)
		{
			Color c = new Color();
			
			// The top byte is read as alpha. For example,
			// 0xFF336699 gives r 0.2, g 0.4, b 0.6 and a 1.
			c.b  = (argb & 0xFF)/255.0f;
			argb>>=8;
			
			c.g = (argb & 0xFF)/255.0f;
			argb>>=8;
			
			c.r = (argb & 0xFF)/255.0f;
			argb>>=8;
			
			c.a = (argb & 0xFF)/255.0f;
			
			return c;				
		}
		
		/// <summary>
		/// 根据颜色 返回 16进制 代表碼 argb方式
		/// </summary>
		/// <returns>The ARGB.</returns>
		/// <param name="color">Color.</param>
		public static uint CalculateARGB(Color color)
		{
			// Each channel is truncated, not rounded; a value of 0.999 gives 254.
			return  ((uint)(color.a * 255)<<24) |((uint)(color.r * 255) << 16) |	((uint)(color.g * 255) << 8) |	(uint)(color.b * 255);
		}
		
		/// <summary>
		/// 根据字符串形象 构造颜色
		/// </summary>
		/// <returns>The colour.</returns>
		/// <param name="str">String.</param>
		public static Color stringToColour(string str)
		{				
			// Takes hex digits only, with no '#' or '0x' prefix, or Parse throws.
			return CreateARGB(uint.Parse(str,System.Globalization.NumberStyles.HexNumber));
		}
		
		public static string colourToString(Color val)
		{
			// Lower-case hex with no zero padding, so an alpha of 0 drops the leading digits.
			return	string.Format("{0:x}",CalculateARGB(val));
		}
	}
}
