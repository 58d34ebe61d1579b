/*
 * Sizes this sprite to cover a reference screen while keeping the atlas sprite's padded aspect
 * ratio. It recomputes on enable and on each screen resize, and the component destroys itself when
 * no UISprite is present.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
[ExecuteInEditMode]
public class UIBothResizeEx : MonoBehaviour
{
    private UISprite s;

    void OnEnable()
    {
        if ((s = gameObject.GetComponent<UISprite>()) == null)
        {
            Destroy(this);
            return;
        }
        UICamera.onScreenResize += OnResize;
        OnResize();
    }
    void OnDisable()
    {
        UICamera.onScreenResize -= OnResize;
    }
    /// <summary>
    /// 临时方案
    /// </summary>
    void OnResize()
    {
        Vector2 v = NGUITools.screenSize;
        float ratio = v.x / v.y;
        float criticalRatio = 1.775f;
        float width;
        float height;
        // A screen wider than 1.775 fixes height at 640 and widens; otherwise width is fixed at
        // 1136. Example: ratio 2.0 gives 1280 by 640.
        if (ratio > criticalRatio)
        {
            height = 640f;
            width = height * ratio;
        }
        else
        {
            width = 1136f;
            height = width / ratio;
        }
        UISpriteData d = s.GetAtlasSprite();
        if (d == null)
            return;
        // Padded sprite aspect. The branch only picks which dimension drives the kept ratio, and
        // both sizes get 4 extra units.
        float ratio2 = ((float)(d.width + d.paddingLeft + d.paddingRight)) / ((float)(d.height + d.paddingTop + d.paddingBottom));
        if (ratio > ratio2)
        {
            s.aspectRatio = ratio2;
            s.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            s.SetDimensions((int)width + 4, (int)height + 4);
        }
        else
        {
            s.aspectRatio = ratio2;
            s.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            s.SetDimensions((int)width + 4, (int)height + 4);
        }
    }
}
