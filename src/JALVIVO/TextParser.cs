/*
 * Reads a markup string once, left to right, and appends nodes to a caller-owned list. Plain
 * characters collect in a buffer. Each code first flushes that buffer as text nodes in the current
 * style, and then changes the style or adds its own node. The size, colour, underline and blink
 * fields are the running style. They are reset from the defaults at the start of every parse and
 * by #n, and each text, link or emoticon node copies them when it is made. A code that is
 * incomplete or unknown leaves its '#' as plain text.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using JALVIVO.RenderNode;

namespace JALVIVO
{
    /// <summary>
    /// Turns a label's markup into nodes. Codes start with '#':
    ///   ##          a '#'
    ///   #r or \n    line break
    ///   #n          back to the label's colour and size, underline and blinking off
    ///   #cRRGGBB    colour; #R #G #B #K #Y #W red, green, blue, black, yellow, white
    ///   #sN         font size N
    ///   #u #b       underline on/off, blinking on/off
    ///   #xN         N pixels of empty width
    ///   #yN         the line is at least N pixels high
    ///   #htext{link}#h   hyperlink: text is shown, {link} goes to the click; "[no]" in the link
    ///                    draws it without underline; a #cRRGGBB before the text colours the link
    ///   #aname#a    emoticon (CartoonConfig), the name may end in ":{w,h}"
    ///   #isprite#i  image, "atlas:sprite" or "sprite", may end in {w,h} or [w,h]
    /// Plain text is cut into one node a wide (CJK) character and one node a word otherwise, so
    /// lines can wrap between them. A '#' followed by anything else is kept as text.
    /// </summary>
    public class TextParser
    {
        /// <summary>
        /// Passed to every node's Reset and used for the default font size. It may be null.
        /// </summary>
        Owner mOwner;

        List<NodeBase> mNodes;
        /// <summary>
        /// The node count when this parse began. NewLine looks no further back than this, so nodes
        /// of an earlier text are never marked.
        /// </summary>
        int mStart;
        UIFont mFont;
        /// <summary>
        /// Handed unchanged to emoticon and image nodes.
        /// </summary>
        int mSpilt;
        int mDefaultSize;
        Color mDefaultColor;

        int mSize;
        Color mColor;
        bool mUnderline;
        bool mGlint;

        /// <summary>
        /// Buffer for plain characters not yet made into nodes. Only FlushText empties it within a
        /// parse.
        /// </summary>
        StringBuilder mText = new StringBuilder();

        public TextParser(Owner owner)
        {
            mOwner = owner;
        }

        public void parser(string text, List<NodeBase> nodes, UIFont font, int fontSize, Color color, int spilt)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            mNodes = nodes;
            mStart = nodes.Count;
            mFont = font;
            mSpilt = spilt;
            // The size is chosen in this order: a positive fontSize, then the owner's label size,
            // then the font's default, then 24.
            mDefaultSize = fontSize > 0 ? fontSize : (mOwner != null ? mOwner.labelFontSize : (font != null ? font.defaultSize : 24));
            mDefaultColor = color;
            ResetStyle();
            mText.Length = 0;

            int n = text.Length;
            int i = 0;
            while (i < n)
            {
                char ch = text[i];
                // Carriage returns are dropped, so "\r\n" makes a single break.
                if (ch == '\r')
                {
                    ++i;
                    continue;
                }
                if (ch == '\n')
                {
                    FlushText();
                    NewLine();
                    ++i;
                    continue;
                }
                // A '#' that is the last character cannot start a code and stays as text.
                if (ch != '#' || i + 1 >= n)
                {
                    mText.Append(ch);
                    ++i;
                    continue;
                }

                char code = text[i + 1];
                int value;
                int end;
                switch (code)
                {
                    case '#':
                        mText.Append('#');
                        i += 2;
                        continue;
                    case 'r':
                        FlushText();
                        NewLine();
                        i += 2;
                        continue;
                    case 'n':
                        FlushText();
                        ResetStyle();
                        i += 2;
                        continue;
                    case 'u':
                        FlushText();
                        mUnderline = !mUnderline;
                        i += 2;
                        continue;
                    case 'b':
                        FlushText();
                        mGlint = !mGlint;
                        i += 2;
                        continue;
                    case 'c':
                        // #c needs exactly six hex digits. "#c12G456" fails here, and both '#' and
                        // 'c' then show as text.
                        if (i + 8 <= n && IsHex(text, i + 2, 6))
                        {
                            FlushText();
                            mColor = ParseColor(text, i + 2);
                            i += 8;
                            continue;
                        }
                        break;
                    case 's':
                        // At most two digits are read. "#s123" sets size 12 and leaves "3" as
                        // text, and "#s0" restores the default size.
                        if (ReadNumber(text, i + 2, 2, out value, out end))
                        {
                            FlushText();
                            mSize = value > 0 ? value : mDefaultSize;
                            i = end;
                            continue;
                        }
                        break;
                    case 'x':
                        // Up to three digits: "#x40" adds 40 pixels of blank width.
                        if (ReadNumber(text, i + 2, 3, out value, out end))
                        {
                            FlushText();
                            AddNode<XSpaceNode>((float)value);
                            i = end;
                            continue;
                        }
                        break;
                    case 'y':
                        if (ReadNumber(text, i + 2, 3, out value, out end))
                        {
                            FlushText();
                            AddNode<YSpaceNode>((float)value);
                            i = end;
                            continue;
                        }
                        break;
                    case 'h':
                    case 'a':
                    case 'i':
                        // If there is no matching closing code the switch breaks out and the
                        // opening '#' becomes text, so "#hname" with no closing #h shows as
                        // written.
                        end = FindClose(text, i + 2, code);
                        if (end != -1)
                        {
                            FlushText();
                            string body = text.Substring(i + 2, end - i - 2);
                            if (code == 'h')
                                AddLink(body);
                            else if (code == 'a')
                                AddCartoon(body);
                            else
                                AddAtlas(body);
                            // The index skips past the closing two-character code, so parsing
                            // resumes after it.
                            i = end + 2;
                            continue;
                        }
                        break;
                    default:
                        Color named;
                        if (NamedColor(code, out named))
                        {
                            FlushText();
                            mColor = named;
                            i += 2;
                            continue;
                        }
                        break;
                }
                // Not a code: the '#' is text.
                mText.Append('#');
                ++i;
            }
            FlushText();
            // The list reference is dropped, so the parser holds no caller list between calls.
            mNodes = null;
        }

        void ResetStyle()
        {
            mSize = mDefaultSize;
            mColor = mDefaultColor;
            mUnderline = false;
            mGlint = false;
        }

        T AddNode<T>(object data) where T : NodeBase, new()
        {
            // Nodes come from a pool and are reset before init, so a reused node carries no
            // earlier owner or formatting.
            T node = UIPool<T>.Get();
            node.Reset(mOwner, HorzFormatting.Null);
            node.init(data);
            mNodes.Add(node);
            return node;
        }

        /// <summary>
        /// Ends the line on the last node of this text; a break with no node of its own before it
        /// (at the start, or a second break) gets an empty node, so it still makes a line.
        /// </summary>
        void NewLine()
        {
            // For "a\n\nb", the first break marks the node of "a". The second break finds that
            // node already marked and adds an empty zero-width node, so a blank line is kept.
            if (mNodes.Count > mStart && !mNodes[mNodes.Count - 1].isNewLine())
            {
                mNodes[mNodes.Count - 1].setNewLine(true);
                return;
            }
            AddNode<XSpaceNode>(0f).setNewLine(true);
        }

        void FlushText()
        {
            if (mText.Length == 0)
            {
                return;
            }
            string text = mText.ToString();
            mText.Length = 0;
            // One node per run lets line wrapping happen between words and between wide
            // characters. All runs from one flush share the same style.
            foreach (string run in SplitRuns(text))
            {
                sInitTextData data = new sInitTextData(run);
                data.color = mColor;
                data.font = mFont;
                data.bUnderline = mUnderline;
                data.bGlint = mGlint;
                data.fontSize = mSize;
                AddNode<TextNode>(data);
            }
        }

        void AddLink(string body)
        {
            // For "Bob{u:1}" the link is "{u:1}", braces included, and "Bob" is shown. With no
            // '{', the shown text also serves as the link.
            int brace = FindLinkStart(body);
            // Only the shown part is unescaped; the link part keeps any "##" as written.
            string show = Unescape(brace == -1 ? body : body.Substring(0, brace));
            string link = brace == -1 ? show : body.Substring(brace);
            Color color = mColor;
            // For "#c13ebffBob", the colour comes from "13ebff" and only "Bob" is shown.
            if (show.Length >= 8 && show.StartsWith("#c") && IsHex(show, 2, 6))
            {
                // the link's own colour leads its text ("#h#c13ebffname{link}#h")
                color = ParseColor(show, 2);
                show = show.Substring(8);
            }
            // A link with nothing to show adds no node.
            if (show.Length == 0)
            {
                return;
            }
            foreach (string run in SplitRuns(show))
            {
                sInitHyerlinkData data = new sInitHyerlinkData(run);
                data.appendText = link;
                data.color = color;
                data.font = mFont;
                // Underline follows only the "[no]" marker. The #u state does not affect links.
                data.bUnderline = link.IndexOf("[no]") == -1;
                data.bGlint = mGlint;
                data.fontSize = mSize;
                AddNode<HyperlinkNode>(data);
            }
        }

        void AddCartoon(string name)
        {
            // The config is looked up by the part before ':', while the node receives the full
            // name with its size suffix.
            string configName = name.Split(':')[0];
            if (CartoonConfig.Get(configName, false) == null)
            {
                // An unknown emoticon stays readable as the code the player typed.
                mText.Append('#').Append(configName);
                FlushText();
                return;
            }
            sInitCartoonNode data = new sInitCartoonNode(name);
            data.color = mColor;
            data.bGlint = mGlint;
            data.spilt = mSpilt;
            AddNode<CartoonNode>(data);
        }

        void AddAtlas(string name)
        {
            if (name.Length == 0)
            {
                return;
            }
            sInitAtlasNode data = new sInitAtlasNode(name);
            // Images are always tinted white, whatever colour is current.
            data.color = Color.white;
            data.bGlint = mGlint;
            data.spilt = mSpilt;
            AddNode<AtlasNode>(data);
        }

        /// <summary>
        /// Index of the "#" of the closing "#code" after from, skipping "##"; -1 if none.
        /// </summary>
        static int FindClose(string text, int from, char code)
        {
            // The loop stops one short of the end because a closing code needs two characters.
            for (int j = from; j + 1 < text.Length; ++j)
            {
                if (text[j] != '#')
                    continue;
                // "##" is an escaped '#', so both characters are skipped and an escaped "##h" does
                // not close a link.
                if (text[j + 1] == '#')
                {
                    ++j;
                    continue;
                }
                if (text[j + 1] == code)
                    return j;
            }
            return -1;
        }

        static int FindLinkStart(string body)
        {
            for (int j = 0; j < body.Length; ++j)
            {
                // An escaped "##" is stepped over, so "{" right after it still counts, while "#{"
                // is an ordinary '#' followed by the start of the link.
                if (body[j] == '#' && j + 1 < body.Length && body[j + 1] == '#')
                {
                    ++j;
                    continue;
                }
                if (body[j] == '{')
                    return j;
            }
            return -1;
        }

        static string Unescape(string text)
        {
            return text.Replace("##", "#");
        }

        static bool IsWide(char ch)
        {
            // Every character at or above U+2E80 counts as wide and becomes a run of its own.
            return ch >= 0x2E80;
        }

        /// <summary>
        /// Wide characters one a run; other characters in words, each with the spaces after it.
        /// </summary>
        static List<string> SplitRuns(string text)
        {
            List<string> runs = new List<string>();
            int start = 0;
            // For "ab  cd" the result is "ab  " and "cd": a space ends a run only when the next
            // character is not a space. "a中b" gives "a", "中" and "b".
            for (int j = 0; j < text.Length; ++j)
            {
                char ch = text[j];
                if (IsWide(ch))
                {
                    if (j > start)
                        runs.Add(text.Substring(start, j - start));
                    runs.Add(text.Substring(j, 1));
                    start = j + 1;
                }
                else if (ch == ' ' && (j + 1 >= text.Length || text[j + 1] != ' '))
                {
                    runs.Add(text.Substring(start, j - start + 1));
                    start = j + 1;
                }
            }
            if (start < text.Length)
                runs.Add(text.Substring(start));
            return runs;
        }

        static bool IsHex(string text, int from, int count)
        {
            for (int j = from; j < from + count; ++j)
            {
                if (!System.Uri.IsHexDigit(text[j]))
                    return false;
            }
            return true;
        }

        static Color ParseColor(string text, int from)
        {
            // The callers have already checked six hex digits. "ff8000" gives red 1, green 128/255
            // and blue 0, fully opaque.
            int rgb = System.Convert.ToInt32(text.Substring(from, 6), 16);
            return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, 1f);
        }

        static bool ReadNumber(string text, int from, int maxDigits, out int value, out int end)
        {
            value = 0;
            end = from;
            // The loop reads at most maxDigits digits and stops at the first non-digit. end is
            // left on the first unread character.
            while (end < text.Length && end - from < maxDigits && char.IsDigit(text[end]))
            {
                value = value * 10 + (text[end] - '0');
                ++end;
            }
            return end > from;
        }

        static bool NamedColor(char code, out Color color)
        {
            switch (code)
            {
                case 'R': color = Color.red; return true;
                case 'G': color = Color.green; return true;
                case 'B': color = Color.blue; return true;
                case 'K': color = Color.black; return true;
                case 'Y': color = Color.yellow; return true;
                case 'W': color = Color.white; return true;
            }
            // Any other code returns false, and the colour written here is never used.
            color = Color.white;
            return false;
        }
    }
}
