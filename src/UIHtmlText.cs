/*
 * Converts chat strings into the markup that NGUISymbolText renders, and appends the result to it.
 * Emote codes such as "#12" become "#a…#a" tokens, which carry a size when one was given. AddText
 * replaces each link name found in the text with coloured "#h" link markup built from its detail
 * string, and passes the rest through toHtml, which splits out bracketed segments. A text can be
 * appended at once, held in realTextList until AddRange flushes it, or placed first with a handle
 * kept for later removal. UILTMainAgent packs a message with its link lists into JSON and sends it
 * over the socket.
 */
using PackTool;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using JALVIVO;

public class UIHtmlText
{
    public enum ChatType
    {
        liaotian,
        siliao
    }

    /// <summary>
    /// Type 1 marks plain text and type 2 marks a bracketed segment; SwitchNodeText chooses its
    /// output by this value.
    /// </summary>
    private abstract class Node
    {
        public string text;

        public int type
        {
            get;
            protected set;
        }
    }

    private class TextNode : UIHtmlText.Node
    {
        public TextNode(string t)
        {
            this.type = 1;
            this.text = t;
        }
    }

    private class AnimNode : UIHtmlText.Node
    {
        public AnimNode(string t)
        {
            this.type = 2;
            this.text = t;
        }
    }

    private const string demo0 = "";

    public JALVIVO.NGUISymbolText html;

    private UIHtmlText.ChatType chatType;

    private int maxNum;

    /// <summary>
    /// Vector2.zero means emote tokens carry no size suffix.
    /// </summary>
    private Vector2 bqSize;

    public List<List<JALVIVO.RenderNode.NodeBase>> nodeBaseList = new List<List<JALVIVO.RenderNode.NodeBase>>();

    /// <summary>
    /// Filled by AddText when isAddList is true, and emptied by AddRange after it hands the texts
    /// to html.
    /// </summary>
    private List<string> infmsGList = new List<string>();

    private List<string> infmsSList = new List<string>();

    private List<string> realTextList = new List<string>();

    /// <summary>
    /// Static, so it holds the count from the latest GetLinkCount call made by any instance.
    /// </summary>
    private static int linkNameCount;

    /// <summary>
    /// Handle returned by html.AppendFirst in InitGliao; RemoveText passes it back to html.Remove.
    /// </summary>
    private int getNode;

    /// <summary>
    /// The int type is cast straight to ChatType. A non-null bqData must hold at least two values:
    /// width, then height.
    /// </summary>
    public UIHtmlText(JALVIVO.NGUISymbolText html, int type, int maxNum = 0, float[] bqData = null)
    {
        this.chatType = (UIHtmlText.ChatType)type;
        if (bqData == null)
        {
            this.bqSize = Vector2.zero;
        }
        else
        {
            this.bqSize = new Vector2(bqData[0], bqData[1]);
        }
        this.html = html;
        this.maxNum = maxNum;
    }

    /// <summary>
    /// Counts the entries of linkList that occur anywhere in text, so a name listed twice is
    /// counted twice.
    /// </summary>
    public static int GetLinkCount(string text, List<string> linkList)
    {
        List<string> foundLinks = new List<string>();
        foreach (string linkName in linkList)
        {
            if (text.IndexOf(linkName) != -1)
            {
                foundLinks.Add(linkName);
            }
        }
        UIHtmlText.linkNameCount = foundLinks.Count;
        return UIHtmlText.linkNameCount;
    }

    public string DealMsgShow(string text)
    {
        string shown = text;
        if (!string.IsNullOrEmpty(text))
        {
            // Matches "#" followed by one to three digits, so "#1234" turns only "#123" into a
            // token and leaves the "4" as text.
            Regex regex = new Regex("#\\d{1,3}");
            shown = regex.Replace(shown, new MatchEvaluator(this.DealBqTransLate));
        }
        return shown;
    }

    public string AddShowText(string text)
    {
        string shown = text;
        if (!string.IsNullOrEmpty(text))
        {
            Regex regex = new Regex("#\\d{1,3}");
            shown = regex.Replace(shown, new MatchEvaluator(this.DealBqTransLate));
        }
        this.html.Append(shown);
        return shown;
    }

    /// <summary>
    /// Example: "#12" becomes "#a12:{30,30}#a" when bqSize is (30,30), and "#a12#a" when bqSize is
    /// zero.
    /// </summary>
    private string DealBqTransLate(Match match)
    {
        string value = match.Value;
        string result = string.Empty;
        if (this.bqSize != Vector2.zero)
        {
            result = string.Concat(new object[]
            {
                value.Replace("#", "#a"),
                ":{",
                this.bqSize.x,
                ",",
                this.bqSize.y,
                "}#a"
            });
        }
        else
        {
            result = value.Replace("#", "#a") + "#a";
        }
        return result;
    }

