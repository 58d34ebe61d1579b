/*
 * Reports a sprite's atlas size including its padding, scaled by the atlas pixelSize; a null atlas
 * or an unknown sprite gives false and a zero size.
 */
using UnityEngine;
using JALVIVO;

namespace JALVIVO
{
	public class Image
	{
		/// <summary>
		/// 获取某一图片的宽高
		/// </summary>
		public static bool GetAtlasSpriteSize(UIAtlas atlas, string name, out Vector2 size)
		{
			size = Vector2.zero;
			if (atlas == null)
				return false;
			UISpriteData sd = atlas.GetSprite(name);
			if (sd == null)
				return false;
			
			size.x = atlas.pixelSize * (sd.width + sd.paddingLeft + sd.paddingRight);
			size.y = atlas.pixelSize * (sd.height + sd.paddingTop + sd.paddingBottom);
			return true;
		}
	}
}
