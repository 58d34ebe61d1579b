/*
 * A layout node that shows one atlas sprite inline with rich text. init reads a descriptor of the
 * form "atlas:sprite" or just "sprite", with an optional "{w,h}" or "[w,h]" size suffix, and
 * starts loading the atlas. If the load has already finished, the size is filled in right away.
 * Otherwise a coroutine on the owner waits for it, fills in the size and calls owner.Reset. render
 * places the sprite on the current line and queues it in the RenderCache.
 */
using JALVIVO;
using UnityEngine;
using PackTool;
using System.Collections.Generic;
using System.Collections;
namespace JALVIVO.RenderNode
{
    /// <summary>
    /// Input passed to AtlasNode.init; spilt is extra horizontal spacing around the image.
    /// </summary>
    public class sInitAtlasNode
    {
        public string atlasname;
        public Color color;
        public bool bGlint;
        //图片左右间隔
        public int spilt;

        public sInitAtlasNode(string name)
        {
            atlasname = name;
        }     
    }
    public class AtlasNode : NodeBase
    {
        public  float width;
        public  float height;
        //图片左右间隔
        public int spilt;
        public UIAtlas atlas;
        public string spriteName;
        public Color color;
        private const string NodeType = "AtlasNode";
        public AtlasNode()
        {
        }

        /// <summary>
        /// Puts the node back to its defaults so a pooled instance starts with size 0, which lets
        /// CheckAndSetSize fill the size again.
        /// </summary>
        public override void Release()
        {
            base.Release();
            width = 0;
            height = 0;
            spilt = 0;
            atlas = null;
            spriteName = null;
            color = Color.white;
        }

        public override string getType()
        {
            return NodeType;
        }

        public override void init(object obj)
        {
            // If obj is null the cast gives null and init returns; an object of another type
            // throws InvalidCastException.
            sInitAtlasNode initData = (sInitAtlasNode)obj;
            if (initData == null || initData.atlasname == null)
            {
                return;
            }
            spilt = initData.spilt ;
            d_bGlint = initData.bGlint;
            // "icons:coin{32,32}" splits into "icons" and "coin{32,32}"; any parts after the
            // second are ignored.
            string[] split = initData.atlasname.Split(new char[] { ':' });
            string spritename = null;
            bool bUIsprite = false;
            if (split == null || split.Length == 0)
            {
                return;
            }
            else if (split.Length == 1)
            {
                bUIsprite = true;
                spritename = split[0];
            }
            else
            {
                spritename = split[1];
            }
            // LastIndexOf takes the last brace pair, so "coin{32,32}" gives width 32, height 32
            // and sprite name "coin". A suffix without exactly two comma-separated values is left
            // in the name.
            int widthBegin = spritename.LastIndexOf('{');
            if (widthBegin != -1)
            {
                int  widthEnd = -1;
                widthEnd = spritename.LastIndexOf('}');
                if (widthEnd != -1)
                {
                    if (widthEnd > widthBegin)
                    {
                        string widthheight = spritename.Substring(widthBegin + 1, widthEnd - widthBegin - 1);
                        string[] words = widthheight.Split(new char[] { ',' });
                        if (words.Length == 2)
                        {
                            // If a number fails to parse, TryParse stores 0, and CheckAndSetSize
                            // later fills that dimension from the sprite.
                            float.TryParse(words[0],out width);
                            float.TryParse(words[1],out height);
                            spritename = spritename.Substring(0, widthBegin);
                        }
                    }
                }
            }
            else
            {
                 // The "[w,h]" form is tried only when the name has no '{' at all.
                 widthBegin = spritename.LastIndexOf('[');
                 if (widthBegin != -1)
                 {
                     int widthEnd = -1;
                     widthEnd = spritename.LastIndexOf(']');
                     if (widthEnd != -1)
                     {
                         if (widthEnd > widthBegin)
                         {
                             string widthheight = spritename.Substring(widthBegin + 1, widthEnd - widthBegin - 1);
                             string[] words = widthheight.Split(new char[] { ',' });
                             if (words.Length == 2)
                             {
                                 float.TryParse(words[0], out width);
                                 float.TryParse(words[1], out height);
                                 spritename = spritename.Substring(0, widthBegin);
                             }
                         }
                     }
                 }
            }               
            color = initData.color;
            d_bGlint = initData.bGlint;
            spriteName = spritename;
            if (!bUIsprite)
            {
                AssetLoad<UIAtlas>.Data data = NGUIAtlasLoad.LoadAsync(split[0], null, null);
                // When the load has already completed, the atlas and size are set before init
                // returns, so the first layout already sees the real size.
                if (data.load.isDone)
                {
                    atlas = data.asset;
                    data.SubRef();
                    CheckAndSetSize();

                }
                else
                {
                    // Until this coroutine finishes, atlas is null and width or height may still
                    // be 0.
                    owner.BeginCoroutine(CheckLoadEnd(data, spriteName));
                }
            }
            else
            {
                AssetLoad<UIAtlas>.Data data = UISpriteDataLoad.LoadAsync(spriteName, null, null);
                if (data.load.isDone)
                {
                    atlas = data.load.asset;
                    data.SubRef();
                    CheckAndSetSize();
                }
                else
                {
                    owner.BeginCoroutine(CheckLoadEnd(data, spriteName));
                }
            }
        }

