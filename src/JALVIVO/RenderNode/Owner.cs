using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JALVIVO.RenderNode
{
    /// <summary>
    /// The label that owns the nodes: the nodes read its font, size, colour and effect as their
    /// defaults, run their loads as its coroutines, and ask it to lay out again.
    /// </summary>
    public interface Owner
    {
        UIFont bitmapFont { get; }
        int labelFontSize { get; }
        UILabel.Effect labelEffect { get; }
        Color labelColor { get; }
        Color d_mouseEnterColour { get; }
        float minLineHeight { get; }

        void BeginCoroutine(IEnumerator routine);
        void Reset();

        /// <summary>
        /// The pieces in which the node's text is drawn, each with its rect relative to the node.
        /// </summary>
        void GetText(NodeBase node, List<TextElement> elements);
    }
}
