using PackTool;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using JALVIVO;

/// <summary>
/// Builds the NGUISymbolText markup for one chat view: emoticon codes, item links and bracketed
/// tags are rewritten before being appended.
/// </summary>
public class UIHtmlText
{
    public enum ChatType
    {
        liaotian,
        siliao
    }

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

    private Vector2 bqSize;

    public List<List<JALVIVO.RenderNode.NodeBase>> nodeBaseList = new List<List<JALVIVO.RenderNode.NodeBase>>();

    private List<string> infmsGList = new List<string>();

    private List<string> infmsSList = new List<string>();

    private List<string> realTextList = new List<string>();

    private static int linkNameCount;

    private int getNode;

    /// <summary>
    /// type is cast straight to ChatType, so only 0 (liaotian) and 1 (siliao) reach an Append
    /// branch in AddText and AddTextN. bqData, when given, needs at least two entries: width then
    /// height.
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
    /// Counts how many link names occur anywhere in text, not how many times each occurs, and also
    /// stores the count in the shared static field.
    /// </summary>
    public static int GetLinkCount(string text, List<string> linkList)
    {
        List<string> list = new List<string>();
        foreach (string current in linkList)
        {
            if (text.IndexOf(current) != -1)
            {
                list.Add(current);
            }
        }
        UIHtmlText.linkNameCount = list.Count;
        return UIHtmlText.linkNameCount;
    }

    public string DealMsgShow(string text)
    {
        string text2 = text;
        if (!string.IsNullOrEmpty(text))
        {
            Regex regex = new Regex("#\\d{1,3}");
            text2 = regex.Replace(text2, new MatchEvaluator(this.DealBqTransLate));
        }
        return text2;
    }

    public string AddShowText(string text)
    {
        string text2 = text;
        if (!string.IsNullOrEmpty(text))
        {
            Regex regex = new Regex("#\\d{1,3}");
            text2 = regex.Replace(text2, new MatchEvaluator(this.DealBqTransLate));
        }
        this.html.Append(text2);
        return text2;
    }

