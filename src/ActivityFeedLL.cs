/*
 * Runs the feed activity panel: the player spends diamonds to feed an animated character and gets
 * a diamond return from a table keyed by feed count. A feed click sends ACTIVITY_FEED and
 * activates topCantClick, which marks a feed animation in progress. The reply then reaches
 * onReceiveFeed and is held in feedResult while a coroutine and two timed Invokes play the feed,
 * fill the progress bar and finally apply the result. feedResultUpdate writes the new totals back
 * into the agent's cached activity JSON, so UpdatePanel, which replays that cache, shows current
 * values on reopen. updateFeedReward refreshes the labels or closes the panel once the end time
 * passes, and Update polls the countdown every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivityFeedLL : UIPanelBase
{
    public UIButton m_btnFeed;
    public UILabel m_lblFeedCost;
    public UILabel[] m_lblFeedReward;
    public UILabel m_lblFeedLeftTime;
    public UILabel m_lblMaxReward;
    public UILabel m_lblLeftFeedCount;
    public UILabel m_lblHaveReward;
    public DrawluoluoCamera m_drawluoluoCamera;
   
    private bool isUpdateFeedRewardTime = false;

    /// <summary>
    /// Running total of returned diamonds. It is seeded from the cached "feedReturn" and raised by
    /// each applied feed result.
    /// </summary>
    private int rewardCound;

    //是否可以点击屏幕
    public UIPanel topCantClick;

    /// <summary>
    /// Reply held while the animation plays; null when no result is pending.
    /// </summary>
    private JSONObject feedResult;

    //进度条
    public UITweenExProgress progressBar;
    //流动光
    public GameObject flowFlash;
    //收尾光
    public GameObject finalFlash;
    //动画时间
    public float bofangjindu = 5f;
    /// <summary>
    /// Delay in seconds from the feed call to laterShowFeedResult. With the defaults the bar starts
    /// at 5 s, its 2 s tween ends at 7 s, and the result is applied at 8 s.
    /// </summary>
    public float bofangjiesujiemian = 8f;
    /// <summary>
    /// Target fill of the progress bar, recomputed per feed from the matched reward slot; it keeps
    /// its previous value when no slot matches.
    /// </summary>
    private float progressBarPers = 0.2f;
    /// <summary>
    /// Subtracted from the fill target, so the bar ends slightly short of each fifth.
    /// </summary>
    public float flowFlashoffsetX = 0.025f;

    OperatingActivitiesAgent operatingActivityAgent;

    protected override void InitImp(MainThread thread, object parms)
    {
        isLayerOne = false;
        mainThread = thread;

        operatingActivityAgent = mainThread.nguiManager.operatingActivitiesAgent;

        init();
    }

    public override void UpdatePanel(object parms)
    {
        // Replays the cached activity JSON to refresh counters and labels, then registers
        // onReceiveFeed so feed replies come to this panel.
        onReceiveFeedReward(mainThread.nguiManager.operatingActivitiesAgent.cacheActivityJsonData);

        operatingActivityAgent.setReceiveFeed(onReceiveFeed);
    }

    //打开面板有动画,动画播放完成之后,再播放洛洛动画
    public override void OnOpenAniEnd()
    {
        showLuoluo();
    }

	public override void ClosePanel()
	{
		// Hides the character before the base close runs.
		hideLuoluo();
		base.ClosePanel();
	}


    public void init()
    {
        if (m_btnFeed != null)
        {
            EventDelegate.Set(m_btnFeed.onClick, onClickFeed);
        }
    }

    public void showLuoluo()
    {
        m_drawluoluoCamera.gameObject.SetActive(true);
        m_drawluoluoCamera.playAndShow();
    }

    public void hideLuoluo()
    {
        if (m_drawluoluoCamera != null)
        {
            m_drawluoluoCamera.gameObject.SetActive(false);
        }
    }

    public void onReceiveFeedReward(JSONObject jsonContent)
    {
        OperatingActivitiesAgent.feedCount = jsonContent.getInt("feedCount");
        rewardCound = jsonContent.getInt("feedReturn");
        long time = jsonContent.getLong("feedLLEndTime");
        OperatingActivitiesAgent.feedLLEndTime = UIHelper.JavaTicks2DateTime(time);
        // While a feed animation is in progress the label refresh is skipped; updateFeedReward is
        // instead passed to the diamond panel opened when the held result is applied.
        if (topCantClick == null || topCantClick.gameObject.activeSelf == false)
        {
            updateFeedReward();
        }
    }

    /// <summary>
    /// Applies one feed reply: "getStone" is added to the running total, and "count" and "endDate"
    /// replace the stored feed count and end time; all three are written back into the cached
    /// activity JSON. With getDiamondPanel true it also opens the diamond panel with
    /// updateFeedReward as its callback and hides the end flash.
    /// </summary>
    private void feedResultUpdate(JSONObject jsonObject,bool getDiamondPanel = true)
    {
        int rewardNum = jsonObject.getInt("getStone");
        if (getDiamondPanel)
        {
            UIPanelGetDiamond.open(updateFeedReward, rewardNum);
            finalFlash.gameObject.SetActive(false);
        }
            

        rewardCound += rewardNum;
        mainThread.nguiManager.operatingActivitiesAgent.cacheActivityJsonData.put("feedReturn", rewardCound);

        OperatingActivitiesAgent.feedCount = jsonObject.getInt("count");
        mainThread.nguiManager.operatingActivitiesAgent.cacheActivityJsonData.put("feedCount", OperatingActivitiesAgent.feedCount);

        long endDate = jsonObject.getLong("endDate");
        OperatingActivitiesAgent.feedLLEndTime = UIHelper.JavaTicks2DateTime(endDate);
        mainThread.nguiManager.operatingActivitiesAgent.cacheActivityJsonData.put("feedLLEndTime", endDate);

    }
    public void onReceiveFeed(JSONObject jsonObject)
    {       

        // An active blocker means this reply answers the player's own feed click, so it is
        // animated first; otherwise it is applied at once.
        if(topCantClick != null && topCantClick.gameObject.activeSelf == true)
        {
            feedResult = jsonObject;

            //计算当前的奖励
            int reward = feedResult.getInt("getStone");
            ConfigBussness.FeedReward info = null;
            // Looks up the table for the current feed count, which this reply has not yet
            // advanced.
            info = ConfigBussness.instance.getFeedReward(OperatingActivitiesAgent.feedCount);
            if (info != null)
            {
                for (int i = 0; i < info.rewardDiamond.Length; i++)
                {
                    // The reward is matched as text against the table entries. For example, a
                    // match at index 2 gives 3/5 − 0.025 = 0.575 with the default offset.
                    if (reward.ToString() == info.rewardDiamond[i])
                    {                 
                        progressBarPers = (i + 1.0f) /5.0f - flowFlashoffsetX;
                        break;
                    }
                }               
            }            
            StartCoroutine(playFeedAm());                              
        }
        else
        {
            feedResultUpdate(jsonObject);
        }
    }
    private IEnumerator playFeedAm()
    {     
       
        // Polls each frame until the character reports standby before triggering the feed.
        while (m_drawluoluoCamera.isStandby() == false)
        {           
            yield return 0;
        }
        m_drawluoluoCamera.feed();
        
        // Both delays count from this point, not from the click.
        Invoke("tweenGet", bofangjindu);
        Invoke("laterShowFeedResult", bofangjiesujiemian);
    }


    private void tweenGet()
    {       
        progressBar.gameObject.SetActive(true);
        progressBar.gameObject.GetComponent<UISpriteFillFollow>().enabled = true;

        // The tween is disabled while its range is set and re-enabled at the end, so it restarts
        // from 0.01 toward the new target.
        progressBar.enabled = false;
        progressBar.from = 0.01f;
        progressBar.to = progressBarPers;
        progressBar.duration = 2f;
        progressBar.ResetToBeginning();
        // When the fill ends, the end flash is moved to the flowing light's x position and shown
        // there.
        progressBar.AddEnd((p) =>
        {
            finalFlash.transform.localPosition = new Vector3(flowFlash.transform.localPosition.x, finalFlash.transform.localPosition.y, finalFlash.transform.localPosition.z);
            

            finalFlash.gameObject.SetActive(true);
            });
        
        progressBar.enabled = true;
    }

    private void laterShowFeedResult()
    {
        // Stops the fill follower and hides both flashes, then releases the blocker and applies
        // the stored reply.
        progressBar.gameObject.GetComponent<UISpriteFillFollow>().enabled = false;
        flowFlash.gameObject.SetActive(false);
        finalFlash.gameObject.SetActive(false);
        if (topCantClick != null)
	    {
            topCantClick.gameObject.SetActive(false);
        }
        feedResultUpdate(feedResult);
        feedResult = null;


    }

    void updateFeedReward()
    {
        progressBar.gameObject.SetActive(false);
        // Counts as running while the feed count is non-negative and the end time is still ahead;
        // otherwise the panel closes and its main-city entry is hidden.
        if (OperatingActivitiesAgent.feedCount >= 0 && OperatingActivitiesAgent.feedLLEndTime > ServerTimeSynch.GetServerTime())
        {
            isUpdateFeedRewardTime = true;
        }
        else
        {
            isUpdateFeedRewardTime = false;
        }

        if (isUpdateFeedRewardTime)
        {
            // Labels are filled only when exactly five reward labels exist; if the table holds
            // fewer entries, the extra labels keep their old text.
            if (m_lblFeedCost != null && m_lblFeedReward != null && m_lblFeedReward.Length == 5)
            {
                int level;
                ConfigBussness.FeedReward info = null;
                level = OperatingActivitiesAgent.feedCount;
                info = ConfigBussness.instance.getFeedReward(level);
                if (info != null)
                {
                    m_lblFeedCost.text = info.needDiamond.ToString();
                    for (int i = 0; i < m_lblFeedReward.Length; i++)
                    {
                        if (i >= info.rewardDiamond.Length)
                        {
                            break;
                        }

                        m_lblFeedReward[i].text = info.rewardDiamond[i];
                    }
                    if (m_lblMaxReward != null && info.rewardDiamond.Length > 0)
                    {
                        // Shows the entry at the last label index (4), not the last table entry.
                        m_lblMaxReward.text = info.rewardDiamond[m_lblFeedReward.Length - 1];
                    }

                    if (m_lblLeftFeedCount != null)
                    {
                        // For example, a table of 10 feeds and a feed count of 3 give 10 − 3 + 1 =
                        // 8 feeds left.
                        int leftFeedCount = ConfigBussness.instance.getFeedRewardCount() - OperatingActivitiesAgent.feedCount + 1;
                        m_lblLeftFeedCount.text = StrUtil.GetStr("剩余喂养次数:{0}",leftFeedCount);
                    }

                    if (m_lblHaveReward != null)
                    {
                        m_lblHaveReward.text = rewardCound.ToString();
                    }

                }
            }
        }
        else
        {           
            ClosePanel();
            MainThread.instance.nguiManager.mainCityAgent.Hide(SystemManager.SystemEnum.feedLL);
        }
    }


    void Update()
    {
        updatePage();
    }

    public void updatePage()
    {
        if (m_lblFeedLeftTime != null && isUpdateFeedRewardTime)
        {
            TimeSpan offset = OperatingActivitiesAgent.feedLLEndTime - ServerTimeSynch.GetServerTime();
            // Days are folded into the hour field, so 1 day 5 h 3 min 9 s displays as 29:03:09.
            int leftDays = offset.Hours;
            if (offset.Days > 0)
            {
                leftDays += offset.Days * 24;
            }
            UIPanelBase panel = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_GET_DIAMOND);
            // At or past the end, updateFeedReward runs to close the panel. It waits while the
            // diamond panel is showing and retries each frame.
            if (offset.Ticks <= 0)
            {
                if (panel == null || (panel.gameObject.activeSelf == false))
                {
                    updateFeedReward();
                }
            }

            string strHour = leftDays > 9 ? leftDays.ToString() : "0" + leftDays.ToString();
            string strMin = offset.Minutes > 9 ? offset.Minutes.ToString() : "0" + offset.Minutes.ToString();
            string strSec = offset.Seconds > 9 ? offset.Seconds.ToString() : "0" + offset.Seconds.ToString();
            m_lblFeedLeftTime.text = string.Format("{0}:{1}:{2}", strHour, strMin, strSec);
        }
    }

    //========== 点击 ===========
    void onClickFeed()
    {
        if (topCantClick != null && topCantClick.gameObject.activeSelf == true)
        {
            ClientCodeMessage.DefaultHint("activity_luoluo_tips");
            return;
        }

        // The diamond check runs only for a positive feed count that has a table entry; otherwise
        // the request is sent without it.
        if(OperatingActivitiesAgent.feedCount > 0)
        {
             ConfigBussness.FeedReward info = null;

            info = ConfigBussness.instance.getFeedReward(OperatingActivitiesAgent.feedCount);

            if (info != null)
    	    {
                // Money id 1 is compared against the table's needDiamond for this feed.
                int stone = GameData.instance.summoner.money.GetById(1); 
                           
                if (stone < info.needDiamond)
                {
                    NGUIManager.instance.hintPanel.ShowComfirm(StrUtil.GetStr("钻石不足，是否前往充值？"), UIPanelHint.ComfirmType.OKAndCancel,
                        GoToShopAndhideluoluo, null, StrUtil.GetStr("是"), StrUtil.GetStr("否"));
                    return;
                }
            }
        }

        JSONObject jsonContent = new JSONObject();
        Packet packet = new Packet(NetCmd.ACTIVITY_FEED, (byte)NetType.BUSI_SERVER, jsonContent);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }

        // Activated after sending, so the reply is routed into the animated path in onReceiveFeed.
        if (topCantClick != null)
        {
            topCantClick.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Opens payment and hides the character. After 1 s it polls every 0.1 s until the shop panel
    /// is missing or inactive, then shows the character again.
    /// </summary>
    void GoToShopAndhideluoluo()
    {
        MainThread.instance.nguiManager.paymentOrderAgent.OpenPaymentPanel(UIPanelName.PanelNameType.NONE);
        
        hideLuoluo();

        //不然的话调用update性能损耗过大
        InvokeRepeating("backshowluoluo", 1f, 0.1f);
    }

    void backshowluoluo()
    {
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel(UIPanelName.PanelNameType.PANEL_SHOP);
        if (panel == null || panel.gameObject.activeSelf == false)
        {
            CancelInvoke("backshowluoluo");
            showLuoluo();
        }
    }

    /// <summary>
    /// Cancels all pending timed calls. A held reply is still applied, without the diamond panel,
    /// so its totals reach the cache, and the blocker is released for the next open.
    /// </summary>
    void OnDisable()
    {
        CancelInvoke("backshowluoluo");
        CancelInvoke("tweenGet");
        CancelInvoke("laterShowFeedResult");
        if (feedResult != null)
        {
            feedResultUpdate(feedResult, false);
            feedResult = null;
        }
        if (topCantClick != null)
        {
            topCantClick.gameObject.SetActive(false);
        }

    }
}
