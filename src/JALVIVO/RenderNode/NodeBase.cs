/*
 * The abstract base for rich-text layout nodes. fill measures a node into per-line entries, where
 * each Vector2 holds x as the line width and y as the line height. Each subclass's render reads
 * those entries to place itself and queue draw requests in a RenderCache. Reset and Release set
 * the shared state when a node is taken from a pool and when it goes back. Subclasses supply size,
 * text and init parsing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALVIVO.RenderNode
{
    public abstract class NodeBase
    {
        /// <summary>
        /// Must be set through Reset before getHeight is called, since getHeight reads
        /// owner.minLineHeight.
        /// </summary>
        public Owner owner;
        public int MouseCount;
        protected bool d_bGlint;
        protected bool d_bNewLine;
        public int d_param;
        public HorzFormatting formatting = HorzFormatting.Null;
        /// <summary>
        /// Widgets linked to this node, which HyperlinkNode tweens on hover; it is cleared on
        /// Release.
        /// </summary>
        public List<UIWidget> UIWidgetList = new List<UIWidget>();
        public abstract string getType();

        public abstract string getShowText();

        public abstract void init(object obj);

        public abstract string getAppend();

        public abstract float getHeightImp();

        public abstract float getWidth();

        public abstract void render(RenderCache cache, ref float x, ref uint yline, float zOffset, List<Vector2> vLineSize, Rect targetRect, Rect cliptRect, HorzFormatting xFormatting, float offsetX, float offsetY);

       
        #region Setup.

        // Reset the item to it's default state.
        public virtual void Reset(Owner o, HorzFormatting hf)
        {
            d_bGlint = false;
            d_bNewLine = false;
            owner = o;
            formatting = hf;
        }

        #endregion // Setup.

        /// <summary>
        /// Gives the left offset of a line from its recorded width. With maxWidth 200 and curWidth
        /// 150, RightAligned gives 50, HorzCentred gives 25, and any other value gives 0.
        /// </summary>
        public static float AlignedFormatting(HorzFormatting formatting, float maxWidth, float curWidth)
        {
            float hspace = 0.0f;

            switch (formatting)
            {
                case HorzFormatting.RightAligned:
                    hspace = maxWidth - curWidth;
                    break;
                case HorzFormatting.HorzCentred:
                    hspace = (maxWidth - curWidth) / 2.0f;
                    break;
            }

            return hspace;
        }

        #region Geometry.
        // Return the height of the item including linespacing.
        public virtual float getHeight()
        {
            // A node never gets shorter than the owner's minimum line height: a 20-high node with
            // minLineHeight 28 reports 28.
            return Mathf.Max(getHeightImp(), owner.minLineHeight);
        }

        public void setNewLine(bool line)
        { d_bNewLine = line; }

        public bool isNewLine()
        { return d_bNewLine; }

        // Fill the line with this item, or as much of it as we can.
        // This function will handle all required item splitting and wrapping.
        public void fill(ref float x, List<Vector2> offsets, float maxWidth)
        {
            List<Element> widths;
            // widths is the shared static list, so it stays valid only until the next
            // UpdateWidthList call on any node.
            UpdateWidthList(out widths);
            float height = getHeight();
            for (int i = 0; i < widths.Count; ++i)
            {
                float totwidth = widths[i].totalwidth;
                // If an element does not fit, Next closes the current line and wraps. If it fits,
                // it just moves x forward.
                if (x + totwidth > maxWidth)
                {
                    
                        x = widths[i].Next(x, offsets, maxWidth,height);
                    
                }
                else
                {
                    x += totwidth;
                    // Only the first element raises the current line's height when it fits;
                    // elements that wrap set their line heights inside Next.
                    if(i==0)
                    {
                        offsets.AlterBack((ref Vector2 back) => { back.y = Mathf.Max(back.y, height); });
                    }
                }
            }
            // The last line's width becomes the final x, which AlignedFormatting later uses as
            // curWidth.
            offsets.AlterBack((ref Vector2 lastPoint, float param) => { lastPoint.x = param; }, x);
            if (d_bNewLine)
            {
                // A forced line break opens a new empty entry, so the next node starts on its own
                // line at x = 0.
                offsets.Add(new Vector2(0, 0));
                x = 0;
            }
        }

        /// <summary>
        /// By default a node is one element with one width, so it wraps as a whole; an override can
        /// split it into more pieces.
        /// </summary>
        protected virtual void UpdateWidthList(out List<Element> widths)
        {
            TempElementList.Clear();
            TempElementList.Add(new Element());
            TempElementList[0].widths.Add(getWidth());
            widths = TempElementList;
        }

        //新增显示部分一个节点
        private static List<Element> TempElementList = new List<Element>();
        /// <summary>
        /// A group of widths that layout treats as one unit; totalwidth is their sum.
        /// </summary>
        public  class Element
        {
            public List<float> widths = new List<float>();

            public Element()
            { }

            public float totalwidth
            {
                get
                {
                    float width = 0.0f;
                    for (int i = 0; i < widths.Count; ++i)
                        width += widths[i];
                    return width;
                }
            }

            /// <summary>
            /// Closes the current line at width x and lifts its height to at least height, then
            /// lays out the pieces from the start of a new line. For example, with maxWidth 100, x
            /// = 80 and pieces [30], line one closes at 80, a new line (0, height) is added, and
            /// the result is x = 30.
            /// </summary>
            public float Next(float x, List<Vector2> offset, float maxWidth, float height)
            {
                offset.AlterBack((ref Vector2 back) => { back.x = x;back.y = Mathf.Max(height, back.y); });
                if (x != 0)
                {
                    x = 0;
                    offset.Add(new Vector2(0, height));
                }
                for (int i = 0; i < widths.Count; ++i)
                {
                    // A piece that does not fit opens a further line that starts with that piece's
                    // width.
                    if (x + widths[i]> maxWidth)
                    {
                        offset.AlterBack((ref Vector2 back) => { back.x = x; });
                        x = widths[i];
                        offset.Add(new Vector2(x, height));
                    }
                    else
                    {
                        x += widths[i];
                    }
                }
                offset.AlterBack((ref Vector2 back) => { back.x = x; });
             
                return x;
            }
        }

        #endregion // Geometry.

        #region Mouse Interaction.

        public virtual void onMouseEnter()
        { }

        public virtual void onMouseLeave()
        { }

       

        #endregion // Mouse Interaction.

        #region IPoolable

        /// <summary>
        /// Clears the shared state so a pooled node holds no owner or widgets; subclasses call this
        /// first and then clear their own fields.
        /// </summary>
        public virtual void Release()
        {
            UIWidgetList.Clear();
            d_param = 0;
            MouseCount = 0;
            d_bGlint = false;
            d_bNewLine= false;
            owner = null;
            formatting = HorzFormatting.Null;
        }

        #endregion IPoolable
    }
}
