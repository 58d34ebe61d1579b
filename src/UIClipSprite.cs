/*
 * Draws an NGUI atlas sprite either as one plain quad or, when clipping is on, as a cut shape. The
 * cut shape is one of two polygons that leave out a pair of opposite corners, or a circle built
 * from pie slices. Every public setter stores its field and calls OnChange only when the value
 * really changes, and OnChange flags the widget so that OnFill runs again. OnFill resolves the
 * texture and sprite, converts the sprite's pixel rect to texture coordinates and hands it to the
 * chosen fill method. That method appends vertices, UVs and colours in step, so entry i of each
 * list describes the same corner.
 */
using UnityEngine;


[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/NGUI Clip Sprite")]
public class UIClipSprite : UISpriteEx
{
    public enum FillType
    {
        Corner,
        Corner1,
        Circle
    }
    /// <summary>
    /// 打开图片裁剪
    /// </summary>
    [SerializeField]
    [HideInInspector]
    bool mOpenClip = false;
    /// <summary>
    /// 裁剪的类型
    /// </summary>	
    [HideInInspector]
    [SerializeField]
    protected FillType m_fillType = FillType.Corner;
    public bool EditClip = false;


    /// <summary>
    /// Fraction of the widget's smaller side used as the circle's diameter in CircleFill. The Range
    /// attribute limits only the inspector, and FillAmout stores any value unclamped.
    /// </summary>
    [SerializeField, Range(0, 1), HideInInspector]
    float fillAmount = 0.65f;
    /// <summary>
    /// 环形精细度
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private int clipCount = 24;
    /// <summary>
    /// 图片左边裁剪画多少
    /// </summary>
    [HideInInspector]
    [Range(0, 1), SerializeField]
    private float mLeft = 0.3f;
    /// <summary>
    /// 图片右边裁剪画多少
    /// </summary>
    [SerializeField, Range(0, 1), HideInInspector]
    private float mRight = 0.7f;
    /// <summary>
    /// 图片上边裁剪画多少
    /// </summary>
    [SerializeField, Range(0, 1), HideInInspector]
    private float mTop = 0.7f;
    /// <summary>
    /// 图片下边裁剪画多少
    /// </summary>
    [HideInInspector]
    [Range(0, 1), SerializeField]
    private float mButtom = 0.3f;
    /// <summary>
    /// 环形填充
    /// </summary>
    public float FillAmout
    {
        get { return fillAmount; }
        set
        {
            // Exact float comparison: assigning the stored value again causes no rebuild, while
            // any other value, even one outside 0..1, is stored and triggers OnChange.
            if (fillAmount != value)
            {
                fillAmount = value;
                OnChange();
            }
        }
    }
    /// <summary>
    /// 环形圆度
    /// </summary>
    public int ClipCount
    {
        get { return clipCount; }
        set
        {
            // ClipCount is the number of pie slices CircleFill emits. At zero its slice angle
            // becomes infinite and its loop adds nothing.
            if (clipCount != value)
            {
                clipCount = value;
                OnChange();
            }
        }
    }
    /// <summary>
    /// 图片裁剪
    /// </summary>
    public bool OpeClip
    {
        get
        {
            return mOpenClip;
        }
        set
        {
            if (mOpenClip != value)
            {
                mOpenClip = value;
                OnChange();
            }
        }
    }
    /// <summary>
    /// 裁剪的类型
    /// </summary>
    public FillType fillType
    {
        get { return m_fillType; }
        set
        {
            if (m_fillType != value)
            {
                m_fillType = value;
                OnChange();
            }
        }
    }
    /// <summary>
    /// 重新绘制
    /// </summary>	
    void OnChange()
    {

        // Raises the inherited fillGeometry and mChanged flags before SetDirty. Every setter in
        // this class funnels through here, so a change to any clip parameter leads to the same
        // rebuild.
        fillGeometry = true;
        mChanged = true;
        //！调用OnFill
        SetDirty();
    }
    /// <summary>
    /// 裁剪换形的上下左右裁剪线
    /// </summary>	
    public float Left
    {
        get
        {
            return mLeft;
        }

        set
        {
            if (mLeft != value)
            {
                mLeft = value;
                OnChange();
            }
        }
    }

    /// <summary>
    /// Right is the fraction of the height where a cut line meets the right edge, and Left the same
    /// on the left edge. Buttom and Top are fractions of the width along the bottom and top edges,
    /// which is how CornerFill and Corner1Fill use all four.
    /// </summary>
    public float Right
    {
        get
        {
            return mRight;
        }

        set
        {
            if (mRight != value)
            {
                mRight = value;
                OnChange();
            }
        }
    }

    public float Top
    {
        get
        {
            return mTop;
        }

        set
        {
            if (mTop != value)
            {
                mTop = value;
                OnChange();
            }
        }
    }

    public float Buttom
    {
        get
        {
            return mButtom;
        }

        set
        {
            if (mButtom != value)
            {
                mButtom = value;
                OnChange();
            }
        }
    }


    private Material GetAtlasMaterial()
    {
        return (atlas != null) ? atlas.spriteMaterial : null;
    }

    public bool isValid { get { return GetAtlasSprite() != null; } }


    /// <summary>
    /// NGUI3.6版更新做了比较多的优化，一改之前的做法，提供的三个缓存列表verts，uvs，cols变成了引用传递，直接写入要渲染的数据到这三个数组中
    /// </summary>   
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        // Without a main texture there is no size to turn pixel coordinates into UVs, so nothing
        // is drawn.
        Texture tex = mainTexture;
        if (tex == null) return;

        // mSprite is looked up by spriteName only when not yet cached. With no atlas or no sprite
        // of that name, the widget adds no geometry.
        if (mSprite == null)
        {
            if (atlas) mSprite = atlas.GetSprite(spriteName);
        }

        if (mSprite == null)
            return;

        Rect rectSprite = new Rect(mSprite.x, mSprite.y, mSprite.width, mSprite.height);

        // Converts the sprite's pixel rectangle to 0..1 texture coordinates. For example, a 64x32
        // sprite at x 128 in a 512x512 texture gets x 0.25, width 0.125 and height 0.0625.
        rectSprite = NGUIMath.ConvertToTexCoords(rectSprite, tex.width, tex.height);

        // Index of the first vertex this widget adds, passed to onPostFill so a listener knows
        // which entries belong to this fill.
        int start = verts.size;

        // With clipping off, the sprite is drawn as one plain quad whatever fillType is set to.
        if (OpeClip)
        {
            switch (fillType)
            {
                case FillType.Corner:
                    CornerFill(verts, uvs, cols, rectSprite);
                    break;
                case FillType.Corner1:
                    Corner1Fill(verts, uvs, cols, rectSprite);
                    break;
                case FillType.Circle:
                    CircleFill(verts, uvs, cols, rectSprite);
                    break;
            }
        }
        else
        {
            DefaultFill(verts, uvs, cols, rectSprite);
        }

        if (onPostFill != null)
            onPostFill(this, start, verts, uvs, cols);
    }
    /// <summary>
    /// 颜色处理
    /// </summary>
    Color32 drawingColor
    {
        get
        {
            // Starts from the widget colour with the inherited finalAlpha in place of its own
            // alpha, and applies premultiplied alpha when premultipliedAlpha is set. In linear
            // colour space it then raises r, g and b to the power 2.2, so 0.5 becomes about 0.218;
            // alpha is left as is.
            Color colF = color;
            colF.a = finalAlpha;
            if (premultipliedAlpha) colF = NGUITools.ApplyPMA(colF);
            if (QualitySettings.activeColorSpace == ColorSpace.Linear)
            {
                colF.r = Mathf.Pow(colF.r, 2.2f);
                colF.g = Mathf.Pow(colF.g, 2.2f);
                colF.b = Mathf.Pow(colF.b, 2.2f);
            }
            return colF;
        }
    }

    /// <summary>
    /// 默认绘制方法
    /// </summary>	
    void DefaultFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer)
    {
        // drawingDimensions holds left, bottom, right, top. Corners go bottom-left, top-left,
        // top-right, bottom-right, and the UVs follow the same order, so the whole sprite rect
        // maps onto the widget.
        Vector4 v = drawingDimensions;

        Vector4 u = new Vector4(outer.xMin, outer.yMin, outer.xMax, outer.yMax);

        Color32 c = drawingColor;

        verts.enought(4);
        uvs.enought(4);
        cols.enought(4);

        verts.AddNoAllocate(new Vector3(v.x, v.y));
        verts.AddNoAllocate(new Vector3(v.x, v.w));
        verts.AddNoAllocate(new Vector3(v.z, v.w));
        verts.AddNoAllocate(new Vector3(v.z, v.y));

        uvs.AddNoAllocate(new Vector2(u.x, u.y));
        uvs.AddNoAllocate(new Vector2(u.x, u.w));
        uvs.AddNoAllocate(new Vector2(u.z, u.w));
        uvs.AddNoAllocate(new Vector2(u.z, u.y));

        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
    }
    /// <summary>
    /// 圆形绘制方法
    /// </summary>	
    void CircleFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer)
    {
        // The circle is ClipCount pie slices around the widget centre; with the default 24, each
        // slice spans 15 degrees.
        Vector4 v = drawingDimensions;
        Color32 c = drawingColor;
        float width = v.z - v.x;
        float height = v.w - v.y;

        float cx = v.x + width * 0.5f;
        float cy = v.y + height * 0.5f;

        float outerx = outer.xMin + outer.width * 0.5f;
        float outery = outer.yMin + outer.height * 0.5f;

        float ag = Mathf.PI * 2 / ClipCount;
        // The geometry radius uses the smaller side so the circle fits: a 100x60 widget at
        // FillAmout 0.65 gets 60 * 0.65 * 0.5 = 19.5. The UV radii use the sprite rect's own width
        // and height, so the sampled region is an ellipse covering the same fraction of each axis.
        float radius = Mathf.Min(width, height) * FillAmout * 0.5f;
        float outerradiusx = outer.width * FillAmout * 0.5f;
        float outerradiusy = outer.height * FillAmout * 0.5f;

        float start = 0;
        float next = 0;
        verts.enought(4 * ClipCount);
        uvs.enought(4 * ClipCount);
        cols.enought(4 * ClipCount);

        for (int i = 0; i < ClipCount; i++)
        {
            start = ag * i;
            next = ag * (i + 1);

            // Each slice is one quad whose first two corners both sit at the centre, collapsing it
            // to the triangle centre, rim at start angle, rim at next angle.
            verts.AddNoAllocate(new Vector3(cx, cy));
            verts.AddNoAllocate(new Vector3(cx, cy));

            float cos = Mathf.Cos(start) * radius;
            float sin = Mathf.Sin(start) * radius;
            verts.AddNoAllocate(new Vector3(cx + cos, cy + sin));

            cos = Mathf.Cos(next) * radius;
            sin = Mathf.Sin(next) * radius;
            verts.AddNoAllocate(new Vector3(cx + cos, cy + sin));

            // These Vector3 values convert to Vector2, dropping z. They follow the same centre,
            // centre, start, next order, so each vertex samples the matching point on the texture
            // ellipse.
            uvs.AddNoAllocate(new Vector3(outerx, outery));
            uvs.AddNoAllocate(new Vector3(outerx, outery));

            float coso = Mathf.Cos(start) * outerradiusx;
            float sino = Mathf.Sin(start) * outerradiusy;

            uvs.AddNoAllocate(new Vector3(outerx + coso, outery + sino));

            coso = Mathf.Cos(next) * outerradiusx;
            sino = Mathf.Sin(next) * outerradiusy;

            uvs.AddNoAllocate(new Vector3(outerx + coso, outery + sino));

            cols.AddNoAllocate(c);
            cols.AddNoAllocate(c);
            cols.AddNoAllocate(c);
            cols.AddNoAllocate(c);
        }
    }
    /// <summary>
    /// 类型1绘制方法
    /// </summary>	
    void CornerFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer)
    {
        // Emits three quads of 12 entries in total: a bottom-right triangle, a top-left triangle
        // and a central four-sided piece, so the bottom-left and top-right corners stay empty.
        // With the defaults Left 0.3, Buttom 0.3, Right 0.7 and Top 0.7 on a 100x100 widget, the
        // cut lines run from (0,30) to (30,0) and from (100,70) to (70,100).
        Vector4 v = drawingDimensions; ;
        float x = v.x;
        float y = v.y;
        float width = v.z - v.x;
        float height = v.w - v.y;

        float outerx = outer.xMin;
        float outery = outer.yMin;
        float outerw = outer.width;
        float outerh = outer.height;

        Color32 c = drawingColor;

        verts.enought(12);
        uvs.enought(12);
        cols.enought(12);

        // Bottom-right triangle: the Buttom point on the bottom edge, the bottom-right corner, and
        // the Right point on the right edge. The last point is repeated so the quad's final two
        // corners coincide.
        verts.AddNoAllocate(new Vector3(x + width * mButtom, y));
        verts.AddNoAllocate(new Vector3(x + width, y));
        verts.AddNoAllocate(new Vector3(x + width, y + height * mRight));
        verts.AddNoAllocate(new Vector3(x + width, y + height * mRight));

        // Each UV repeats its vertex's fractions on the sprite rect, so the cut shape shows the
        // matching part of the sprite.
        uvs.AddNoAllocate(new Vector3(outerx + outerw * mButtom, outery));
        uvs.AddNoAllocate(new Vector3(outerx + outerw, outery));
        uvs.AddNoAllocate(new Vector3(outerx + outerw, outery + outerh * mRight));
        uvs.AddNoAllocate(new Vector3(outerx + outerw, outery + outerh * mRight));

        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);

        // Top-left triangle: the top-left corner, the Left point on the left edge and the Top
        // point on the top edge.
        verts.AddNoAllocate(new Vector3(x, y + height));
        verts.AddNoAllocate(new Vector3(x, y + height * mLeft));
        verts.AddNoAllocate(new Vector3(x + width * mTop, y + height));
        verts.AddNoAllocate(new Vector3(x + width * mTop, y + height));

        uvs.AddNoAllocate(new Vector3(outerx, outery + outerh));
        uvs.AddNoAllocate(new Vector3(outerx, outery + outerh * mLeft));
        uvs.AddNoAllocate(new Vector3(outerx + outerw * mTop, outery + outerh));
        uvs.AddNoAllocate(new Vector3(outerx + outerw * mTop, outery + outerh));

        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);


        // Central piece joining the four cut points in the order left, bottom, right, top. It
        // shares an edge with each triangle, so only the two cut corners are left uncovered.
        verts.AddNoAllocate(new Vector3(x, y + height * mLeft));
        verts.AddNoAllocate(new Vector3(x + width * mButtom, y));
        verts.AddNoAllocate(new Vector3(x + width, y + height * mRight));
        verts.AddNoAllocate(new Vector3(x + width * mTop, y + height));

        uvs.AddNoAllocate(new Vector3(outerx, outery + outerh * mLeft));
        uvs.AddNoAllocate(new Vector3(outerx + outerw * mButtom, outery));
        uvs.AddNoAllocate(new Vector3(outerx + outerw, outery + outerh * mRight));
        uvs.AddNoAllocate(new Vector3(outerx + outerw * mTop, outery + outerh));

        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
    }
    /// <summary>
    /// 类型2绘制方法
    /// </summary>	
    void Corner1Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer)
    {
        // Same three-quad layout as CornerFill, but the triangles sit at the bottom-left and
        // top-right, so the bottom-right and top-left corners are left out instead. v is rewritten
        // to x, y, width, height, and uv holds the sprite rect's origin and size the same way.
        Vector4 v = drawingDimensions;
        v = new Vector4(v.x, v.y, v.z - v.x, v.w - v.y);

        Vector4 uv = new Vector4(outer.xMin, outer.yMin, outer.width, outer.height);

        Color32 c = drawingColor;

        verts.enought(12);
        uvs.enought(12);
        cols.enought(12);

        // Bottom-left triangle: the corner, the Left point on the left edge and the Buttom point
        // on the bottom edge, repeated to close the quad.
        verts.AddNoAllocate(new Vector3(v.x, v.y));
        verts.AddNoAllocate(new Vector3(v.x, v.y + v.w * mLeft));
        verts.AddNoAllocate(new Vector3(v.x + v.z * mButtom, v.y));
        verts.AddNoAllocate(new Vector3(v.x + v.z * mButtom, v.y));

        uvs.AddNoAllocate(new Vector3(uv.x, uv.y));
        uvs.AddNoAllocate(new Vector3(uv.x, uv.y + uv.w * mLeft));
        uvs.AddNoAllocate(new Vector3(uv.x + uv.z * mButtom, uv.y));
        uvs.AddNoAllocate(new Vector3(uv.x + uv.z * mButtom, uv.y));

        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);

        // Top-right triangle: the Right point on the right edge, the top-right corner and the Top
        // point on the top edge.
        verts.AddNoAllocate(new Vector3(v.x + v.z, v.y + v.w * mRight));
        verts.AddNoAllocate(new Vector3(v.x + v.z, v.y + v.w));
        verts.AddNoAllocate(new Vector3(v.x + v.z * mTop, v.y + v.w));
        verts.AddNoAllocate(new Vector3(v.x + v.z * mTop, v.y + v.w));

        uvs.AddNoAllocate(new Vector3(uv.x + uv.z, uv.y + uv.w * mRight));
        uvs.AddNoAllocate(new Vector3(uv.x + uv.z, uv.y + uv.w));
        uvs.AddNoAllocate(new Vector3(uv.x + uv.z * mTop, uv.y + uv.w));
        uvs.AddNoAllocate(new Vector3(uv.x + uv.z * mTop, uv.y + uv.w));

        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);


        // Central piece through the four cut points in the order bottom, right, top, left.
        verts.AddNoAllocate(new Vector3(v.x + v.z * mButtom, v.y));
        verts.AddNoAllocate(new Vector3(v.x + v.z, v.y + v.w * mRight));
        verts.AddNoAllocate(new Vector3(v.x + v.z * mTop, v.y + v.w));
        verts.AddNoAllocate(new Vector3(v.x, v.y + v.w * mLeft));

        uvs.AddNoAllocate(new Vector3(uv.x + uv.z * mButtom, uv.y));
        uvs.AddNoAllocate(new Vector3(uv.x + uv.z, uv.y + uv.w * mRight));
        uvs.AddNoAllocate(new Vector3(uv.x + uv.z * mTop, uv.y + uv.w));
        uvs.AddNoAllocate(new Vector3(uv.x, uv.y + uv.w * mLeft));


        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
        cols.AddNoAllocate(c);
    }

}
