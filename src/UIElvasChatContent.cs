/*
 * Chat view for the bot conversation. Questions and answers become MsgData records that
 * UIElvasChatLayout lays out, and link clicks in those records come back through GetLinkMsg.
 * GetLinkMsg builds a query from the link, adding player data according to the link type, and
 * sends it through the two callbacks UIAllianceElves registers. onReceiveAnswer normalises each
 * reply with UtilAllianceElves.StandardText, shows it, updates elvasSay and runs
 * UIAllianceElves.showFunc once. A list of up to 20 cached objects destroys its oldest entry when
 * full.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public class UIElvasChatContent : MonoBehaviour
{
    public UIElvasSay elvasSay;

    public UIElvasChatLayout chatLayoutManager;

    /// <summary>
    /// Holds the "mySelf" or "player" child of each chat object added by AddChatObjList, in order,
    /// for GetShowList.
    /// </summary>
    [HideInInspector] public List<GameObject> chatObjist = new List<GameObject>();

    [HideInInspector] public List<GameObject> chatObjCacheList = new List<GameObject>();

    /// <summary>
    /// The current question, set by pushMsg, GetLinkMsg and onReceiveAnswer. onReceiveAnswer passes
    /// it to SetEvaluationText.
    /// </summary>
    string quesText;

    int cacheNum = 20;

    public UIScrollView view;
    public OptScrollCustom optCustom;

    Action<string, bool> requestElvasAnswer;
    Action<string, string> requestLinkAnswer;
    public void SetRequestElvasAnswer(Action<string, bool> requestAnswer)
    {
        this.requestElvasAnswer = requestAnswer;
    }

    public void SetRequestLinkAnswer(Action<string, string> linkAnswer)
    {
        this.requestLinkAnswer = linkAnswer;
    }

    public List<UIWidget> GetShowList()
    {
        // Returns the UIWidget of each tracked object in order. An object without a UIWidget gives
        // a null entry.
        List<UIWidget> lis = new List<UIWidget>(chatObjist.Count);

        foreach (GameObject go in chatObjist)
        {
            lis.Add(go.GetComponent<UIWidget>());
        }

        return lis;
    }

    public void AddChatObjList(GameObject go)
    {
        // Uses the child named "mySelf" if present, otherwise "player"; go must have one of them.
        Transform tran = (go.transform.FindChild("mySelf") != null) ? go.transform.FindChild("mySelf") : go.transform.FindChild("player");
        chatObjist.Add(tran.gameObject);
    }

    public void DealCacheObjList(GameObject go)
    {
        // Holds at most cacheNum (20) objects, oldest first. Once full, the oldest is destroyed
        // and removed before go is appended, so the count stays at 20.
        if (chatObjCacheList.Count < cacheNum)
        {
            chatObjCacheList.Add(go);
        }
        else
        {
            GameObject temp = chatObjCacheList[0];

            Destroy(temp);

            chatObjCacheList.RemoveAt(0);

            chatObjCacheList.Add(go);
        }
    }

    public void pushMsg(string contentText)
    {
        // Echoes the text under the battle player's name and keeps it as the current question.
        this.addChatRecord(contentText, MainThread.instance.roleManager.battlePlayer.name);
        quesText = contentText;
    }

    void AnswerMsg(string text)
    {
        this.addChatRecord(text, "Elvas");
    }

    public void addChatRecord(string contentText, string playerName)
    {
        MsgData record = new MsgData();
        record.playerName = playerName;
        record.time = DateTime.Now.ToString("yyyy-M-d|H:mm");
        record.editContent = contentText;

        record.linkList = new List<string>();
        record.linkDetailList = new List<string>();
        // GetLinkMsg is passed as the link handler, so clicks on links in this record come back to
        // this class.
        chatLayoutManager.AddDown(record, GetLinkMsg);
    }

    /// <summary>
    /// For typed links, text holds the query before '@' and the echoed text after it. For example,
    /// a Vip link "rewards@Show rewards" at VIP 3 sends "VIP=3 rewards" and echoes "Show rewards".
    /// </summary>
    void GetLinkMsg(string text, linkContentType linkType)
    {
        quesText = text;
        if (linkType == linkContentType.None)
        {
            // A plain link is asked through question with echo on.
            if (requestElvasAnswer != null)
            {
                requestElvasAnswer(text, true);
            }
        }
        else if (linkType == linkContentType.Random)
        {
            string[] comArr = text.Split('@');

            if (requestLinkAnswer != null)
            {
                // Integer Random.Range excludes its upper bound, so the prefix is 1 to 9.
                int radomNum = UnityEngine.Random.Range(1, 10);
                requestLinkAnswer(radomNum + " " + comArr[0], comArr[1]);
            }
        }
        else if(linkType == linkContentType.Vip)
        {
            string[] comArr = text.Split('@');

            if (requestLinkAnswer != null)
            {
                int vipLevel = GameData.instance.summoner.VipLevel;
                requestLinkAnswer(string.Format("VIP={0} ",vipLevel) + comArr[0], comArr[1]);
            }
        }
        else if (linkType == linkContentType.Level)
        {
            string[] comArr = text.Split('@');

            if (requestLinkAnswer != null)
            {
                requestLinkAnswer(string.Format("Level={0} ",GameData.instance.summoner.level) + comArr[0], comArr[1]);
            }
        }
        else if (linkType == linkContentType.Sever)
        {
            string[] comArr = text.Split('@');

            if (requestLinkAnswer != null)
            {
                requestLinkAnswer("game_server=" + LoginManager.Instance.lastServerName + " " + comArr[0] , comArr[1]);
            }
        }
        else if (linkType == linkContentType.Uid)
        {
            string[] comArr = text.Split('@');

            if (requestLinkAnswer != null)
            {
                requestLinkAnswer(string.Format("game_uid={0} ",GameData.instance.summoner.id.dbid) + comArr[0], comArr[1]);
            }
        }
        else if (linkType == linkContentType.MsgAny)
        {
            // Example: "ask(@VIP@Level)@Shown". The group "(@VIP@Level)" is cut out, leaving
            // "ask@Shown". The closing ')' is dropped and the split gives "(", "VIP", "Level". The
            // loop builds "VIP=3 Level=20 " and sends "VIP=3 Level=20 ask" with "Shown" echoed.
            // Names it does not know add nothing.
            Match match = Regex.Match(text, @"\(@.*?\)");
            string matched = match.Value;
            text = text.Replace(matched, string.Empty);

     
            string newStr = matched;
            // Removes every occurrence of the group's last character, which is the closing ')'.
            newStr =  newStr.Replace(newStr[newStr.Length - 1].ToString(),string.Empty);
            
            string[] contentArr = newStr.Split('@');

            string arg = string.Empty;

            for (int i = 1; i < contentArr.Length; i++)
            {
                if (contentArr[i] == "VIP")
                {
                    arg += "VIP=" + GameData.instance.summoner.VipLevel + " ";
                }
                else if (contentArr[i] == "Level")
                {
                    arg += "Level=" + GameData.instance.summoner.level + " ";
                }
                else if (contentArr[i] == "game_server")
                {
                    arg += "game_server=" + LoginManager.Instance.lastServerName + " ";

                }
                else if (contentArr[i] == "game_uid")
                {
                    arg += "game_uid=" + GameData.instance.summoner.id.dbid + " ";
                }
            }

            string[] comArr = text.Split('@');

            if (requestLinkAnswer != null)
            {
                requestLinkAnswer(arg  + comArr[0], comArr[1]);
            }
        }
    }

    /// <summary>
    /// RequestElvasAnswer calls this with the prefixed question. StandardText writes the text to
    /// show into text. Outside the welcome phase, its result decides between an evaluation prompt
    /// and the greeting.
    /// </summary>
    public void onReceiveAnswer(string quesText,string answer)
	{
        string text;
        bool isEvasResult = false;
        isEvasResult = UtilAllianceElves.StandardText(out text, answer);
        this.quesText = quesText;

		AnswerMsg(text);

        if (isEvasResult && !UIAllianceElves.isWelcome)
        {
            elvasSay.SetEvaluationText(this.quesText, answer);
        }
        else
        {
            elvasSay.SetState(UIElvasSay.SayState.Greet);
            // UpdatePanel clears isFirstOpen right after the welcome request starts, so this
            // normally turns isWelcome off.
            if (UIAllianceElves.isWelcome)
            {
                UIAllianceElves.isWelcome = UIAllianceElves.isFirstOpen;
            }
        }

        // A question deferred on first open runs here, after this answer has been shown, and only
        // once.
        if (UIAllianceElves.showFunc != null)
        {
            UIAllianceElves.showFunc();
            UIAllianceElves.showFunc = null;
        }
	}

    void Awake()
    {
    }
}
