/*
 * Runs a scrolling notice bar that shows one notice at a time. Notices wait in mNoticeCacheList:
 * normal ones are appended and important ones are put at the front. Game, server and local notices
 * that repeat are also kept as source data, and Update queues them again whenever they come due.
 * Update then starts the next queued notice or moves the current one. When a notice finishes, its
 * source's end time is set and the next one starts, or the bar fades out. Every NoticeItem drives
 * the same shared label, m_textLabel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PackTool;
using JALVIVO;

public class UINoticeManager : MonoBehaviour
{

    /// <summary>
    /// Scrolls the shared label leftward from mStartPos. Example: a panel 800 wide gives a start of
    /// 400 and an end of -400. A label 300 wide with an interval of 20 moves toward -720 and counts
    /// as finished once x drops below -700.
    /// </summary>
    public class NoticeItem
    {
        public NoticeData m_data;
        private NGUISymbolText m_label;
        private Transform m_itemObject;
        private float m_endPosition;
        private float m_endPos2;
        private float m_width;

        public void Init(NoticeData data, NGUISymbolText label, float mStartPos, float mEndPos, float intervalPos)
        {
            m_data = data;
            m_label = label;
            m_itemObject = label.transform;
            m_itemObject.gameObject.SetActive(true);
            m_itemObject.localPosition = Vector3.right * mStartPos;
            m_label.Text = string.Format("#s20{0}", data.text);
            // The width comes from the rendered node width of the formatted text, so long notices
            // push the finish point further left.
            m_label.width = (int)m_label.getNodeWidth();
            m_label.Reset();
            m_width = label.width;
            m_endPosition = mEndPos - m_width;
            m_endPos2 = m_endPosition - intervalPos;
        }

        public bool IsFinished()
        {
            if (m_itemObject.localPosition.x < m_endPosition)
            {
                return true;
            }
            return false;
        }

        public void UpdateNoticeMove(float speed)
        {
            // Unscaled delta time keeps the scroll speed independent of the game's time scale.
            float x = Mathf.MoveTowards(m_itemObject.localPosition.x, m_endPos2, speed * Time.unscaledDeltaTime);
            m_itemObject.localPosition = Vector3.right * x;
        }
    }

    public class NoticeData
    {
        /// <summary>
        /// Identifies the source: -1 for the server notice, -2 for plain AddNotice text, -3 for the
        /// local notice, and 0 or more for game notices.
        /// </summary>
        public int noticeuuid;
        public string text;
        public UIPanelHint.NoticeType type;

        public NoticeData(int noticeID, string text, UIPanelHint.NoticeType type)
        {
            this.text = text;
            this.type = type;
            noticeuuid = noticeID;
        }
    }

    public GameObject mBackground;
    public NGUISymbolText m_textLabel;
    public UIPanel mReferenceRect;
    public float mSpeed = 50f;
    public float mInterval = 20f;
    public float mDelayCloseTime = 2f;
    [Pack] public UIFont mFont;

    private List<NoticeData> mNoticeCacheList = new List<NoticeData>();
    private Dictionary<int, GameNoticeData> m_gameNoticeCacheList = new Dictionary<int, GameNoticeData>();
    private List<int> m_gameNoticeDeleteList = new List<int>();
    private Dictionary<int, ServerNoticeData> m_serverNoticeCacheList = new Dictionary<int, ServerNoticeData>();
    private NoticeItem m_curNoticeItem;
    private ServerNoticeData m_serverNoticeData;
    private ServerNoticeData m_localNoticeData;

    /// <summary>
    /// Static, so ids increase across all instances. The post-increment hands out 0 first, and
    /// Clear resets it.
    /// </summary>
    private static int _gameNoticeUUID = 0;
    private static int GameNoticeUUID
    {
        get { return _gameNoticeUUID++; }
    }
    /// <summary>
    /// While shielded, Update does nothing at all. Unshielding shows the background again only if a
    /// notice is in progress.
    /// </summary>
    public void SetShield(bool shield)
    {
        m_noticeShield = shield;
        if (!shield)
        {
            if (m_curNoticeItem != null)
            {
                mBackground.SetActive(true);
            }
        }
        else
        {
            mBackground.SetActive(false);
        }
    }
    //游戏内公告(顶部系统公告)的提示
    public void AddNotice(string text)
    {
        // Plain text uses id -2, which matches no cached source, so it is shown once.
        this.AddNotice(text, UIPanelHint.NoticeType.NORMAL, -2);
    }

    //添加顶部公告
    private void AddNotice(string text, UIPanelHint.NoticeType type, int noticeID)
    {
        // Important notices go to the front of the queue, so the newest important notice is shown
        // first. Other types are dropped.
        switch (type)
        {
            case UIPanelHint.NoticeType.NORMAL:
                this.mNoticeCacheList.Add(new NoticeData(noticeID, text, type));
                break;
            case UIPanelHint.NoticeType.INPORTANT:
                this.mNoticeCacheList.Insert(0, new NoticeData(noticeID, text, type));
                break;
            default:
                break;
        }
    }

    public void AddGameNotice(JSONObject jObj)
    {
        GameNoticeData gnd = new GameNoticeData();
        // A notice that fails to parse is dropped. A repeating notice is cached under its new id
        // so Update can queue it again until its end date.
        if (gnd.PraseNotice(jObj))
        {
            int uuid = GameNoticeUUID;
            this.AddNotice(gnd.m_content, UIPanelHint.NoticeType.NORMAL, uuid);

            if (!gnd.IsOnce())
            {
                m_gameNoticeCacheList.Add(uuid, gnd);
            }
        }
    }

    public void SetServerNotice(JSONObject jObj)
    {
        ServerNoticeData gnd = new ServerNoticeData();
        if (gnd.PraseNotice(jObj))
        {
            // Cleared first, so a new show-once server notice also stops a previously repeating
            // one.
            m_serverNoticeData = null;
            this.AddNotice(gnd.m_content, UIPanelHint.NoticeType.INPORTANT, -1);
            if (!gnd.IsOnce())
            {
                m_serverNoticeData = gnd;
            }
        }
    }

    public void SetLocalNotice(string content, int interval, DateTime endDate)
    {
        ServerNoticeData gnd = new ServerNoticeData();
        gnd.SetNotice(content, interval, endDate);

        // Local notices use id -3, so they can be told apart from server notices and removed
        // separately.
        this.AddNotice(gnd.m_content, UIPanelHint.NoticeType.INPORTANT, -3);

        if (!gnd.IsOnce())
        {
            m_localNoticeData = gnd;
        }
    }


    /// <summary>
    /// 关闭本地通知
    /// </summary>
    public void ShutdownLocalNotice()
    {
        // The notice on screen is cut off only if it is the local one and local data exists.
        // Queued -3 entries are removed as well.
        if (m_curNoticeItem != null)
        {
            int uuid = m_curNoticeItem.m_data.noticeuuid;
            if (m_localNoticeData != null && uuid == -3)
            {
                m_curNoticeItem = null;
                SetNoticeActive(false);
            }
        }

        RemoveLocalNoticeCache();
        m_localNoticeData = null;
    }

    private void RemoveLocalNoticeCache()
    {
        if (mNoticeCacheList.Count > 0)
        {
            // Matches are collected first and removed afterwards, so removal does not shift
            // indexes during the scan.
            List<NoticeData> delList = new List<NoticeData>();
            for (int i = 0; i < mNoticeCacheList.Count; i++)
            {
                if (mNoticeCacheList[i].noticeuuid == -3)
                {
                    delList.Add(mNoticeCacheList[i]);
                }
            }
            if (delList.Count > 0)
            {
                foreach (NoticeData item in delList)
                {
                    mNoticeCacheList.Remove(item);
                }
            }
        }
    }

    /// <summary>
    /// 关闭后台通知
    /// </summary>
    public void ShutdownServerNotice()
    {
        // Same as ShutdownLocalNotice, but for id -1 and the server notice.
        if (m_curNoticeItem != null)
        {
            int uuid = m_curNoticeItem.m_data.noticeuuid;
            if (m_serverNoticeData != null && uuid == -1)
            {
                m_curNoticeItem = null;
                SetNoticeActive(false);
            }
        }

        RemoveServerNoticeCache();
        m_serverNoticeData = null;
    }

    private void RemoveServerNoticeCache()
    {
        if (mNoticeCacheList.Count > 0)
        {
            List<NoticeData> delList = new List<NoticeData>();
            for (int i = 0; i < mNoticeCacheList.Count; i++)
            {
                if (mNoticeCacheList[i].noticeuuid == -1)
                {
                    delList.Add(mNoticeCacheList[i]);
                }
            }
            if (delList.Count > 0)
            {
                foreach (NoticeData item in delList)
                {
                    mNoticeCacheList.Remove(item);
                }
            }
        }
    }

    /// <summary>
    /// Resetting the id counter means later game notices start again from id 0.
    /// </summary>
    public void Clear()
    {
        _gameNoticeUUID = 0;
        mNoticeCacheList.Clear();
        m_gameNoticeCacheList.Clear();
        m_serverNoticeData = null;
        m_localNoticeData = null;
        this.m_curNoticeItem = null;
        SetNoticeActive(false);
    }

    float mStartPos;
    float mEndPos;

    /// <summary>
    /// Start and end are the right and left edges of the reference panel, measured from its centre.
    /// </summary>
    void Awake()
    {
        mStartPos = mReferenceRect.width / 2f;
        mEndPos = -mReferenceRect.width / 2f;
    }

    bool m_noticeShield = false;
    void Update()
    {
        if (!this.m_noticeShield)
        {
            if (this.m_gameNoticeCacheList.Count > 0)
            {
                // A dictionary cannot change during foreach, so expired keys are collected and
                // removed after the loop.
                foreach (var dicItem in this.m_gameNoticeCacheList)
                {
                    if (dicItem.Value.IsEndDate())
                        m_gameNoticeDeleteList.Add(dicItem.Key);
                    else if (dicItem.Value.IsTimeNotice())
                        this.AddNotice(dicItem.Value.m_content, UIPanelHint.NoticeType.NORMAL, dicItem.Key);
                }

                if (m_gameNoticeDeleteList.Count > 0)
                {
                    foreach (int noticeUUID in m_gameNoticeDeleteList)
                    {
                        m_gameNoticeCacheList.Remove(noticeUUID);
                    }
                    m_gameNoticeDeleteList.Clear();
                }
            }



            if (m_serverNoticeData != null)
            {
                if (m_serverNoticeData.IsEndDate())
                {
                    m_serverNoticeData = null;
                }
                else if (m_serverNoticeData.IsTimeNotice())
                {
                    this.AddNotice(m_serverNoticeData.m_content, UIPanelHint.NoticeType.INPORTANT, -1);
                }
            }

            if (m_localNoticeData != null)
            {
                if (m_localNoticeData.IsEndDate())
                {
                    m_localNoticeData = null;
                }
                else if (m_localNoticeData.IsTimeNotice())
                {
                    this.AddNotice(m_localNoticeData.m_content, UIPanelHint.NoticeType.INPORTANT, -3);
                }
            }




            // A notice is taken from the queue only when none is showing, which fades the bar in.
            if (this.m_curNoticeItem == null)
            {
                if (this.mNoticeCacheList.Count > 0)
                {
                    SetNoticeActive(true);
                    m_curNoticeItem = CreateNotice(mNoticeCacheList[0]);
                    mNoticeCacheList.RemoveAt(0);
                }
            }
            else
            {
                if (m_curNoticeItem.IsFinished())
                {
                    // The finished notice's id selects which source gets its end time set. For
                    // example, id 5 updates the cached game notice under key 5.
                    int uuid = m_curNoticeItem.m_data.noticeuuid;

                    if (m_serverNoticeData != null && uuid == -1)
                    {
                        m_serverNoticeData.SetNoticeEndTime();
                    }
                    if (m_localNoticeData != null && uuid == -3)
                    {
                        m_localNoticeData.SetNoticeEndTime();
                    }
                    if (m_gameNoticeCacheList.ContainsKey(uuid))
                    {
                        m_gameNoticeCacheList[uuid].SetNoticeEndTime();
                    }

                    if (this.mNoticeCacheList.Count > 0)
                    {
                        m_curNoticeItem = CreateNotice(mNoticeCacheList[0]);
                        mNoticeCacheList.RemoveAt(0);
                    }
                    else
                    {
                        m_curNoticeItem = null;
                        // The coroutine is started by name so SetNoticeActive(true) can stop it by
                        // name when a new notice arrives during the fade.
                        StartCoroutine("CloseNotice");
                    }
                }
                else
                {
                    m_curNoticeItem.UpdateNoticeMove(mSpeed);
                }
            }
        }
    }
    private System.Collections.IEnumerator CloseNotice()
    {
        // With the default 2 s, the fade starts after 1.5 s and ends at 2 s, just as the bar is
        // deactivated.
        TweenAlpha ta = TweenAlpha.Begin(this.mBackground, 0.5f, 0.01f);
        ta.delay = mDelayCloseTime - 0.5f;
        yield return new WaitForSeconds(mDelayCloseTime);
        SetNoticeActive(false);
    }

    /// <summary>
    /// Activating cancels any pending close, sets the reference panel's alpha to 0.01 and fades the
    /// background up to 1 over 0.5 s.
    /// </summary>
    private void SetNoticeActive(bool active)
    {
        if (active)
        {
            StopCoroutine("CloseNotice");
            this.mReferenceRect.alpha = 0.01f;
            TweenAlpha ta = TweenAlpha.Begin(this.mBackground, 0.5f, 1f);
            ta.delay = 0;
        }
        this.mBackground.SetActive(active);
    }

    private NoticeItem CreateNotice(NoticeData data)
    {
        NoticeItem notice = new NoticeItem();
        notice.Init(data, m_textLabel, mStartPos, mEndPos, mInterval);
        return notice;
    }
}
