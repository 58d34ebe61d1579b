/*
 * A layout node for an animated cartoon taken from a CartoonConfig. init looks up the config by
 * the part of the name before ':' and reads an optional "{w,h}" size from the part after it. Any
 * dimension still 0 is then filled from the size of the config's first sprite, loaded either right
 * away or in a coroutine on the owner that calls owner.Reset. render places the cartoon on the
 * current line and queues it in the RenderCache, always in white.
 */
using JALVIVO;
using UnityEngine;
using PackTool;
using System.Collections.Generic;
using System.Collections;
namespace JALVIVO.RenderNode
{
    /// <summary>
    /// Input passed to CartoonNode.init; cartoonName has the form "config" or "config:{w,h}".
    /// </summary>
    public class sInitCartoonNode
    {
        public string cartoonName;
        public Color color;
        public bool bGlint;
        //图片左右间隔
        public int spilt;

        public sInitCartoonNode(string name)
        {
            cartoonName = name;
        }
    }
    public class CartoonNode : NodeBase
    {
        public  float width;
        public  float height;
        //图片左右间隔
        public int spilt;
        private CartoonConfig Config;
        private Color color;
        private const string NodeType = "CartoonNode";

        public CartoonConfig m_config
        {
            get
            {
                return Config;
            }
        }

        public CartoonNode()
        {
        }

        /// <summary>
        /// Puts the node back to its defaults so a pooled node measures again from size 0.
        /// </summary>
        public override void Release()
        {
            base.Release();
            width = 0;
            height = 0;
            spilt = 0;
            Config = null;
            color = Color.white;
        }

        public override string getType()
        {
            return NodeType;
        }

        /// <summary>
        /// Fills only the dimensions that are still 0, so a size given in the name wins over the
        /// sprite size.
        /// </summary>
        private void CheckAndSetSize(UIAtlas atlas, string spriteName)
        {
            Vector2 size;
            Image.GetAtlasSpriteSize(atlas, spriteName, out size);
            if (this.width == 0)
            {
                this.width = size.x;
            }
            if (this.height == 0)
            {
                this.height = size.y;
            }
        }

        public override void init(object obj)
        {
            // If obj is null the cast gives null and init returns early; an object of another type
            // throws InvalidCastException.
            sInitCartoonNode initData = (sInitCartoonNode)obj;
            if (initData == null || initData.cartoonName == null)
            {
                return;
            }
            spilt = initData.spilt;
            d_bGlint = initData.bGlint;
            string[] split = initData.cartoonName.Split(new char[] { ':' });
            // If no config is found, init stops here; spilt and glint are already set, but the
            // size stays as it was.
            Config = CartoonConfig.Get(split[0],true);
            if (Config == null)
            {
                return;
            }
            if (split.Length >= 2)
            {
                // For "fire:{48,48}" the last brace pair gives width 48 and height 48; a pair
                // without exactly two values is ignored.
                int widthBegin = split[1].LastIndexOf('{');
                if (widthBegin != -1)
                {
                    int widthEnd = -1;
                    widthEnd = split[1].LastIndexOf('}');
                    if (widthEnd != -1)
                    {
                        if (widthEnd > widthBegin)
                        {
                            string widthheight = split[1].Substring(widthBegin + 1, widthEnd - widthBegin - 1);
                            string[] words = widthheight.Split(new char[] { ',' });
                            if (words.Length == 2)
                            {
                                float.TryParse(words[0], out width);
                                float.TryParse(words[1], out height);
                                split[1] = split[1].Substring(0, widthBegin);
                            }
                        }
                    }
                }    
            }
            color = initData.color;
            d_bGlint = initData.bGlint;
            // The size comes from the first frame sprite, Config.spriteNames[0], through
            // UISpriteDataLoad.
            AssetLoad<UIAtlas>.Data data = UISpriteDataLoad.LoadAsync(Config.spriteNames[0], null, null);
            if (data.load.isDone)
            {
                CheckAndSetSize(data.load.asset, Config.spriteNames[0]);
                data.SubRef();
            }
            else
            {
                // While the coroutine runs, width and height may still be 0 unless they were given
                // in the name.
                owner.BeginCoroutine(CheckLoadEnd(data));
            }
        }
        IEnumerator CheckLoadEnd(AssetLoad<UIAtlas>.Data loaddata)
        {
            while (!loaddata.isDone)
            {
                yield return 0;
            }
            UIAtlas atlas = loaddata.load.asset;
            CheckAndSetSize(atlas, Config.spriteNames[0]);
            if (atlas != null && atlas.GetSprite(Config.spriteNames[0]) != null)
            {
                // The owner is reset only when the loaded atlas really holds the first frame
                // sprite.
                owner.Reset();
            }
            loaddata.SubRef();

        }
        public override string getAppend()
        {
            return string.Empty;
        }

        public override float getHeightImp()
        {
            return this.height;
        }

        public override float getWidth()
        {
            return this.width;
        }

        /// <summary>
        /// Shows the cartoon as "#" followed by the config name, for example "#fire".
        /// </summary>
        public override string getShowText()
        {
            string s = "#";
            s += Config.name;
            return s;
        }

        public override void render(RenderCache cache, ref float x, ref uint yline, float zOffset, List<Vector2> vLineSize, Rect targetRect, Rect cliptRect, HorzFormatting xFormatting, float offsetX, float offsetY)
        {
            float width = this.getWidth();
            float height = this.getHeight();
            float maxWidth = targetRect.width;
            // Unlike AtlasNode, no spilt is added here, so cartoons sit right next to the items
            // around them.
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
            // The colour passed on is always white; the colour stored by init is not used here.
            Color c = Color.white;
            cache.cacheCartoon(this,Config, r,c, d_bGlint);
            x = x + width;
            if (d_bNewLine)
            {
                x = 0;
                ++yline;
            }
          
        }
    
    }
}
