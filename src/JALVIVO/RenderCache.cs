/*
 * Queues draw requests from layout nodes and later turns them into NGUI widgets under an
 * NGUISymbolText. Nodes call cacheText, cacheHyText, cacheImage or cacheCartoon while they are
 * placed, and each call stores a PoolData record in one of three lists. Render then walks the text
 * list, the image list and the cartoon list in that order and builds labels, sprites and fill
 * textures for them. Every widget it builds is kept in WidgetList, and every cartoon player in
 * cartoonList. Release hands all of them back to their pools and frees the records, so the
 * expected order is cache calls, then Render, then Release.
 */
using UnityEngine;
using System.Collections.Generic;
using PackTool;
using JALVIVO.RenderNode;
namespace JALVIVO
{
    public class RenderCache
    {
        private Vector2 mSize = Vector2.zero;

        /// <summary>
        /// One queued label request; the fields are copied one to one onto the UILabel in
        /// RenderText.
        /// </summary>
        private class TextData
        {
            public NodeBase node;
            public string text;
            public UIFont font;
            public int fontSize;
            public Rect rect;
            public Color color;
            public bool underLine;
            public bool strike;
            public bool IsHylink;
            public string HyText;
            public bool IsGlint;
            public TextData()
            {
            }
            /// <summary>
            /// The plain-text variant sets IsHylink to false, so RenderText turns off mouse events
            /// for the label.
            /// </summary>
            public void Reset(NodeBase n, string t, UIFont f, int fs, Rect r, Color c, bool ul, bool s, bool isglint)
            {
                node = n;
                IsHylink = false;
                text = t;
                font = f;
                rect = r;
                color = c;
                underLine = ul;
                fontSize = fs;
                strike = s;
                IsGlint = isglint;
            }
            /// <summary>
            /// The hyperlink variant sets IsHylink to true, so RenderText binds the label to node
            /// for mouse events; HyText is stored next to the visible text.
            /// </summary>
            public void Reset(NodeBase n, string t, string hyTex, UIFont f, int fs, Rect r, Color c, bool ul, bool s, bool isglint)
            {
                node = n;
                IsHylink = true;
                HyText = hyTex;
                text = t;
                font = f;
                rect = r;
                color = c;
                underLine = ul;
                fontSize = fs;
                strike = s;
                IsGlint = isglint;
            }
            /// <summary>
            /// Only reference fields are cleared, so a record sitting in the pool keeps no node or
            /// string alive; value fields are overwritten by the next Reset.
            /// </summary>
            public void Release()
            {
                node = null;
                text = null;
                HyText = null;
            }
        }
        private class ImageData
        {
            public UIAtlas atlas;
            public string spriteName;
            public Rect rect;
            public NodeBase node;
            public Color color;
            public bool IsGlint;

            public ImageData()
            {
            }
            public void Reset(NodeBase n, UIAtlas a, string name, Rect r, Color c, bool isglint)
            {
                node = n;
                atlas = a;
                spriteName = name;
                rect = r;
                color = c;
                IsGlint = isglint;
            }
            public void Release()
            {
                atlas = null;
                spriteName = null;
                node = null;
            }
        }

        /// <summary>
        /// Public because RenderCartoon passes it to CartoonPlay.Get together with the sprite.
        /// Release clears only node, so config stays referenced until the next Reset.
        /// </summary>
        public class CartoonData
        {
            public CartoonConfig config;
            public Rect rect;
            public NodeBase node;
            public Color color;
            public bool IsGlint;
            public CartoonData()
            {
            }
            public void Reset(NodeBase n, CartoonConfig cof,Rect r, Color c ,bool isglint)
            {
                node = n;
                config = cof;
                rect = r;
                color = c;
                IsGlint = isglint;
            }
            public void Release()
            {
                node = null;
            }
        }

        /// <summary>
        /// Filled by the cache methods, read by Render and emptied only by Release.
        /// </summary>
        private List<TextData> TextList = new List<TextData>();
        private List<ImageData> ImageList = new List<ImageData>();
        
        private List<CartoonData> CartoonList = new List<CartoonData>();

        /// <summary>
        /// Every widget Render creates, underline and strike textures included; Release relies on
        /// this list to return them.
        /// </summary>
        public List<UIWidget> WidgetList = new List<UIWidget>();

        public List<CartoonPlay> cartoonList = new List<CartoonPlay>();

        /// <summary>
        /// A shared static buffer for GetComponents, so no list is allocated per widget; it is
        /// cleared after each widget so the next one starts empty.
        /// </summary>
        private static List<UITweener> TempTwnners = new List<UITweener>();
        /// <summary>
        /// Render copies the target widget's depth here. Labels use Depth, sprites Depth + 1 and
        /// underline or strike bars Depth + 2, so the bars draw over the text.
        /// </summary>
        public int Depth = 1;
        public bool IsCollider = true;

        public void SetSize(Vector2 size,bool isCollider)
        {
            mSize = size;
            IsCollider = isCollider;
        }

