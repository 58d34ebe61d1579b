/*
 * Post-level card-flip reward panel. UpdatePanel resets the flags and plays the intro tween. About
 * 1.7 seconds later a card click, or an automatic pick after 12 seconds in Update, locks the panel
 * and sends the chosen index through RewardBoxChoose. ReceiveRewardResult fills all four cards and
 * points the flip tween's elements at the chosen and unchosen cards. BackMainCity first skips a
 * running flip animation and leaves for the main city on a later call. InitImp registers the panel
 * with the level role agent, and OnDispose clears that registration.
 */
using System;
using UnityEngine;

public class UIPanelLevelRewardNew : UIPanelBase
{

    public UICardRewardItem[] cards;
    public UIButton m_touchClose;
    public UITweenExSequence m_startTween;
    public UITweenExSequence m_clickTween;
    public UITweenExSequence tweenImmediately;

    LevelRoleAgent levelRoleAgent;

    /// <summary>
    /// Set once the reward result arrives; after that, card clicks leave the level instead of
    /// choosing.
    /// </summary>
    [HideInInspector]
    public bool isChooseed = false;
    /// <summary>
    /// Set when a choice is sent; it blocks further choices and the 12-second auto-pick.
    /// </summary>
    [HideInInspector]
    public bool isLock = false;

    //开始等待时间
    [HideInInspector]
    public float m_startTimeCount = 0f;
    //选择玩家时间
    [HideInInspector]
    public float m_chooseTimeCount = 0f;

    /// <summary>
    /// Time when a flip animation was skipped; leaving needs more than one second after it.
    /// </summary>
    float lastTouchToEnd = 0f;

    GameObject fxImmediatelyShow = null;
    GameObject fxImmediatelyClose = null;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        levelRoleAgent = GameData.instance.levelRoleAgent;
        levelRoleAgent.RegisterRewardPanel(this);
        EventDelegate.Add(m_touchClose.onClick, BackMainCity);
        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {
        levelRoleAgent.RegisterRewardPanel(null);
    }

    /// <summary>
    /// 能选择
    /// </summary>
    /// <returns></returns>
    public bool CanChooseCard()
    {
        // If Update stamped the start at 5.0, clicks are allowed only after unscaled time 6.7;
        // before the stamp, choosing is never allowed.
        return !isLock && m_startTimeCount != 0f && Time.unscaledTime - m_startTimeCount > 1.7f;
    }

    /// <summary>
    /// 能关闭
    /// </summary>
    /// <returns></returns>
    public bool CanTouchClose()
    {
        return m_touchClose.gameObject.activeInHierarchy && m_touchClose.isEnabled;
    }

    public void BackMainCity()
    {
        // While the flip tween plays, the first call skips it: it stops the tween, plays the
        // immediate sequence, swaps the chosen card's effects and plays "card_ani4" on elements 10
        // to 13, then returns without leaving.
        if( m_clickTween.IsPlaying)
        {
            m_clickTween.enabled = false;
            tweenImmediately.ResetStop();
            fxImmediatelyShow.SetActive(true);
            fxImmediatelyClose.SetActive(false);
            for(int i=0;i<4 ;i++)
            {
                UISeqElement seqE = m_clickTween.FindElement(10+i);
                seqE.PlayAnimator(seqE.m_go, "card_ani4");
            }
            lastTouchToEnd = Time.realtimeSinceStartup;
            return;
        }

        // Leaves only when more than one second has passed since a skip. While lastTouchToEnd is
        // still 0, any call more than one second after startup leaves at once.
        if (Time.realtimeSinceStartup - lastTouchToEnd > 1f )
        {
            HUDRoot.ClearHide();
            mainThread.ChangeZhucheng(null);
        }
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
   }

    public override void UpdatePanel(object parms)
    {
        // The panel disposes itself instead of resetting when the game is already in the main city
        // or changing rooms.
        if (MainThread.instance.IsMainCity() || MainThread.instance.roomManager.isChangeing)
        {
            MainThread.instance.nguiManager.DisposePanel(this);
            return;
        }
        isChooseed = false;
        isLock = false;
        //开始等待时间
        m_startTimeCount = 0f;
        //选择玩家时间
        m_chooseTimeCount = 0f;
        for (int i = 0; i < cards.Length; i++)
        {
            UICardRewardItem card = cards[i];
            card.Init(this, i);
        }
        m_clickTween.ResetStop();
        m_startTween.ResetPlay();
    }

    /// <summary>
    /// 发送选择
    /// </summary>
    /// <param name="index"></param>
    public void RewardBoxChoose(int index)
    {
        bool isLeft = true;
        // Sends the room's level id, the byte 1 and the card index.
        NetMap.SendReqRewardType(levelRoleAgent.room.mMapLevelInfo.levelId, (byte)(isLeft ? 1 : 2), index);
    }

    /// <summary>
    /// 翻牌完成
    /// </summary>
    public void ReceiveRewardResult(string[] rewardItems, byte index)
    {
        m_startTween.enabled = false;
        isChooseed = true;
        string[] arr;
        int j = 0;
        // Expects at least four "itemId,count" strings. The chosen card takes elements 17, 18, 10
        // and 19, and the other cards take 11, 12 and 13 in card order. For index 2, cards 0, 1
        // and 3 get 11, 12 and 13.
        for (int i = 0; i < 4; ++i)
        {
            arr = rewardItems[i].Split(',');
            // int.Parse throws when the count part is not numeric.
            cards[i].SetValue(new ItemDropWeight(arr[0], int.Parse(arr[1])));
            if (i == index)
            {
                UISeqElement seqE = m_clickTween.FindElement(17);
                UISeqElement seqE2 = m_clickTween.FindElement(18);
                UISeqElement seqE3 = m_clickTween.FindElement(10);
                UISeqElement seqE4 = m_clickTween.FindElement(19);
                Transform tranClose = cards[i].transform.FindChild("card/fx_ui_fanzhuankapai");
                // These effects are kept for the skip branch of BackMainCity.
                fxImmediatelyClose = seqE.m_go = tranClose.gameObject;
                Transform tranShowClose = cards[i].transform.FindChild("card/fx_ui_fanzhuankapai_1");
                seqE2.m_go = tranShowClose.gameObject;
                Transform tranShow = cards[i].transform.FindChild("card/fx_ui_fanzhuankapai_0");
                fxImmediatelyShow = seqE4.m_go = tranShow.gameObject;
                Transform tranCard = cards[i].transform.FindChild("card");
                seqE3.m_go = tranCard.gameObject;
            }
            else
            {
                UISeqElement seqE = m_clickTween.FindElement(11 + j);
                Transform tranCard = cards[i].transform.FindChild("card");
                seqE.m_go = tranCard.gameObject;
                j++;
            }
        }
        m_clickTween.ResetPlay();       
    }

    void Update()
    {
        // Does nothing until InitImp has set mainThread.
        if (mainThread == null) return;

        if (!isLock)
        {//12S还不点 则自动选择一个
            if (m_startTimeCount == 0f)
            {
                m_startTimeCount = Time.unscaledTime;
            }
            else if (Time.unscaledTime - m_startTimeCount > 12)
            {
                isLock = true;
                // The int overload of Random.Range excludes its maximum, so the auto-pick is card
                // 0, 1 or 2.
                RewardBoxChoose(UnityEngine.Random.Range(0, 3));
            }
        }
    }

}
