/*
 * Drives a countdown label for one of three timed features, chosen by m_type, and refreshes it
 * only when m_interval allows rather than on every frame. Each branch reads its end time from a
 * shared agent, shows 00:00:00 once the server time has passed it, and otherwise prints the
 * remaining hours, minutes and seconds. The LuoLuo branch also toggles a red point by comparing
 * currency with the feed reward's cost. The adventure branch toggles a hint object based on the
 * click flag, the main city's scale and whether a guide is playing.
 */
using UnityEngine;
using System;

public class UITimeDownLL : UnityEngine.MonoBehaviour
{
    public UILabel m_lblTime;
    public enum TimeType
    {
        None = 0,
        LuoLuo = 1,//精灵落落
        GiftBag = 2,//福利中心的礼包
        AdventureGiftBag = 3,
    }
    public UISprite m_sptRedPoint;

    /// <summary>
    /// With None, the label is never touched.
    /// </summary>
    public TimeType m_type;

    /// <summary>
    /// Check() gates every refresh below; the timer is constructed with 1f.
    /// </summary>
    private CheckInterval m_interval = new CheckInterval(1f);
    private UIPanelMainCity mainCity;

    public GameObject m_hitGo;

    private void Update()
    {
        if (m_type == TimeType.LuoLuo)//精灵落落
        {

            // Runs only while feedCount is positive; otherwise the label and red point keep their
            // last state.
            if (m_lblTime != null && OperatingActivitiesAgent.feedCount > 0 && m_interval.Check())
            {
                if (ServerTimeSynch.GetServerTime() > OperatingActivitiesAgent.feedLLEndTime)
                {
                    m_lblTime.text = string.Format("00:00:00");
                }
                else
                {
                    // Hours is the TimeSpan's 0–23 component, so whole days are dropped: 1 day, 2
                    // h, 5 min and 3 s displays as 02:05:03. The same applies to the other two
                    // branches.
                    TimeSpan contDownTimer = OperatingActivitiesAgent.feedLLEndTime - ServerTimeSynch.GetServerTime();
                    m_lblTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                        (contDownTimer.Hours),
                        (contDownTimer.Minutes),
                        (contDownTimer.Seconds));
                }

                if (OperatingActivitiesAgent.feedCount > 0)
                {

                    ConfigBussness.FeedReward temp;
                    ConfigBussness _instance = ConfigBussness.instance;
                    temp = (_instance).getFeedReward(OperatingActivitiesAgent.feedCount);

                    if (temp != null)
                    {
                        // The red point shows when the currency with id 1 covers the reward's
                        // needDiamond; for example, 120 against 100 shows it and 80 hides it. If
                        // no reward matches, the red point keeps its state.
                        int curMoneyNum = GameData.instance.summoner.money.GetById(1);
                        if (curMoneyNum >= temp.needDiamond)
                        {
                            m_sptRedPoint.gameObject.SetActive(true);
                        }
                        else
                        {
                            m_sptRedPoint.gameObject.SetActive(false);
                        }
                    }


                }
            }
        }
        else if (m_type == TimeType.GiftBag)
        {

            if (m_lblTime != null && m_interval.Check())
            {
                if (ServerTimeSynch.GetServerTime() > MainThread.instance.nguiManager.giftBagAgent.m_timeEnd)
                {
                    m_lblTime.text = string.Format("00:00:00");
                }
                else
                {
                    TimeSpan contDownTimer = MainThread.instance.nguiManager.giftBagAgent.m_timeEnd - ServerTimeSynch.GetServerTime();
                    m_lblTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                        (contDownTimer.Hours),
                        (contDownTimer.Minutes),
                        (contDownTimer.Seconds));
                }

            }
        }
        else if (m_type == TimeType.AdventureGiftBag)
        {
            if (m_lblTime != null && m_interval.Check())
            {
                
                if (ServerTimeSynch.GetServerTime() > MainThread.instance.nguiManager.giftBagAgent.m_giftTimeEnd)
                {
                    m_lblTime.text = string.Format("00:00:00");
                }
                else
                {
                    // The hint is shown only when it has not been clicked, the main city panel is
                    // at unit scale and no guide is playing; in every other case it is hidden.
                    // Once the end time has passed this block is skipped, so the hint keeps its
                    // last state.
                    if (m_hitGo != null)
                    {
                        if (!NGUIManager.instance.giftBagAgent.m_isClickAdvent)
                        {
                            mainCity = MainThread.instance.nguiManager.mainCityAgent.lastPanel;
                            if (mainCity.transform.localScale == new Vector3(1f, 1f, 1f))
                            {
                                if (UIGuideMgr.IsGuidePlaying == true)
                                {
                                    m_hitGo.gameObject.SetActive(false);
                                }
                                else
                                {
                                    m_hitGo.gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                m_hitGo.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            m_hitGo.gameObject.SetActive(false);
                        }

                    }
                    TimeSpan contDownTimer = MainThread.instance.nguiManager.giftBagAgent.m_giftTimeEnd - ServerTimeSynch.GetServerTime();
                    m_lblTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                        (contDownTimer.Hours),
                        (contDownTimer.Minutes),
                        (contDownTimer.Seconds));
                }

            }
        }
    }
}