        /// <summary>
        /// Only dimensions still at 0 are taken from the sprite, so an explicit size from the
        /// suffix is kept.
        /// </summary>
        private void CheckAndSetSize()
        {
            Vector2 size;
            Image.GetAtlasSpriteSize(atlas,spriteName,out size);
            if (this.width == 0)
            {
                this.width = size.x;
            }
            if (this.height == 0)
            {
                this.height = size.y;
            }
        }

        IEnumerator CheckLoadEnd(AssetLoad<UIAtlas>.Data loaddata, string spritename)
        {
            while (!loaddata.isDone)
            {
                yield return 0;
            }
            atlas = loaddata.asset;
            CheckAndSetSize();
            // The owner is reset only when the loaded atlas really contains the sprite. SubRef
            // runs in both the immediate and the deferred path once the result has been used.
            if (loaddata.asset != null && loaddata.asset.GetSprite(spritename) != null)
            {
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

        public override string getShowText()
        {
            return string.Empty;
        }

        /// <summary>
        /// Depends on the fill pass having made an entry in vLineSize for every line index reached
        /// here, including the line opened by wrapping.
        /// </summary>
        public override void render(RenderCache cache, ref float x, ref uint yline, float zOffset, List<Vector2> vLineSize, Rect targetRect, Rect cliptRect, HorzFormatting xFormatting, float offsetX, float offsetY)
        {
            float width = this.getWidth();
            float height = this.getHeight();
            float maxWidth = targetRect.width;
            // The spacing counts toward the wrap test, so a 30-wide image with spilt 4 at x = 70
            // in a 100-wide target moves to the next line.
            if (x + width + spilt > maxWidth)
            {
                x = 0;
                ++yline;
            }
            float hspace = AlignedFormatting(xFormatting, maxWidth, vLineSize[(int)yline].x);
            // y is the sum of the earlier line heights plus the current line height minus the
            // image height, so the image sits on the bottom of its line. With line heights [30,
            // 40], yline 1 and height 24, y = 30 + 40 - 24 = 46.
            float y = offsetY;
            for (int i = 0; i < yline; ++i)
                y += vLineSize[i].y;
            y += vLineSize[(int)yline].y - height;
            // spilt shifts the image right and is added again to the advance below, so each image
            // takes width + spilt.
            Rect r = new Rect(x + offsetX + hspace + spilt, y, width, height);
            cache.cacheImage(this,atlas, spriteName, r, color, d_bGlint);
            x = x + width + spilt;
            if (d_bNewLine)
            {
                x = 0;
                ++yline;
            }
          
        }
    
    }
}