    /// <summary>
    /// A zero bqSize means no explicit size, so the code is wrapped without the ":{w,h}" suffix.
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
    /// the same index in the filtered detail list, because list2[i] is read with list[i].
    /// </summary>
    public string AddText(string text, List<string> linkList = null, List<string> linkDetailList = null, bool isScreen = true, bool isAddList = false)
    {
        string result;
        if (!string.IsNullOrEmpty(text))
        {
            List<string> list = new List<string>();
            List<string> list2 = new List<string>();
            if (linkList != null)
            {
                foreach (string current in linkList)
                {
                    if (text.IndexOf(current) != -1)
                    {
                        list.Add(current);
                    }
                }
            }
            if (linkDetailList != null)
            {
                foreach (string current2 in linkDetailList)
                {
                    string[] array = current2.Split(new char[]
                    {
                        '|'
                    });
                    // Detail entries are "kind|itemId|name". Only "wuping" kinds whose "[name]"
                    // appears in text are kept, and their order must follow linkList for the
                    // pairing below.
                    if (!(array[0] == "fujiang"))
                    {
                        if (array[0].IndexOf("wuping") != -1)
                        {
                            if (text.IndexOf("[" + array[2] + "]") != -1)
                            {
                                list2.Add(current2);
                            }
                        }
                    }
                }
            }
            string text2 = string.Empty;
            if (linkList != null && linkList.Count != 0)
            {
                string[] array2 = null;
                // Splitting on every link name gives one more piece than there are matches. Piece
                // i is followed by link i, and pieces after list.Count are dropped.
                array2 = text.Split(linkList.ToArray(), StringSplitOptions.None);
                for (int i = 0; i < array2.Length; i++)
                {
                    if (i < list.Count)
                    {
                        text2 = text2 + this.toHtml(array2[i]) + this.toLink(list[i], list2[i]);
                    }
                    else if (i == list.Count)
                    {
                        text2 += this.toHtml(array2[i]);
                    }
                }
            }
            else
            {
                text2 = this.toHtml(text);
            }
            if (isScreen)
            {
                UIHtmlText.ChatType chatType = this.chatType;
                if (chatType != UIHtmlText.ChatType.liaotian)
                {
                    if (chatType == UIHtmlText.ChatType.siliao)
                    {
                        this.html.Append(text2);
                    }
                }
                else
                {
                    this.html.Append(text2);
                }
            }
            // With isAddList, the result is held until AddRange pushes the whole batch to the
            // front of the view.
            if (isAddList)
            {
                this.realTextList.Add(text2);
            }
            result = text2;
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Prepends the batched lines in one call and empties the batch, so a second call adds nothing.
    /// </summary>
    public void AddRange()
    {
        this.html.AppendFirstRange(this.realTextList);
        this.realTextList.Clear();
    }

    private string getSText(string infmsSText)
    {
        string text = string.Empty;
        text += infmsSText;
        return text;
    }

    /// <summary>
    /// Runs the shield filter first. For siliao, non-history text is concatenated onto Text instead
    /// of appended as a new entry.
    /// </summary>
    public void AddTextN(string text, bool isHistory = true)
    {
        text = UIShieldFontConfig.IsTextBeShield(text, ShiledFontType.ChatMessage);
        UIHtmlText.ChatType chatType = this.chatType;
        if (chatType != UIHtmlText.ChatType.liaotian)
        {
            if (chatType == UIHtmlText.ChatType.siliao)
            {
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
    /// Keeps the handle of the node put first so RemoveText can take it out later. Only the most
    /// recent handle is kept.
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
    /// The item colour is taken from the quality config with its brackets stripped, giving
    /// "#h#c&lt;colour&gt;&lt;name&gt;{&lt;detail&gt;}#h". fujiang links yield an empty string, and
    /// other kinds yield null.
    /// </summary>
    private string toLink(string link, string linkDetail)
    {
        string[] array = linkDetail.Split(new char[]
        {
            '|'
        });
        string result;
        if (array[0].IndexOf("wuping") != -1)
        {
            string colorDataByItemId = ItemQualityLoad.GetColorDataByItemId(array[1]);
            string str = colorDataByItemId.Replace("[", string.Empty);
            string str2 = str.Replace("]", string.Empty);
            string text = string.Concat(new string[]
            {
                "#h#c",
                str2,
                link,
                "{",
                linkDetail,
                "}",
                "#h"
            });
            result = text;
        }
        else if (array[0] == "fujiang")
        {
            string text2 = string.Empty;
            result = text2;
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Splits content at brackets: plain runs become TextNodes and each "[...]" span becomes an
    /// AnimNode, which SwitchNodeText renders.
    /// </summary>
    private string toHtml(string content)
    {
        List<UIHtmlText.Node> list = new List<UIHtmlText.Node>();
        int i = 0;
        int num = 0;
        string text = string.Empty;
        if (content.IndexOf("[") != -1)
        {
            while (i < content.Length)
            {
                if (content[i] == '[')
                {
                    if (i > num)
                    {
                        UIHtmlText.TextNode item;
                        // A '[' in the last position is kept inside the trailing text node, since
                        // no later step would add it.
                        if (i == content.Length - 1)
                        {
                            item = new UIHtmlText.TextNode(content.Substring(num, i - num + 1));
                        }
                        else
                        {
                            item = new UIHtmlText.TextNode(content.Substring(num, i - num));
                        }
                        list.Add(item);
                        num = i;
                    }
                }
                else if (content[i] == ']')
                {
                    // Takes from the last '[' (or the last cut) up to this ']' and re-adds the ']'
                    // that Substring excludes.
                    UIHtmlText.AnimNode item2 = new UIHtmlText.AnimNode(content.Substring(num, i - num) + "]");
                    list.Add(item2);
                    num = i + 1;
                }
                else if (content[i] != '[' && content[i] != ']' && i == content.Length - 1)
                {
                    UIHtmlText.TextNode item3 = new UIHtmlText.TextNode(content.Substring(num, i - num + 1));
                    list.Add(item3);
                }
                i++;
            }
            foreach (UIHtmlText.Node current in list)
            {
                text += this.SwitchNodeText(current);
            }
        }
        else
        {
            text = content;
        }
        return text;
    }

    /// <summary>
    /// Type 1 passes through unchanged. Type 2 is converted to emoticon markup only when ensureBq
    /// accepts it; otherwise the bracket text is returned as is.
    /// </summary>
    private string SwitchNodeText(UIHtmlText.Node node)
    {
        bool flag = true;
        switch (node.type)
        {
            case 1:
                return node.text;
            case 2:
                {
                    bool flag2 = this.ensureBq(node.text);
                    if (!flag2)
                    {
                        return node.text;
                    }
                    if (flag2 == flag)
                    {
                        node.text = node.text.Replace("[/", string.Empty).Replace("]", string.Empty);
                        if (this.chatType == UIHtmlText.ChatType.siliao)
                        {
                            // Private chat omits the size suffix and uses a different trailing
                            // colour from public chat.
                            return "#W#a" + node.text + "#a#c232323";
                        }
                        string text = "{" + this.bqSize[0].ToString() + "," + this.bqSize[1].ToString() + "}";
                        return "#W#a" + node.text + ":" + text + "#a#c929292";
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns false for every input, so the emoticon branch in SwitchNodeText never runs.
    /// </summary>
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
    /// linkNameList and linkDetailList are sent as parallel arrays; both must be non-null because
    /// they are enumerated.
    /// </summary>
    public void SendMsg(string message, List<string> linkNameList, List<string> linkDetailList, int channelId, long target)
    {
        JSONObject jSONObject = new JSONObject();
        JSONArray jSONArray = new JSONArray();
        foreach (string current in linkNameList)
        {
            jSONArray.put(current);
        }
        JSONArray jSONArray2 = new JSONArray();
        foreach (string current2 in linkDetailList)
        {
            jSONArray2.put(current2);
        }
        jSONObject.put("message", message);
        jSONObject.put("linkNameList", jSONArray);
        jSONObject.put("linkDetailList", jSONArray2);
        jSONObject.put("channelId", channelId);
        jSONObject.put("target", target);
        MainThread.instance.net.SocketSend(new Packet(1, 11, jSONObject));
    }
}