    /// <summary>
    /// Returns null for null or empty text. Each link name found in text needs a matching entry at
    /// the same index in the filtered detail list, because a link's detail is read at the link's
    /// index in foundLinks.
    /// </summary>
    public string AddText(string text, List<string> linkList = null, List<string> linkDetailList = null, bool isScreen = true, bool isAddList = false)
    {
        string result;
        if (!string.IsNullOrEmpty(text))
        {
            List<string> foundLinks = new List<string>();
            List<string> foundDetails = new List<string>();
            if (linkList != null)
            {
                foreach (string linkName in linkList)
                {
                    if (text.IndexOf(linkName) != -1)
                    {
                        foundLinks.Add(linkName);
                    }
                }
            }
            if (linkDetailList != null)
            {
                foreach (string detail in linkDetailList)
                {
                    string[] fields = detail.Split(new char[]
                    {
                        '|'
                    });
                    // Skips "fujiang" entries. A "wuping" entry needs at least three '|' fields,
                    // and it is kept only when its third field appears in text inside square
                    // brackets.
                    if (!(fields[0] == "fujiang"))
                    {
                        if (fields[0].IndexOf("wuping") != -1)
                        {
                            if (text.IndexOf("[" + fields[2] + "]") != -1)
                            {
                                foundDetails.Add(detail);
                            }
                        }
                    }
                }
            }
            string htmlText = string.Empty;
            if (linkList != null && linkList.Count != 0)
            {
                string[] pieces = null;
                // Splitting on every link name gives one more piece than there are matches. Each
                // piece but the last is followed by the link name that stands after it in text,
                // the first of linkList that matches there, as Split chose it.
                pieces = text.Split(linkList.ToArray(), StringSplitOptions.None);
                int pos = 0;
                for (int i = 0; i < pieces.Length; i++)
                {
                    pos += pieces[i].Length;
                    if (i < pieces.Length - 1)
                    {
                        // The link that Split cut at pos is found again by an ordinal match at
                        // that offset; empty names are skipped because they would match anywhere.
                        string link = linkList.Find(name => !string.IsNullOrEmpty(name) && string.CompareOrdinal(text, pos, name, 0, name.Length) == 0);
                        htmlText = htmlText + this.toHtml(pieces[i]) + this.toLink(link, foundDetails[foundLinks.IndexOf(link)]);
                        // Skipping the link's length puts pos at the start of the next piece.
                        // Example: text "a[X]b" with link "[X]" gives pieces "a" and "b"; pos goes
                        // 1, then 4.
                        pos += link.Length;
                    }
                    else
                    {
                        htmlText += this.toHtml(pieces[i]);
                    }
                }
            }
            else
            {
                htmlText = this.toHtml(text);
            }
            // Text is appended only when chatType is liaotian or siliao; any other value cast in
            // the constructor appends nothing.
            if (isScreen)
            {
                UIHtmlText.ChatType chatType = this.chatType;
                if (chatType != UIHtmlText.ChatType.liaotian)
                {
                    if (chatType == UIHtmlText.ChatType.siliao)
                    {
                        this.html.Append(htmlText);
                    }
                }
                else
                {
                    this.html.Append(htmlText);
                }
            }
            if (isAddList)
            {
                this.realTextList.Add(htmlText);
            }
            result = htmlText;
        }
        else
        {
            result = null;
        }
        return result;
    }

    public void AddRange()
    {
        // Clearing afterwards stops the same texts from being added again on the next call.
        this.html.AppendFirstRange(this.realTextList);
        this.realTextList.Clear();
    }

    private string getSText(string infmsSText)
    {
        string text = string.Empty;
        text += infmsSText;
        return text;
    }

    public void AddTextN(string text, bool isHistory = true)
    {
        // The shield filter runs before any branch, so every path appends the filtered text.
        text = UIShieldFontConfig.IsTextBeShield(text, ShiledFontType.ChatMessage);
        UIHtmlText.ChatType chatType = this.chatType;
        if (chatType != UIHtmlText.ChatType.liaotian)
        {
            if (chatType == UIHtmlText.ChatType.siliao)
            {
                // For siliao, a non-history text is concatenated onto html.Text directly instead
                // of going through Append.
                if (!isHistory)
                {
                    this.html.Text += text;
                }
                else
                {
                    this.html.Append(text);
                }
            }
        }
        else
        {
            this.html.Append(text);
        }
    }

    public void initializeSiliao(string text, List<string> list)
    {
        this.html.Text = text;
        this.infmsSList.Clear();
    }

    /// <summary>
    /// Only the handle from the latest call is kept, so RemoveText removes only that entry.
    /// </summary>
    public void InitGliao(string text)
    {
        this.getNode = this.html.AppendFirst(text);
    }

    public int GetNode()
    {
        return this.getNode;
    }

    public void RemoveText()
    {
        this.html.Remove(this.getNode);
    }

