/*
 * Chat panel that sends questions to a remote bot over HTTP and routes replies to the chat view,
 * the hot-word page or the activity-column page. Three buttons switch tabs through button_ex and
 * ButtonState, and a fourth opens the GM site. Every request goes through SendMsg, which starts
 * RequestElvasAnswer. That coroutine builds a GET query from the channel-prefixed question and a
 * player profile, waits up to three seconds, and hands the reply to the caller's callback. The
 * static isFirstOpen, isWelcome and showFunc are shared with UIElvasChatContent. On first open
 * they send a welcome text and hold back any string parameter until an answer has been shown.
 */
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections;

public class UIAllianceElves : UIPanelBase
{
    public UIButton button_elvas;
    public UIButton button_recommendElvas;
    public UIButton button_activityColumn;
    public UIButton button_customerService;

    public UIElvasSay elvasSay;
    public UIElvasChatContent talk_1;
    public UIHotWordLayout hotWordPage;
    public UIActivityColumnLayout activityColumnPage;


    public UIButton button_send;
    public UIInput mInput;

    public UIItemEx button_ex;

    public string firstOpenWelcomeText;
    public GameObject customerCdCollider;
    
    /// <summary>
    /// Channel short-hand matched from the SDK uid in Awake. RequestElvasAnswer puts "ch=" plus
    /// this value in front of every question.
    /// </summary>
    public static string allianceSuffix;
    /// <summary>
    /// Set true in Awake and cleared by the first UpdatePanel. It picks the starting tab in
    /// OnEnable (chat on first open, the second tab afterwards) and whether the welcome text is
    /// sent.
    /// </summary>
    public static bool isFirstOpen;
    /// <summary>
    /// Starts equal to isFirstOpen. While it is true, UIElvasChatContent.onReceiveAnswer shows the
    /// greeting instead of an evaluation and then copies isFirstOpen into it.
    /// </summary>
    public static bool isWelcome;

    public System.Action<string> onReceiveHotWord { get; set; }
    public delegate void ReceiveShowFunc();

    /// <summary>
    /// One-shot question stored on first open. UIElvasChatContent.onReceiveAnswer runs it after
    /// showing an answer and then sets it to null.
    /// </summary>
    public static ReceiveShowFunc showFunc;

    /// <summary>
    /// Resets the shared static state for each new instance, so a newly created panel behaves as a
    /// first open.
    /// </summary>
    void Awake()
    {
        string uid = UniSDKU3DManager.Instance.SdkFullUid(); 
        allianceSuffix = AllianceSuffixConfigLoad.GetShortHandByMatch(uid);
        isFirstOpen = true;
        isWelcome = isFirstOpen;
    }

    void OnEnable()
    {
        if (!isFirstOpen)
        {
            ToTalk_2();
        }
        else
        {
            ToTalk_1();
        }
    }