        /// <summary>
        /// Expected between two Render passes, because Render adds widgets and never removes the
        /// old ones.
        /// </summary>
        public void Release()
        {
            // A destroyed Unity object compares equal to null, so these entries are dropped before
            // gameObject is read from them.
            WidgetList.RemoveAll(w => w == null);
            for (int i = 0; i < WidgetList.Count; i++)
            {
                UIWidget w = WidgetList[i];
                // disable any tweeners on the object itself
                w.gameObject.GetComponents<UITweener>(TempTwnners);
                // Disabling the tweeners stops glint or hover colour animations from still running
                // on a widget after it goes back to its pool.
                for (int ti = 0; ti < TempTwnners.Count; ti++)
                    TempTwnners[ti].enabled = false;
                TempTwnners.Clear();
                // Each concrete widget type has its own pool, so the widget is sent back to the
                // pool that matches its type.
                if (w is UISprite)
                    Pool<UISprite>.Free((UISprite)w);
                else if (w is UILabel)
                    Pool<UILabel>.Free((UILabel)w);
                else if (w is UITexture)
                    Pool<UITexture>.Free((UITexture)w);
            }
            WidgetList.Clear();
            // One player exists per cartoon sprite that RenderCartoon made, and each one is
            // released here before the records are freed.
            for (int i = 0; i < cartoonList.Count; i++)
            {
                cartoonList[i].Release();
            }
            cartoonList.Clear();
            PoolData<CartoonData>.FreeList(CartoonList, d => d.Release());
            PoolData<TextData>.FreeList(TextList, d => d.Release());
            PoolData<ImageData>.FreeList(ImageList, d => d.Release());
        }

        public void cacheText(NodeBase n, string text, UIFont font, int fontSize, Rect rect, Color c, bool bUnderLine, bool bStrike,bool isglint)
        {
            TextData e = PoolData<TextData>.Get();
            e.Reset(n, text, font,fontSize, rect, c, bUnderLine, bStrike, isglint);
            TextList.Add(e);
        }
        public void cacheHyText(NodeBase n, string text,string hyText, UIFont font, int fontSize, Rect rect, Color c, bool bUnderLine, bool bStrike, bool isglint)
        {
            TextData e = PoolData<TextData>.Get();
            e.Reset(n, text, hyText , font, fontSize, rect, c, bUnderLine, bStrike, isglint);
            TextList.Add(e);
        }

        /// <summary>
        /// A request with a null atlas is dropped without notice, so no sprite is made for it.
        /// </summary>
        public void cacheImage(NodeBase n, UIAtlas atlas, string name, Rect rect, Color color,bool isglint)
        {
            if (atlas != null)
            {
                ImageData e = PoolData<ImageData>.Get();
                e.Reset(n, atlas, name, rect, color,isglint);
                ImageList.Add(e);
            }
        }

        /// <summary>
        /// A null config drops the request in the same way.
        /// </summary>
        public void cacheCartoon(NodeBase n,CartoonConfig cartoon,Rect rect, Color color, bool isglint)
        {
            if (cartoon != null)
            {
                CartoonData e = PoolData<CartoonData>.Get();
                e.Reset(n,cartoon,rect,color, isglint);
                CartoonList.Add(e);
            }
        }

        /// <summary>
        /// The cached lists are not cleared here, so calling Render twice without Release builds a
        /// second full set of widgets.
        /// </summary>
        public void Render(NGUISymbolText widget)
        {
            int depth = widget.depth;
            Depth = depth;
            for (int i = 0; i < TextList.Count; i++)
            {
                RenderText(widget, TextList[i]);
            }
            for (int i = 0; i < ImageList.Count; i++)
            {
                RenderImage(widget, ImageList[i]);
            }
            for (int i = 0; i < CartoonList.Count; i++)
            {
                RenderCartoon(widget, CartoonList[i]);
            }
        }

        private void RenderCartoon(NGUISymbolText parent, CartoonData cartoon)
        {
            // The sprite gets no atlas or sprite name here; the sprite and the data both go to
            // CartoonPlay.Get below.
            UISprite s = Pool<UISprite>.Get(parent);
            s.depth = Depth + 1;
            s.color = cartoon.color;
            s.width = (int)(cartoon.rect.width);
            s.height = (int)(cartoon.rect.height);
            if (cartoon.IsGlint)
            {
                // Glint fades to the same RGB with alpha 0 over 0.5 s, and PingPong makes it fade
                // out and back forever. For example, white becomes (1,1,1,0) and then returns to
                // white.
                TweenColor valpha =  TweenColor.Begin(s.gameObject, 0.5f, new Color(cartoon.color.r, cartoon.color.g, cartoon.color.b, 0.0f));
                if (valpha != null)
                {
                    valpha.style = UITweener.Style.PingPong;
                }
            }
            SetPosition(s, new Vector3(cartoon.rect.xMin, cartoon.rect.yMin, 0f));
            WidgetList.Add(s);
            cartoonList.Add(CartoonPlay.Get(s, cartoon));
            // Cartoons stay linked to their node for mouse events, while plain images below have
            // them turned off.
            NodeMouseEvent.Set(s, cartoon.node);
        }