    /// <summary>
    /// linkDetail is a '|'-separated string. Its first field picks the branch and its second is the
    /// item id used to look up a colour.
    /// </summary>
    private string toLink(string link, string linkDetail)
    {
        string[] fields = linkDetail.Split(new char[]
        {
            '|'
        });
        string result;
        if (fields[0].IndexOf("wuping") != -1)
        {
            string colorDataByItemId = ItemQualityLoad.GetColorDataByItemId(fields[1]);
            // Strips the square brackets from the quality colour, e.g. "[ff0000]" becomes
            // "ff0000", so it fits after "#c".
            string str = colorDataByItemId.Replace("[", string.Empty);
            string colorCode = str.Replace("]", string.Empty);
            string linkHtml = string.Concat(new string[]
            {
                "#h#c",
                colorCode,
                link,
                "{",
                linkDetail,
                "}",
                "#h"
            });
            result = linkHtml;
        }
        else if (fields[0] == "fujiang")
        {
            string emptyLink = string.Empty;
            result = emptyLink;
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Text without '[' is returned unchanged. Trace of "ab[x]cd": '[' at 2 emits text "ab"; ']' at
    /// 4 emits "[x]" from start 2; the last char at 6 emits "cd" from start 5.
    /// </summary>
    private string toHtml(string content)
    {
        List<UIHtmlText.Node> nodes = new List<UIHtmlText.Node>();
        int i = 0;
        int start = 0;
        string converted = string.Empty;
        if (content.IndexOf("[") != -1)
        {
            while (i < content.Length)
            {
                if (content[i] == '[')
                {
                    if (i > start)
                    {
                        UIHtmlText.TextNode textNode;
                        // When '[' is the final character, it is kept in the closing text node,
                        // because no later step would emit it.
                        if (i == content.Length - 1)
                        {
                            textNode = new UIHtmlText.TextNode(content.Substring(start, i - start + 1));
                        }
                        else
                        {
                            textNode = new UIHtmlText.TextNode(content.Substring(start, i - start));
                        }
                        nodes.Add(textNode);
                        start = i;
                    }
                }
                else if (content[i] == ']')
                {
                    // The segment runs from the last '[' or text start up to here, and "]" is
                    // added back, because Substring stops before it.
                    UIHtmlText.AnimNode animNode = new UIHtmlText.AnimNode(content.Substring(start, i - start) + "]");
                    nodes.Add(animNode);
                    start = i + 1;
                }
                else if (content[i] != '[' && content[i] != ']' && i == content.Length - 1)
                {
                    UIHtmlText.TextNode tailNode = new UIHtmlText.TextNode(content.Substring(start, i - start + 1));
                    nodes.Add(tailNode);
                }
                i++;
            }
            foreach (UIHtmlText.Node node in nodes)
            {
                converted += this.SwitchNodeText(node);
            }
        }
        else
        {
            converted = content;
        }
        return converted;
    }

    /// <summary>
    /// Plain nodes pass through. A bracketed node goes through ensureBq, and it comes back
    /// unchanged when ensureBq returns false.
    /// </summary>
    private string SwitchNodeText(UIHtmlText.Node node)
    {
        bool bqWanted = true;
        switch (node.type)
        {
            case 1:
                return node.text;
            case 2:
                {
                    bool isBq = this.ensureBq(node.text);
                    if (!isBq)
                    {
                        return node.text;
                    }
                    if (isBq == bqWanted)
                    {
                        // Example: "[/12]" becomes "12" before it is wrapped as an emote token.
                        node.text = node.text.Replace("[/", string.Empty).Replace("]", string.Empty);
                        if (this.chatType == UIHtmlText.ChatType.siliao)
                        {
                            // siliao tokens carry no size and switch to one colour; other chat
                            // types add the bqSize suffix and a different colour.
                            return "#W#a" + node.text + "#a#c232323";
                        }
                        string sizeSuffix = "{" + this.bqSize[0].ToString() + "," + this.bqSize[1].ToString() + "}";
                        return "#W#a" + node.text + ":" + sizeSuffix + "#a#c929292";
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
        }
        return string.Empty;
    }

    private bool ensureBq(string text)
    {
        return false;
    }
}

public class UILTMainAgent
{
    public UILTMainAgent()
    {

    }

    private static void RegediterMessage(int cmdid, NetCore.NetDispatcher.OnMessage fun)
    {

    }

    /// <summary>
    /// Both lists are iterated directly, so neither may be null. Each is copied entry by entry into
    /// a JSONArray inside the outgoing object.
    /// </summary>
    public void SendMsg(string message, List<string> linkNameList, List<string> linkDetailList, int channelId, long target)
    {
        JSONObject json = new JSONObject();
        JSONArray linkNames = new JSONArray();
        foreach (string linkName in linkNameList)
        {
            linkNames.put(linkName);
        }
        JSONArray linkDetails = new JSONArray();
        foreach (string linkDetail in linkDetailList)
        {
            linkDetails.put(linkDetail);
        }
        json.put("message", message);
        json.put("linkNameList", linkNames);
        json.put("linkDetailList", linkDetails);
        json.put("channelId", channelId);
        json.put("target", target);
        MainThread.instance.net.SocketSend(new Packet(1, 11, json));
    }
}
