using System.Collections.Generic;
using UnityEngine;

namespace JALVIVO.RenderNode
{
    /// <summary>
    /// Empty vertical space ("#y" in the markup): no width, but its line is at least the given
    /// height (and never below the owner's minimum line height). It draws nothing.
    /// </summary>
    public class YSpaceNode : NodeBase
    {
        private const string NodeType = "YSpaceNode";
        public float height;

        public YSpaceNode()
        {
        }

        public override string getType()
        {
            return NodeType;
        }

        public override void init(object obj)
        {
            height = obj is float ? (float)obj : (obj is int ? (int)obj : 0f);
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
            return height;
        }

        public override float getWidth()
        {
            return 0f;
        }

        public override void render(RenderCache cache, ref float x, ref uint yline, float zOffset, List<Vector2> vLineSize, Rect targetRect, Rect cliptRect, HorzFormatting xFormatting, float offsetX, float offsetY)
        {
            if (d_bNewLine)
            {
                x = 0;
                ++yline;
            }
        }

        public override void Release()
        {
            base.Release();
            height = 0;
        }
    }
}
