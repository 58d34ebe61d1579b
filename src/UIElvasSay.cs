/*
 * Shows a helper's speech bubble whose look is switched through UIItemEx by the SayState index: a
 * greeting, a yes/no evaluation question, or a reply after either button. Pressing yes or no sends
 * the stored question and answer as an HTTP GET, with result 1 or 0 and the player's details. The
 * matching reply shows only when the request succeeds, and timed Invokes bring the bubble back to
 * Greet.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class UIElvasSay : MonoBehaviour
{
    /// <summary>
    /// Member order matters because the int value is passed to itemEx.SetState.
    /// </summary>
    public enum SayState
    {
        Greet,
        YesOrNo,
        YesSay,
        NoSay,
    }
    public UIItemEx itemEx;
    public UIButton button_yes;
    public UIButton button_no;
    public UILabel content_say;
    public UISprite background;

    private string question;
    private string answer;
    public SayState sayState = SayState.Greet;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        EventDelegate.Set(button_yes.onClick, YesFunction);
        EventDelegate.Set(button_no.onClick, NoFunction);
    }

    public void SetEvaluationText(string question, string answer)
    {
        this.question = question;
        this.answer = answer;
        SetState(SayState.YesOrNo);
    }

    public void SetState(SayState sayState)
    {
        this.sayState = sayState;
        itemEx.SetState((int)sayState);

        // Each state change cancels any pending return first, so only the latest timer runs:
        // replies go back after 5 seconds, an open question after 60, and Greet stays put.
        if (sayState == SayState.NoSay || sayState == SayState.YesSay)
        {
            CancelInvoke("BackFirstState");
            Invoke("BackFirstState", 5f);
        }
        else if (sayState == SayState.YesOrNo)
        {
            CancelInvoke("BackFirstState");
            Invoke("BackFirstState", 60f);
        }
        else if (sayState == SayState.Greet)
        {
            CancelInvoke("BackFirstState");
        }
    }

    private void YesFunction()
    {
        StartCoroutine(SendEvaluation(1));
    }

    private void NoFunction()
    {
        StartCoroutine(SendEvaluation(0));
    }

    private void BackFirstState()
    {
        SetState(SayState.Greet);
    }

    private IEnumerator SendEvaluation(int result)
    {
        string url = "http://" + UtilAllianceElves.host + "/cgi-bin/save_evaluate.py?gameid={0}&question={1}&answer={2}&evaluate={3}&remarks={4}&encode=utf8";
        string gameid = "YOUR_GAME_ID";
        string evaluate = result.ToString();
        yield return 0;
        // The question, the answer and the remarks string are each URL-escaped before going into
        // the query, so an '&' or '=' inside them cannot split fields.
        string que = WWW.EscapeURL(question, Encoding.UTF8);
        string ans = WWW.EscapeURL(answer, Encoding.UTF8);
        string urs = string.Empty;
        urs = UniSDKU3DManager.Instance.SdkFullUid();
        int click = 0;
        string loginTime = ServerTimeSynch.loginTime.ToString("yyyy-MM-dd HH:mm:ss");
        string remarks = string.Format("game_uid={0},level={1},VIP={2},game_server={3},logintime={4},click={5},urs={6},phonenumber={7},nickname={8},gate={9},endless={10}", GameData.instance.summoner.id.dbid, GameData.instance.summoner.level, GameData.instance.summoner.VipLevel, LoginManager.Instance.lastServerName, loginTime, click, urs, "none", GameData.instance.summoner.name, "none", "none");
        remarks = WWW.EscapeURL(remarks, Encoding.UTF8);

        url = string.Format(url, gameid, que, ans, evaluate, remarks);

        WWW requestWWW = new WWW(url);

        float useTime = 0f;
        //直到网页访问完成或者超时才返回
        while (!requestWWW.isDone && (useTime < 3f))
        {
            useTime += Time.deltaTime;
            yield return 0;
        }

        //超时断开
        if (useTime >= 3f || !string.IsNullOrEmpty(requestWWW.error))
        {
            Debuger.LogError("LogError:" + requestWWW.error);
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("请求服务器失败"), 0);
            yield break;
        }
        if (result == 0)
        {
            SetState(SayState.NoSay);
        }
        else if (result == 1)
        {
            SetState(SayState.YesSay);
        }
        requestWWW.Dispose();
    }
}
