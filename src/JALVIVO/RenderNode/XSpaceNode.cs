using System.Collections.Generic;
using UnityEngine;

namespace JALVIVO.RenderNode
{
    /// <summary>
    /// Empty horizontal space of a given width ("#x" in the markup): it moves the following nodes
    /// along the line and draws nothing. It also carries a line break that has no node before it.
    /// </summary>
    public class XSpaceNode : NodeBase
    {
        private const string NodeType = "XSpaceNode";
        public float width;

        public XSpaceNode()
        {
        }

        public override string getType()
        {
            return NodeType;
        }

        public override void init(object obj)
        {
            width = obj is float ? (float)obj : (obj is int ? (int)obj : 0f);
        }

        public override string getAppend()
        {
            return string.Empty;
        }

        public override string getShowText()
        {
            return string.Empty;
        }

        public override float getHeightImp()
        {
            return 0f;
        }

        public override float getWidth()
        {
            return width;
        }

        public override void render(RenderCache cache, ref float x, ref uint yline, float zOffset, List<Vector2> vLineSize, Rect targetRect, Rect cliptRect, HorzFormatting xFormatting, float offsetX, float offsetY)
        {
            if (x + width > targetRect.width)
            {
                x = 0;
                ++yline;
            }
            x = x + width;
            if (d_bNewLine)
            {
                x = 0;
                ++yline;
            }
        }

        public override void Release()
        {
            base.Release();
            width = 0;
        }
    }
}