    public static void Open(string text)
    {
        NGUIManager.instance.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_ALLIANCE_ELVAS), text);
    }

    /// <summary>
    /// Wires the buttons. The two Set calls on talk_1 let links clicked in chat records call back
    /// into question and questionRandomArg.
    /// </summary>
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;

        shouldHideMainCam = false;

        isLayerOne = true;

        if (button_send != null)
        {
            EventDelegate.Set(button_send.onClick, askQuestion);
        }

        if (button_elvas != null)
        {
            EventDelegate.Set(button_elvas.onClick, ToTalk_1);
        }
        if (button_recommendElvas != null)
        {
            EventDelegate.Set(button_recommendElvas.onClick, ToTalk_2);
        }

        if (button_activityColumn != null)
        {
            EventDelegate.Set(button_activityColumn.onClick, ToTalk_3);
        }

        if (button_customerService != null)
        {
            EventDelegate.Set(button_customerService.onClick, ToTalk_4);
        }

        talk_1.SetRequestElvasAnswer(question);
        talk_1.SetRequestLinkAnswer(questionRandomArg);

    }

    public override void UpdatePanel(object parms)
    {
        // Invoke with zero delay hands the guide sound to Unity's invoke scheduling rather than
        // playing it inline.
        Invoke("playGuideSound", 0);
        // Both pages are re-initialised on every update. Their keyword requests are sent only
        // while a page holds no words, so later opens do not fetch again.
        hotWordPage.init(new Action<string>(questionHotWord));
        requestHotWord();

        activityColumnPage.init(new Action<string>(questionHotWord));
        RequestActivityColumnWord();

        // On first open, the welcome text is sent without echo (isClick false), and a string parms
        // is wrapped in showFunc to be asked after an answer arrives. Later opens ask a string
        // parms at once.
        if (isFirstOpen)
        {
            question(firstOpenWelcomeText, false);
            isFirstOpen = false;

            if (parms is string)
            {
                showFunc = () =>
                {
                    question((string)parms, true);
                };
            }
        }
        else if(parms is string)
        {
            string text = (string)parms;
            question(text, true);
        }

        if (elvasSay != null)
        {
            elvasSay.SetState(UIElvasSay.SayState.Greet);
        }
        button_activityColumn.gameObject.SetActive(true);



        // If there is no config data or no GM SDK, the customer-service button is hidden, but only
        // on mobile platforms.
        if (UniSDKU3DManager.current_sdk_cfg_data == null || !UniSDKU3DManager.current_sdk_cfg_data.has_gmSDK)
        {
            if (Application.isMobilePlatform)
            {
                if (button_customerService != null)
                {
                    button_customerService.gameObject.SetActive(false);
                }
            }
        }


        
    }

    void playGuideSound()
    {
        SndManage.PlayTalkSnd("guide_54");
    }

    void ToTalk_1()
    {
        button_ex.SetState(0, true, true);
        ButtonState(0);
    }

    void ToTalk_2()
    {
        button_ex.SetState(1, true, true);
        ButtonState(1);

        elvasSay.SetState(UIElvasSay.SayState.Greet);
    }

    void ToTalk_3()
    {
        button_ex.SetState(2, true, true);
        ButtonState(2);

        elvasSay.SetState(UIElvasSay.SayState.Greet);
    }

    /// <summary>
    /// Opens the GM site and enables customerCdCollider. HideCdCollider turns it off again five
    /// seconds later.
    /// </summary>
    void ToTalk_4()
    {
        MainThread.instance.nguiManager.gmAgent.OpenGMSite();
        customerCdCollider.SetActive(true);
        Invoke("HideCdCollider", 5f);
    }

    void HideCdCollider()
    {
        customerCdCollider.SetActive(false);
    }

    void askQuestion()
    {
        // An empty input shows a hint and sends nothing. Otherwise the text is asked and the input
        // is cleared.
        if (mInput.value == string.Empty)
        {
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("提问内容不能为空"), 0f);

            return;
        }
        question(mInput.value);
        mInput.value = string.Empty;
    }

    /// <summary>
    /// Switches to the chat tab if talk_1 is hidden. isClick only decides whether the question is
    /// echoed; the click flag sent to the server is false here.
    /// </summary>
    void question(string content,bool isClick = true)
    {
        if (!talk_1.gameObject.activeSelf)
        {
            ToTalk_1();
        }
        if (isClick)
        {
            talk_1.pushMsg(content);
        }

        SendMsg(content, false,talk_1.onReceiveAnswer, false);
    }

    /// <summary>
    /// textSend goes to the server while textShow is echoed. This lets link answers add prefixes
    /// such as "VIP=3 " to the query without showing them.
    /// </summary>
    void questionRandomArg(string textSend, string textShow)
    {
        if (!talk_1.gameObject.activeSelf)
        {
            ToTalk_1();
        }
        
        talk_1.pushMsg(textShow);

        SendMsg(textSend, false, talk_1.onReceiveAnswer, false);
    }


    /// <summary>
    /// Click callback for both pages. It echoes the word and asks it with isHotWord set.
    /// </summary>
    void questionHotWord( string content)
    {
        if(!talk_1.gameObject.activeSelf)
        {
            ToTalk_1();
        }
        talk_1.pushMsg(content);

        SendMsg(content, true, talk_1.onReceiveAnswer, false);
    }

    void requestHotWord()
    {
        // Passing isRequestHotWord true makes RequestElvasAnswer append level, VIP and server to
        // the keyword. RequestActivityColumnWord passes false and leaves them off.
        if(hotWordPage != null && hotWordPage.getHotWordCount() <= 0)
        {
            SendMsg(hotWordPage.requestKeyWord, false, hotWordPage.onReceiveHotWord, false, true);
        }
    }


    void RequestActivityColumnWord()
    {
        if (activityColumnPage != null && activityColumnPage.getHotWordCount() <= 0)
        {
            SendMsg(activityColumnPage.requestKeyWord, false, activityColumnPage.onReceiveHotWord, false,false);
        }
    }
    /// <summary>
    /// Sets state 1 on the item at index in the group's m_itemExList and 0 on every other item. An
    /// index past the list leaves all items at 0.
    /// </summary>
    void ButtonState(int index)
    {
        UIItemExGroup group = button_ex.GetComponent<UIItemExGroup>();
        int nIndex = 0;
        foreach(UIItemEx item in group.m_itemExList)
        {
            if(nIndex == index)
            {
                item.SetState(1, true, true);
            }
            else
            {
                item.SetState(0, true, true);
            }
            nIndex++;
        }
    }

    /// <summary>
    /// Each call starts its own coroutine, so several requests can be in flight and their callbacks
    /// run in the order the downloads finish.
    /// </summary>
    public void SendMsg(string contentText, bool isHotWord, Action<string, string> onReceiveAnswer,bool isClick = false,bool isRequestHotWord =false)
    {
        StartCoroutine(RequestElvasAnswer(contentText, isHotWord, onReceiveAnswer, isClick,isRequestHotWord));
    }

    IEnumerator RequestElvasAnswer(string content, bool isHotWord, Action<string, string> onReceiveAnswer, bool isClick = false, bool isRequestHotWord = false)
    {
        // The {0} and {1} placeholders receive the escaped question and the escaped profile
        // further down.
        string url = "http://" + UtilAllianceElves.host + "/cgi-bin/bot.cgi?ques={0}&user={1}&encode=utf8";
		string urs = string.Empty;
		urs = UniSDKU3DManager.Instance.SdkFullUid();
			
		// For example, with allianceSuffix "ab" and question "hi", content becomes "ch=ab,hi". The
		// callback later receives this prefixed text as the question.
		content = "ch="+allianceSuffix+"," + content;
		int click = isClick ? 1 : 0;

        string loginTime = ServerTimeSynch.loginTime.ToString("yyyy-MM-dd HH:mm:ss");
        // Comma-separated key=value profile; phonenumber, gate and endless are sent as "none".
        string users = string.Format("game_uid={0},level={1},VIP={2},game_server={3},logintime={4},click={5},urs={6},phonenumber={7},nickname={8},gate={9},endless={10}", GameData.instance.summoner.id.dbid, GameData.instance.summoner.level, GameData.instance.summoner.VipLevel, LoginManager.Instance.lastServerName, loginTime, click, urs, "none", GameData.instance.summoner.name, "none", "none");

        if (isRequestHotWord)
        {
            content += string.Format(",level={0},VIP={1},game_server={2}", GameData.instance.summoner.level, GameData.instance.summoner.VipLevel, LoginManager.Instance.lastServerName);
        }
        // Waits one frame before building the request.
        yield return 0;

        // Both parts are escaped as UTF-8 before they go into the query, so the commas and = signs
        // inside them stay within their parameter.
        string ques = WWW.EscapeURL(content, Encoding.UTF8);
        users = WWW.EscapeURL(users, Encoding.UTF8);
		url = string.Format(url, ques, users);

		WWW requestWWW = new WWW(url);

        float useTime = 0;

        // The timeout counts frame time: the loop stops once 3 seconds of deltaTime have built up,
        // even if the download is still running.
        while (!requestWWW.isDone && useTime < 3)
        {
            useTime += Time.deltaTime;
            yield return 0;
        }

        // On timeout or a non-empty error, a hint is shown and the callback is not called.
        if (useTime >= 3 || !string.IsNullOrEmpty(requestWWW.error))
        {
            Debuger.LogError("LogError:" + requestWWW.error);
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("请求服务器失败"), 0);
            yield break;
        }


        if (onReceiveAnswer != null)
        {
            onReceiveAnswer(content, requestWWW.text);
        }

        requestWWW.Dispose();
    }
}