        private void RenderImage(NGUISymbolText parent, ImageData image)
        {
            UISprite s = Pool<UISprite>.Get(parent);
            s.depth =  Depth + 1;
            s.atlas = image.atlas;
            s.spriteName = image.spriteName;
            s.color = image.color;
            s.width = (int)(image.rect.width);
            s.height = (int)(image.rect.height);
            if (image.IsGlint)
            {
                TweenColor valpha = TweenColor.Begin(s.gameObject, 0.5f, new Color(image.color.r, image.color.g, image.color.b, 0.0f));
                if (valpha != null)
                {
                    valpha.style = UITweener.Style.PingPong;
                }
            }
            SetPosition(s, new Vector3(image.rect.xMin, image.rect.yMin, 0f));
            WidgetList.Add(s);
            NodeMouseEvent.Disable(s);
        }

        private void RenderText(NGUISymbolText parent, TextData td)
        {
            UIFont font = td.font;
            UILabel l = Pool<UILabel>.Get(parent);
            // Symbol and encoding support are turned off, so NGUI draws the text as it is and does
            // not read emoticons or colour codes in it.
            l.symbolStyle = NGUIText.SymbolStyle.None;
            l.supportEncoding = false;
            l.depth = Depth;
            // ClampContent limits the text to the laid-out width and height, which are truncated
            // to ints.
            l.overflowMethod = UILabel.Overflow.ClampContent;
            l.bitmapFont = font;
            l.width = (int)(td.rect.width);
            l.height = (int)(td.rect.height);
            l.text = td.text;
            l.color = td.color;
            l.fontSize = td.fontSize;
            l.keepCrispWhenShrunk = UILabel.Crispness.Never;
            if (td.IsGlint)
            {
                
                // Text glints over 1 s, twice as slow as the 0.5 s used for sprites and cartoons.
                TweenColor valpha = TweenColor.Begin(l.gameObject, 1f, new Color(td.color.r, td.color.g, td.color.b, 0.0f));
                if (valpha != null)
                {
                    valpha.style = UITweener.Style.PingPong;
                }
            }
            SetPosition(l, new Vector3(td.rect.xMin, td.rect.yMin, 0f));
            if (td.underLine)
            {
                // Underline is a 2-pixel bar along the bottom edge. For a rect (10, 20, 100, 24)
                // the bar is at y = 42 with height 2, because layout y grows downward.
                WidgetList.Add(FillRect(parent, new Rect(td.rect.xMin, td.rect.yMax - 2f, td.rect.width, 2f), td.color, Depth + 2));
            }
            if (td.strike)
            {
                // Strike bar is centred vertically; for rect (10, 20, 100, 24) it starts at y = 20
                // + 12 - 1 = 31 and is 2 high.
                WidgetList.Add(FillRect(parent, new Rect(td.rect.xMin, td.rect.yMin + td.rect.height * 0.5f - 1f, td.rect.width, 2f), td.color,Depth + 2));
            }
            // SetDirty makes NGUI rebuild the label geometry after all the property changes above.
            l.SetDirty();
            WidgetList.Add(l);
            if (td.IsHylink)
            {
                NodeMouseEvent.Set(l, td.node);
            }
            else
            {
                NodeMouseEvent.Disable(l);
            }
        }

        /// <summary>
        /// Converts a layout rect's top-left, with y growing downward, into NGUI local space, where
        /// y grows upward. With a bottom-left pivot the local y is -yMin - height. For yMin 20 and
        /// height 24 the widget sits at y = -44, so its top edge is at -20.
        /// </summary>
        public void SetPosition(UIWidget widget, Vector3 position)
        {
            widget.pivot = UIWidget.Pivot.BottomLeft;
            position.y = -position.y - widget.height;
            widget.cachedTransform.localPosition = position;
            widget.cachedTransform.localScale = Vector3.one;
        }

        private static Texture2D sWhiteTexture = null;
        /// <summary>
        /// Created lazily on first use and shared by every cache; it is Unity's built-in
        /// Texture2D.whiteTexture.
        /// </summary>
        private static Texture2D WhiteTexture
        
        {
            get
            {
                if (sWhiteTexture == null)
                    InitWiteTexture();
                return sWhiteTexture;
            }
        }

        private static void InitWiteTexture()
        {
            if (sWhiteTexture == null)
                sWhiteTexture = Texture2D.whiteTexture;
        }

        /// <summary>
        /// Draws a solid rectangle by tinting the white texture with color. Callers must add the
        /// result to WidgetList themselves, as RenderText does, or Release will not return it to
        /// the pool.
        /// </summary>
        public UITexture FillRect(NGUISymbolText parent, Rect rect, Color color, int depth)
        {
            UITexture e = Pool<UITexture>.Get(parent);
            e.width = (int)(rect.width);
            e.height = (int)(rect.height);
            e.color = color;
            e.depth = depth;
            e.mainTexture = WhiteTexture;
            SetPosition(e, new Vector3(rect.xMin, rect.yMin, 0f));
            return e;
        }
    }
}
