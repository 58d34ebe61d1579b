/*
 * A text node whose label works as a hyperlink: it carries an append string as its link payload
 * and reacts to hover. On mouse enter, every widget in UIWidgetList tweens to red. On mouse leave,
 * the widgets tween back to the text colour, or start the glint ping-pong again if the node
 * glints.
 */
using UnityEngine;
using JALVIVO;

namespace JALVIVO.RenderNode
{
    class HyperlinkNode : TextNode
    {
        private const string NodeType = "HyperlinkNode";
        protected string d_appendText;
        private Color d_mouseEnterColour;

        private bool d_bMouseEnter;

        private bool d_bUpdate;

        public HyperlinkNode()
        {
        }

        public override string getType()
        {
            return NodeType;
        }

        public override void init(object obj)
        {
            // There is no null check, so obj must be an sInitHyerlinkData; a null obj throws when
            // initData.text is read.
            sInitHyerlinkData initData = (sInitHyerlinkData)obj;
            d_text = initData.text;
            d_textColor = initData.color;
            d_pFont = initData.font;
            d_bUnderline = initData.bUnderline;
            d_appendText = initData.appendText;
            d_bGlint = initData.bGlint;
            d_fontSize = initData.fontSize;
            // The hover colour is always red, whatever colour the text uses.
            d_mouseEnterColour = Color.red;
        }

        public override string getAppend()
        {
            return d_appendText;
        }

        public override void onMouseEnter()
        {
            d_bUpdate = true;
            d_bMouseEnter = true;
            // Each widget linked to this node fades to the hover colour over 0.1 s.
            foreach (var wid in UIWidgetList)
            {
                TweenColor.Begin(wid.gameObject, 0.1f, d_mouseEnterColour);
            }
        }

        public override void onMouseLeave()
        {
            d_bUpdate = true;
            d_bMouseEnter = false;
            UITweener.Style style = UITweener.Style.Once;
            Color end = d_textColor;
            // A glinting link fades toward its colour at alpha 0 in PingPong, so it blinks again;
            // other links fade once back to d_textColor over 0.5 s.
            if (d_bGlint)
            {
                end.a = 0.0f;
                style = UITweener.Style.PingPong;
                foreach (var wid in UIWidgetList)
                {
                    // Each widget is first set to the opaque text colour, so the ping-pong starts
                    // from full alpha and not from the red hover colour.
                    wid.color = d_textColor;
                }
            }
            foreach (var wid in UIWidgetList)
            {
                TweenColor valpha =  TweenColor.Begin(wid.gameObject, 0.5f, end);
                if (valpha != null)
                {
                    valpha.style = style;
                }
               
            }
        }

        protected override Color getTextColour()
        {
            return d_textColor;
        }

        protected override bool isUnderLine()
        {
            return d_bUnderline;
        }

        public override bool IsHyText()
        {
            return true;
        }

        /// <summary>
        /// Returns the same string as getAppend; TextNode.render passes it to cacheHyText as the
        /// hyperlink text.
        /// </summary>
        public virtual string GetHyText()
        {
            return d_appendText;
        }

        public override void Release()
        {
            base.Release();
            d_appendText = null;
            d_mouseEnterColour = Color.white;
            d_bMouseEnter = false;
            d_bUpdate = false;
        }
    }
}
