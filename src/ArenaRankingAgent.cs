/*
 * Keeps a client-side paged view of eight leaderboards. Each board has a two-slot window of pages,
 * a page cache keyed by page number, and the player's own rank and value. ResetRankingAgent picks
 * the active board and, once the cache has expired, clears every cache and resets every window.
 * RequireRankingData then either moves the window using a cached page or sends a request through
 * RequireRankingDataImpl. Replies come back through handlers registered in the constructor, which
 * parse rows into ArenaRankingItem objects, store the page, shift the window and report through
 * displayRankingListCallback. The cache expires after 300 seconds or when the server-time minute
 * crosses a five-minute boundary, and the first page stored for a board triggers one follow-up
 * request so both slots fill.
 */
using System;
using System.Collections.Generic;
using NetCore;

/// <summary>
/// Every Cur* property and the shared reply handler go by m_type, so a reply is filed under
/// whichever board is active when it arrives.
/// </summary>
public class ArenaRankingAgent
{
    public enum GetPageType
    {
        SELF,
        INDEX,
    }

    /// <summary>
    /// Selects which of the eight parallel sets of window, cache and own-rank fields the Cur*
    /// properties return, and which message RequireRankingDataImpl sends. SUM is the arena board,
    /// which has its own request fields and its own reply handler.
    /// </summary>
    public enum RankingType
    {
        SUM,
        Prower,
        MapStars,
        Level,
        Moba,
        Ring,
        CrossPVP,
        Union
    }

    /// <summary>
    /// Raised after a window change. updateBuffIndex is the slot that received the page (0 upper, 1
    /// lower). samePage is true when that slot already held the same page number and was replaced
    /// in place. needRefresh is false when a reply carried no usable rows and nothing changed.
    /// </summary>
    public delegate void ResetRankingData(RankingType type, int updateBuffIndex, bool samePage, bool needRefresh);

    /// <summary>
    /// Rows per page as a public setting; the fullness check in ArenaRankingPage uses its own limit
    /// of 10.
    /// </summary>
    public static int ONE_PAGE_CNT = 10;
    /// <summary>
    /// Size of each window array. The code indexes slots 0 and 1 directly, so this must stay at
    /// least 2.
    /// </summary>
    public static int PAGE_BUFF_CNT = 2;
    /// <summary>
    /// Highest page number a next-page request may ask for; at 10 rows a page this caps a board at
    /// 200 rows.
    /// </summary>
    public static int TOTAL_PAGE_CNT = 20;

    /// <summary>
    /// Cache lifetime in seconds, compared against the tick difference converted through TimeSpan.
    /// </summary>
    private const int CacheDurationTime = 300;
    /// <summary>
    /// Server-time ticks of the last cache clear. The constructor and Reset seed it with a tiny
    /// negative value, so the next expiry check sees a difference far above 300 seconds and clears.
    /// </summary>
    private long m_lastCacheTicks;
    /// <summary>
    /// Minute of the last clear, kept so that a change of five-minute bucket also clears. For
    /// example, a clear at minute 14 (bucket 2) expires at minute 15 (bucket 3), only one minute
    /// later.
    /// </summary>
    private int m_lastCacheMinuteTime;

    /// <summary>
    /// Two-slot windows, one per board: slot 0 is the upper page shown and slot 1 the lower page.
    /// They stay null until ResetRankingAgent builds them. After that, page -1 in slot 0 and page 0
    /// in slot 1 mark an empty window.
    /// </summary>
    public ArenaRankingPage[] m_sumRankingBuffPages;
    public ArenaRankingPage[] m_prowerRankingBuffPages;
    public ArenaRankingPage[] m_mapStarsRankingBuffPages;
    public ArenaRankingPage[] m_levelRankingBuffPages;
    public ArenaRankingPage[] m_mobaRankingBuffPages;
    public ArenaRankingPage[] m_ringRankingBuffPages;
    public ArenaRankingPage[] m_crossPvPRankingBuffPages;
    public ArenaRankingPage[] m_unionRankingBuffPages;
    /// <summary>
    /// Pages received for each board, keyed by page number. Only pages with at least one row are
    /// stored, and RequireRankingData reuses a page from here only when it is full.
    /// </summary>
    private Dictionary<int, ArenaRankingPage> m_sumRankingPageCache = new Dictionary<int, ArenaRankingPage>();
    /// <summary>
    /// Own rank per board. It is -1 until a reply sets it, which CurMyRankNumText shows as the
    /// unranked label; a value of 0 shows as empty text.
    /// </summary>
    public int m_myArenaRankingNum = -1;
    /// <summary>
    /// Own score or grade text per board, as set by the reply handlers.
    /// </summary>
    public string m_myArenaRankingValue = string.Empty;
    private Dictionary<int, ArenaRankingPage> m_prowerRankingPageCache = new Dictionary<int, ArenaRankingPage>();
    public int m_myProwerRankingNum = -1;
    public string m_myProwerRankingValue = string.Empty;
    private Dictionary<int, ArenaRankingPage> m_mapStarsRankingPageCache = new Dictionary<int, ArenaRankingPage>();
    public int m_myMapStarsRankingNum = -1;
    public string m_myMapStarsRankingValue = string.Empty;
    private Dictionary<int, ArenaRankingPage> m_levelRankingPageCache = new Dictionary<int, ArenaRankingPage>();
    public int m_myLevelRankingNum = -1;
    public string m_myLevelRankingValue = string.Empty;
    private Dictionary<int, ArenaRankingPage> m_mobaRankingPageCache = new Dictionary<int, ArenaRankingPage>();
    public int m_myMobaRankingNum = -1;
    public string m_myMobaRankingValue = string.Empty;
    private Dictionary<int, ArenaRankingPage> m_ringRankingPageCache = new Dictionary<int, ArenaRankingPage>();
    public int m_myRingRankingNum = -1;
    public string m_myRingRankingValue = string.Empty;
    private Dictionary<int, ArenaRankingPage> m_crossPvPRankingPageCache = new Dictionary<int, ArenaRankingPage>();
    public int m_myCrossPvPRankingNum = -1;
    public string m_myCrossPvPRankingValue = string.Empty;
    private Dictionary<int, ArenaRankingPage> m_unionRankingPageCache = new Dictionary<int, ArenaRankingPage>();
    public int m_myUnionRankingNum = -1;
    public string m_myUnionRankingValue = string.Empty;

    /// <summary>
    /// Active board, set by ResetRankingAgent.
    /// </summary>
    public RankingType m_type;
    /// <summary>
    /// Slot (0 or 1) that the current request targets and that the reply will fill.
    /// </summary>
    public int m_updateBuffIndex;
    /// <summary>
    /// Listener told of each window change; it may be null, and every call site checks for that.
    /// </summary>
    public ResetRankingData displayRankingListCallback;
    /// <summary>
    /// Page number the next request will carry. It is computed by RequireRankingData or by the
    /// first-load follow-up in the reply handlers.
    /// </summary>
    private int m_getPageIndex;
    // The page and slot of the last request sent, which its reply fills.
    private int m_sentPageIndex;
    private int m_sentBuffIndex;

    /// <summary>
    /// Registers the arena reply with its own handler and the seven other boards with the shared
    /// ReceiveRankingData; the op codes match those RequireRankingDataImpl sends. Seeding
    /// m_lastCacheTicks makes the first ResetRankingAgent call build the windows.
    /// </summary>
    public ArenaRankingAgent()
    {
        m_lastCacheTicks = -CacheDurationTime;
        NetDispatcher.Instance.registerMessage((int)MessageID.MSG_S2C_ARENARANKING, (int)MessageOPType.MSG_S2C_ARENARANKING_RANKINFO, ReceiveArenaRankingData);
        NetDispatcher.Instance.registerMessage((int)MessageID.MSG_FIGHT_RANKING, (int)MessageOPType.FIGHT_RANKING_RANKINFO, ReceiveRankingData);
        NetDispatcher.Instance.registerMessage((int)MessageID.MSG_BARRIERRANKING, (int)MessageOPType.BARRIERRANKING_RANKING_RANKINFO, ReceiveRankingData);
        NetDispatcher.Instance.registerMessage((int)MessageID.MSG_LEVELRANKING, (int)MessageOPType.LEVELRANKING_RANKING_RANKINFO, ReceiveRankingData);
        NetDispatcher.Instance.registerMessage((int)MessageID.MSG_ARENA, (int)MessageOPType.ARENA_QUERY_RANKLIST, ReceiveRankingData);
        NetDispatcher.Instance.registerMessage((int)MessageID.MSG_ARENARING, (int)MessageOPType.ARENARING_RANKINFO, ReceiveRankingData);
        NetDispatcher.Instance.registerMessage((int)MessageID.MSG_CROSS_FIGHT, (int)MessageOPType.CROSS_FIGHT_SCORERANKINFO, ReceiveRankingData);
        NetDispatcher.Instance.registerMessage((int)MessageID.MSG_UNION, (int)MessageOPType.UNION_RANKING, ReceiveRankingData);
    }

    /// <summary>
    /// Formats the active board's own rank. A value of 0 yields empty text, a negative value yields
    /// the unranked label through StrUtil.GetStr, and a positive rank becomes its decimal text,
    /// e.g. 7 gives "7".
    /// </summary>
    public string CurMyRankNumText
    {
        get
        {
            int curRankNum = 0;
            switch (m_type)
            {
                case RankingType.SUM: curRankNum = m_myArenaRankingNum; break;
                case RankingType.Prower: curRankNum = m_myProwerRankingNum; break;
                case RankingType.MapStars: curRankNum = m_myMapStarsRankingNum; break;
                case RankingType.Level: curRankNum = m_myLevelRankingNum; break;
                case RankingType.Moba: curRankNum = m_myMobaRankingNum; break;
                case RankingType.Ring: curRankNum = m_myRingRankingNum; break;
                case RankingType.CrossPVP: curRankNum = m_myCrossPvPRankingNum; break;
                case RankingType.Union: curRankNum = m_myUnionRankingNum; break;
                default: curRankNum = 0; break;
            }
            string curText = curRankNum.ToString();
            if (curRankNum == 0)
            {
                return string.Empty;
            }
            if (curRankNum < 0)
            {
                curText = StrUtil.GetStr("未上榜");
            }
            return curText;
        }
    }

    /// <summary>
    /// Own score or grade text for the active board, or empty for a type outside the enum.
    /// </summary>
    public string CurMyRankValueText
    {
        get
        {
            switch (m_type)
            {
                case RankingType.SUM: return m_myArenaRankingValue;
                case RankingType.Prower: return m_myProwerRankingValue;
                case RankingType.MapStars: return m_myMapStarsRankingValue;
                case RankingType.Level: return m_myLevelRankingValue;
                case RankingType.Moba: return m_myMobaRankingValue;
                case RankingType.Ring: return m_myRingRankingValue;
                case RankingType.CrossPVP: return m_myCrossPvPRankingValue;
                case RankingType.Union: return m_myUnionRankingValue;
                default: return string.Empty;
            }
        }
    }

    /// <summary>
    /// Window array of the active board. The arrays start null, so ResetRankingAgent must have run
    /// once before this is indexed.
    /// </summary>
    public ArenaRankingPage[] CurRankingBuffPages
    {
        get
        {
            switch (m_type)
            {
                case RankingType.SUM: return m_sumRankingBuffPages;
                case RankingType.Prower: return m_prowerRankingBuffPages;
                case RankingType.MapStars: return m_mapStarsRankingBuffPages;
                case RankingType.Level: return m_levelRankingBuffPages;
                case RankingType.Moba: return m_mobaRankingBuffPages;
                case RankingType.Ring: return m_ringRankingBuffPages;
                case RankingType.CrossPVP: return m_crossPvPRankingBuffPages;
                case RankingType.Union: return m_unionRankingBuffPages;
                default: return null;
            }
        }
    }

    /// <summary>
    /// Page cache of the active board. The dictionaries are created with the agent, so only a type
    /// outside the enum gives null.
    /// </summary>
    private Dictionary<int, ArenaRankingPage> CurRankingPageCache
    {
        get
        {
            switch (m_type)
            {
                case RankingType.SUM: return m_sumRankingPageCache;
                case RankingType.Prower: return m_prowerRankingPageCache;
                case RankingType.MapStars: return m_mapStarsRankingPageCache;
                case RankingType.Level: return m_levelRankingPageCache;
                case RankingType.Moba: return m_mobaRankingPageCache;
                case RankingType.Ring: return m_ringRankingPageCache;
                case RankingType.CrossPVP: return m_crossPvPRankingPageCache;
                case RankingType.Union: return m_unionRankingPageCache;
                default: return null;
            }
        }
    }

    /// <summary>
    /// Moves the active board's window one page down (isNextPage) or up. It returns true only when
    /// a request was sent; false means an edge was reached or the page came from the cache. The
    /// type argument is not read here.
    /// </summary>
    public bool RequireRankingData(GetPageType type, bool isNextPage = true)
    {
        int CurMaxPageCnt = TOTAL_PAGE_CNT;
        m_getPageIndex = 0;

        // Next page: the target follows slot 1's page when that page is full, because a partial
        // slot 1 is the last page of the board.
        if (isNextPage)
        {
            m_updateBuffIndex = 1;
            // Example: slot 1 holds page 3 with 10 rows, so page 4 is targeted; with 7 rows the
            // target stays 3 and the check below returns false. In an empty window slot 1 is page
            // 0, which the clamp below turns into page 1.
            if (CurRankingBuffPages[1].m_pageIndex > 0 && CurRankingBuffPages[1].IsPageFull())
            {
                m_getPageIndex = CurRankingBuffPages[1].m_pageIndex + 1;
            }
            else
            {
                m_getPageIndex = CurRankingBuffPages[1].m_pageIndex;
            }
            if (m_getPageIndex < 1)
            {
                m_getPageIndex = 1;
            }
            // Beyond TOTAL_PAGE_CNT there is nothing more to load, so no request is sent.
            if (m_getPageIndex > CurMaxPageCnt)
            {
                return false;
            }
            // A partial lower page marks the end of the board, so no further page is requested.
            if (CurRankingBuffPages[1].m_pageIndex > 0 && !CurRankingBuffPages[1].IsPageFull())
            {
                return false;
            }
        }
        else
        {
            // Previous page: slot 0 at -1 or 0 means nothing is loaded above, and a full page 1 is
            // already the top.
            m_updateBuffIndex = 0;
            if (CurRankingBuffPages[0].m_pageIndex == -1 || CurRankingBuffPages[0].m_pageIndex == 0
                || (CurRankingBuffPages[0].m_pageIndex == 1 && CurRankingBuffPages[0].IsPageFull()))
            {
                return false;
            }
            // Example: slot 0 holds a full page 4, so page 3 is targeted; a partial slot 0 keeps
            // its own number.
            if (CurRankingBuffPages[0].IsPageFull())
            {
                m_getPageIndex = CurRankingBuffPages[0].m_pageIndex - 1;
            }
            else
            {
                m_getPageIndex = CurRankingBuffPages[0].m_pageIndex;
            }
        }

        {
            // Same expiry test as ResetRankingAgent. It clears every board's cache, not only the
            // active one, and updates the shared timestamps.
            System.DateTime nowLocal = ServerTimeSynch.GetServerTime();
            if (new TimeSpan(nowLocal.Ticks - m_lastCacheTicks).TotalSeconds > CacheDurationTime || (nowLocal.Minute / 5 != m_lastCacheMinuteTime / 5))
            {
                m_lastCacheTicks = nowLocal.Ticks;
                m_lastCacheMinuteTime = nowLocal.Minute;
                m_sumRankingPageCache.Clear();
                m_prowerRankingPageCache.Clear();
                m_mobaRankingPageCache.Clear();
                m_levelRankingPageCache.Clear();
                m_mapStarsRankingPageCache.Clear();
                m_ringRankingPageCache.Clear();
                m_crossPvPRankingPageCache.Clear();
                m_unionRankingPageCache.Clear();
                // After expiry, if the slot being extended already shows rows, the target steps
                // back by one and the slot's page number is set to it. The reply then lands on the
                // same slot as samePage. Example: a full slot 1 on page 3 made the target 4, and
                // stepping back requests page 3 again with fresh data.
                if (isNextPage)
                {
                    if (CurRankingBuffPages[1].HasPageItem())
                    {
                        m_getPageIndex -= 1;
                        CurRankingBuffPages[1].m_pageIndex = m_getPageIndex;
                        m_updateBuffIndex = 1;
                        RequireRankingDataImpl();
                        return true;
                    }
                }
                else
                {
                    // Mirror of the step above. A full slot 0 on page 4 made the target 3, and
                    // stepping forward requests page 4 again.
                    if (CurRankingBuffPages[0].HasPageItem())
                    {
                        m_getPageIndex += 1;
                        CurRankingBuffPages[0].m_pageIndex = m_getPageIndex;
                        m_updateBuffIndex = 0;
                        RequireRankingDataImpl();
                        return true;
                    }
                }
            }
        }

        // Only a full cached page is reused. The window shifts, moving the displaced page to the
        // other slot, and the listener is told with samePage false. The method returns false
        // because nothing was sent. A partial or missing cached page falls through to a fresh
        // request.
        if (CurRankingPageCache != null && CurRankingPageCache.ContainsKey(m_getPageIndex)
            && CurRankingPageCache[m_getPageIndex].IsPageFull())
        {
            if (isNextPage)
            {
                CurRankingBuffPages[0] = CurRankingBuffPages[1];
                CurRankingBuffPages[1] = CurRankingPageCache[m_getPageIndex];
            }
            else
            {
                CurRankingBuffPages[1] = CurRankingBuffPages[0];
                CurRankingBuffPages[0] = CurRankingPageCache[m_getPageIndex];
            }
            if (displayRankingListCallback != null)
            {
                displayRankingListCallback(m_type, m_updateBuffIndex, false, true);
            }
            return false;
        }

        // Returns true because the page will arrive later through a registered handler.
        RequireRankingDataImpl();
        return true;
    }

    /// <summary>
    /// Records the page and slot so the reply handlers can place the answer, then sends one packet
    /// whose message id and op match the active board. Every board sends the page number; the arena
    /// board also sends type 1 and camp -1. A type outside the enum sends nothing.
    /// </summary>
    private void RequireRankingDataImpl()
    {
        m_sentPageIndex = m_getPageIndex;
        m_sentBuffIndex = m_updateBuffIndex;
        System.Collections.Generic.Dictionary<string, object> dict = new Dictionary<string, object>();
        switch (m_type)
        {
            case RankingType.SUM:
                {
                    Debuger.LogWarning("--->>请求竞技场排行榜，页面号：" + m_getPageIndex);
                    dict.Add("type", 1);
                    dict.Add("page", m_getPageIndex);
                    dict.Add("camp", -1);
                    Packet packet = new Packet((int)MessageID.MSG_S2C_ARENARANKING, (byte)MessageOPType.MSG_S2C_ARENARANKING_RANKINFO, new JSONObject(dict));
                    MainThread.instance.net.SocketSend(packet);
                }
                break;
            case RankingType.Prower:
                {
                    Debuger.LogWarning("--->>请求战力排行榜，页面号：" + m_getPageIndex);
                    dict.Add("page", m_getPageIndex);
                    Packet packet = new Packet((int)MessageID.MSG_FIGHT_RANKING, (byte)MessageOPType.FIGHT_RANKING_RANKINFO, new JSONObject(dict));
                    MainThread.instance.net.SocketSend(packet);
                }
                break;
            case RankingType.MapStars:
                {
                    Debuger.LogWarning("--->>请求副本总星数排行榜，页面号：" + m_getPageIndex);
                    dict.Add("page", m_getPageIndex);
                    Packet packet = new Packet((int)MessageID.MSG_BARRIERRANKING, (byte)MessageOPType.BARRIERRANKING_RANKING_RANKINFO, new JSONObject(dict));
                    MainThread.instance.net.SocketSend(packet);
                }
                break;
            case RankingType.Level:
                {
                    Debuger.LogWarning("--->>请求玩家等级排行榜，页面号：" + m_getPageIndex);
                    dict.Add("page", m_getPageIndex);
                    Packet packet = new Packet((int)MessageID.MSG_LEVELRANKING, (byte)MessageOPType.LEVELRANKING_RANKING_RANKINFO, new JSONObject(dict));
                    MainThread.instance.net.SocketSend(packet);
                }
                break;
            case RankingType.Moba:
                {
                    Debuger.LogWarning("--->>请求大乱斗排行榜，页面号：" + m_getPageIndex);
                    dict.Add("page", m_getPageIndex);
                    Packet packet = new Packet((int)MessageID.MSG_ARENA, (byte)MessageOPType.ARENA_QUERY_RANKLIST, new JSONObject(dict));
                    MainThread.instance.net.SocketSend(packet);
                }
                break;
            case RankingType.Ring:
                {
                    Debuger.LogWarning("--->>请求擂台赛排行榜，页面号：" + m_getPageIndex);
                    dict.Add("page", m_getPageIndex);
                    Packet packet = new Packet((int)MessageID.MSG_ARENARING, (byte)MessageOPType.ARENARING_RANKINFO, new JSONObject(dict));
                    MainThread.instance.net.SocketSend(packet);
                }
                break;
            case RankingType.CrossPVP:
                {
                    Debuger.LogWarning("--->>请求跨服战排行榜，页面号：" + m_getPageIndex);
                    dict.Add("page", m_getPageIndex);
                    Packet packet = new Packet((int)MessageID.MSG_CROSS_FIGHT, (byte)MessageOPType.CROSS_FIGHT_SCORERANKINFO, new JSONObject(dict));
                    MainThread.instance.net.SocketSend(packet);
                }
                break;
            case RankingType.Union:
                {
                    Debuger.LogWarning("--->>请求公会排行榜，页面号：" + m_getPageIndex);
                    dict.Add("page", m_getPageIndex);
                    Packet packet = new Packet((int)MessageID.MSG_UNION, (byte)MessageOPType.UNION_RANKING, new JSONObject(dict));
                    MainThread.instance.net.SocketSend(packet);
                }
                break;
        }
    }

    // 排行榜数据 服务器下发处理(除了竞技场)
    private void ReceiveRankingData(Packet packet)
    {
        int curCode = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() != 0 && curCode == 0)
        {
            // Each board's reply names its row list differently; SUM has no key here because its
            // replies go to ReceiveArenaRankingData.
            string rankListKey = string.Empty;
            switch (m_type)
            {
                case RankingType.Prower: rankListKey = "fightRankList"; break;
                case RankingType.MapStars: rankListKey = "barrierStarRank"; break;
                case RankingType.Level: rankListKey = "levelRankList"; break;
                case RankingType.Moba: rankListKey = "list"; break;
                case RankingType.Ring: rankListKey = "ringRankList"; break;
                case RankingType.CrossPVP: rankListKey = "rankList"; break;
                case RankingType.Union: rankListKey = "unionRankList"; break;
            }
            JSONObject jContent = packet.jsonObj.getJSONObject("content");
            JSONArray jRankList = jContent.getJSONArray(rankListKey);
            // The page number and slot are those of the request sent, as the reply has no page;
            // a later RequireRankingData call may have changed m_getPageIndex and m_updateBuffIndex.
            int curGetPageIndex = m_sentPageIndex;
            m_updateBuffIndex = m_sentBuffIndex;
            int curRankListCount = jRankList.Count();
            Debuger.LogWarning(string.Format("------->> 排行榜数据长度：{0}, 页面号：{1}", curRankListCount, curGetPageIndex));

            // Own rank and value come from the content object. The cross-server board sets no
            // value text, and the union board sets rank 0, which CurMyRankNumText shows as empty.
            switch (m_type)
            {
                case RankingType.Prower:
                    {
                        m_myProwerRankingNum = jContent.getInt("rankMySelf");
                        m_myProwerRankingValue = jContent.getInt("fightSelf").ToString();
                    }
                    break;
                case RankingType.MapStars:
                    {
                        m_myMapStarsRankingNum = jContent.getInt("rankMySelf");
                        m_myMapStarsRankingValue = jContent.getInt("starSelf").ToString();
                    }
                    break;
                case RankingType.Level:
                    {
                        m_myLevelRankingNum = jContent.getInt("rankMySelf");
                        m_myLevelRankingValue = jContent.getInt("levelSelf").ToString();
                    }
                    break;
                case RankingType.Moba:
                    {
                        m_myMobaRankingNum = jContent.getInt("rank");
                        m_myMobaRankingValue = jContent.getInt("integral").ToString();
                    }
                    break;
                case RankingType.Ring:
                    {
                        m_myRingRankingNum = jContent.getInt("rankMySelf");
                        m_myRingRankingValue = jContent.getInt("ringSelf").ToString();
                    }
                    break;
                case RankingType.CrossPVP:
                    {
                        m_myCrossPvPRankingNum = jContent.getInt("rankMySelf");
                        m_myCrossPvPRankingValue = string.Empty;
                    }
                    break;
                case RankingType.Union:
                    {
                        m_myUnionRankingNum = 0;
                        m_myUnionRankingValue = string.Empty;
                    }
                    break;
            }

            // Rows whose parser returns false are skipped, so a page can hold fewer rows than the
            // reply listed.
            ArenaRankingPage newPage = new ArenaRankingPage(curGetPageIndex);
            for (int i = 0; i < jRankList.Count(); i++)
            {
                ArenaRankingItem newItem = new ArenaRankingItem();
                JSONObject jItem = jRankList.getJSONObject(i);
                switch (m_type)
                {
                    case RankingType.Prower: if (!newItem.InitPrower(jItem)) { continue; } break;
                    case RankingType.MapStars: if (!newItem.InitMapStars(jItem)) { continue; } break;
                    case RankingType.Level: if (!newItem.InitLevel(jItem)) { continue; } break;
                    case RankingType.Moba: if (!newItem.InitMoba(jItem)) { continue; } break;
                    case RankingType.Ring: if (!newItem.InitRing(jItem)) { continue; } break;
                    case RankingType.CrossPVP: if (!newItem.InitCrossPvP(jItem)) { continue; } break;
                    case RankingType.Union: if (!newItem.InitUnion(jItem)) { continue; } break;
                }
                newPage.m_pageItems.Add(newItem);
            }

            bool needUpdateImmediately = jContent.getBoolean("needUpdateImi"); //全服主榜重构,一般为每五分钟刷新一次
            if (needUpdateImmediately)
            {
                // Drops every cached page of this board; the new page is stored again just below.
                CurRankingPageCache.Clear();
            }

            // An empty page leaves the cache and window untouched but still reaches the listener,
            // with needRefresh false.
            bool samePage = false;
            if (newPage.m_pageItems.Count > 0)
            {
                // Storing replaces any older copy with the same page number.
                if (CurRankingPageCache.ContainsKey(curGetPageIndex))
                {
                    CurRankingPageCache[curGetPageIndex] = newPage;
                }
                else
                {
                    CurRankingPageCache.Add(curGetPageIndex, newPage);
                }
                // If the target slot already shows this page number, the new page replaces it and
                // samePage is set. Otherwise the other slot takes the slot's old page and the new
                // one goes in. Example: slot 0 on page 2, slot 1 on page 3, and a new page 4 for
                // slot 1 leaves slot 0 on page 3 and slot 1 on page 4.
                if (m_updateBuffIndex == 0)
                {
                    if (CurRankingBuffPages[0].m_pageIndex == curGetPageIndex)
                    {
                        CurRankingBuffPages[0] = newPage;
                        samePage = true;
                    }
                    else
                    {
                        CurRankingBuffPages[1] = CurRankingBuffPages[0];
                        CurRankingBuffPages[0] = newPage;
                    }
                }
                else
                {
                    if (CurRankingBuffPages[1].m_pageIndex == curGetPageIndex)
                    {
                        CurRankingBuffPages[1] = newPage;
                        samePage = true;
                    }
                    else
                    {
                        CurRankingBuffPages[0] = CurRankingBuffPages[1];
                        CurRankingBuffPages[1] = newPage;
                    }
                }
            }
            if (displayRankingListCallback != null)
            {
                displayRankingListCallback(m_type, m_updateBuffIndex, samePage, newPage.m_pageItems.Count > 0 ? true : false);
            }

            //仅首次加载两个缓存空间
            if (!needUpdateImmediately && newPage.m_pageItems.Count > 0 && CurRankingPageCache.Count == 1)
            {
                // A cache count of 1 means this is the board's first stored page since a clear, so
                // the adjacent page is fetched to fill the other slot; a reply that forced a clear
                // does not trigger this. Example: a first next-page request for page 1 shifts the
                // empty page 0 into slot 0. If page 1 is full, page 2 is requested, after which
                // the cache holds two pages and this stops.
                if (m_updateBuffIndex == 0)
                {
                    if (CurRankingBuffPages[0].IsPageFull())
                    {
                        m_getPageIndex = CurRankingBuffPages[0].m_pageIndex - 1;
                        m_updateBuffIndex = 0;
                        RequireRankingDataImpl();
                    }
                }
                else
                {
                    if (CurRankingBuffPages[1].IsPageFull())
                    {
                        m_getPageIndex = CurRankingBuffPages[1].m_pageIndex + 1;
                        m_updateBuffIndex = 1;
                        RequireRankingDataImpl();
                    }
                }
            }
        }
    }

    // 排行榜数据 服务器下发处理(竞技场)
    private void ReceiveArenaRankingData(Packet packet)
    {
        int curCode = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() != 0 && curCode == 0)
        {
            JSONObject jContent = packet.jsonObj.getJSONObject("content");
            // The arena reply states its own page number, unlike the other types, which use the
            // page of the request sent; the slot is the request's.
            int curGetPageIndex = jContent.getInt("page");
            m_updateBuffIndex = m_sentBuffIndex;
            int curMaxPageCnt = jContent.getInt("pageCount");
            JSONArray jRankList = jContent.getJSONArray("list");
            Debuger.LogWarning(string.Format("------->> 竞技排行榜数据长度：{0}, 页面号：{1}", jRankList.Count(), curGetPageIndex));

            // Own rank comes from rankSelf. The value text is the name of the grade looked up by
            // gradeId, or the none label when the lookup finds nothing.
            m_myArenaRankingNum = jContent.getInt("rankSelf");

            int phaseRankId = jContent.getInt("gradeId");
            var danInfo = UIArenaGameInfo.GetInfoById(phaseRankId.ToString());
            if (danInfo != null)
            {
                m_myArenaRankingValue = danInfo.name;
            }
            else
            {
                m_myArenaRankingValue = StrUtil.GetStr("无");
            }

            // Same row filtering, cache storing and slot placement as ReceiveRankingData, but with
            // no needUpdateImi clear.
            ArenaRankingPage newPage = new ArenaRankingPage(curGetPageIndex);
            for (int i = 0; i < jRankList.Count(); i++)
            {
                ArenaRankingItem newItem = new ArenaRankingItem();
                JSONObject jItem = jRankList.getJSONObject(i);
                if (!newItem.InitArena(jItem))
                {
                    continue;
                }
                newPage.m_pageItems.Add(newItem);
            }

            bool samePage = false;
            if (newPage.m_pageItems.Count > 0)
            {
                if (m_sumRankingPageCache.ContainsKey(curGetPageIndex))
                {
                    m_sumRankingPageCache[curGetPageIndex] = newPage;
                }
                else
                {
                    m_sumRankingPageCache.Add(curGetPageIndex, newPage);
                }
                if (m_updateBuffIndex == 0)
                {
                    if (CurRankingBuffPages[0].m_pageIndex == curGetPageIndex)
                    {
                        CurRankingBuffPages[0] = newPage;
                        samePage = true;
                    }
                    else
                    {
                        CurRankingBuffPages[1] = CurRankingBuffPages[0];
                        CurRankingBuffPages[0] = newPage;
                    }
                }
                else
                {
                    if (CurRankingBuffPages[1].m_pageIndex == curGetPageIndex)
                    {
                        CurRankingBuffPages[1] = newPage;
                        samePage = true;
                    }
                    else
                    {
                        CurRankingBuffPages[0] = CurRankingBuffPages[1];
                        CurRankingBuffPages[1] = newPage;
                    }
                }
            }
            if (displayRankingListCallback != null)
            {
                displayRankingListCallback(RankingType.SUM, m_updateBuffIndex, samePage, newPage.m_pageItems.Count > 0 ? true : false);
            }

            //仅首次加载两个缓存空间
            if (newPage.m_pageItems.Count > 0 && m_sumRankingPageCache.Count == 1)
            {
                // First-page follow-up, as in ReceiveRankingData: with one cached arena page and a
                // full target slot, the adjacent page is requested.
                if (m_updateBuffIndex == 0)
                {
                    if (CurRankingBuffPages[0].IsPageFull())
                    {
                        m_getPageIndex = CurRankingBuffPages[0].m_pageIndex - 1;
                        m_updateBuffIndex = 0;
                        RequireRankingDataImpl();
                    }
                }
                else
                {
                    if (CurRankingBuffPages[1].IsPageFull())
                    {
                        m_getPageIndex = CurRankingBuffPages[1].m_pageIndex + 1;
                        m_updateBuffIndex = 1;
                        RequireRankingDataImpl();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Selects the active board. If the cache has expired, it clears all caches, rebuilds all eight
    /// windows as page -1 above page 0, and returns true to mark the windows empty. Otherwise the
    /// windows keep their pages and it returns false.
    /// </summary>
    public bool ResetRankingAgent(RankingType type = RankingType.SUM)
    {
        m_type = type;

        System.DateTime nowLocal = ServerTimeSynch.GetServerTime();
        if (new TimeSpan(nowLocal.Ticks - m_lastCacheTicks).TotalSeconds > CacheDurationTime || (nowLocal.Minute / 5 != m_lastCacheMinuteTime / 5))
        {

            m_lastCacheTicks = nowLocal.Ticks;
            m_lastCacheMinuteTime = nowLocal.Minute;
            m_sumRankingPageCache.Clear();
            m_prowerRankingPageCache.Clear();
            m_mobaRankingPageCache.Clear();
            m_mapStarsRankingPageCache.Clear();
            m_levelRankingPageCache.Clear();
            m_ringRankingPageCache.Clear();
            m_crossPvPRankingPageCache.Clear();
            m_unionRankingPageCache.Clear();

            m_sumRankingBuffPages = new ArenaRankingPage[PAGE_BUFF_CNT];
            m_sumRankingBuffPages[0] = new ArenaRankingPage(-1);
            m_sumRankingBuffPages[1] = new ArenaRankingPage(0);
            m_prowerRankingBuffPages = new ArenaRankingPage[PAGE_BUFF_CNT];
            m_prowerRankingBuffPages[0] = new ArenaRankingPage(-1);
            m_prowerRankingBuffPages[1] = new ArenaRankingPage(0);
            m_levelRankingBuffPages = new ArenaRankingPage[PAGE_BUFF_CNT];
            m_levelRankingBuffPages[0] = new ArenaRankingPage(-1);
            m_levelRankingBuffPages[1] = new ArenaRankingPage(0);
            m_mapStarsRankingBuffPages = new ArenaRankingPage[PAGE_BUFF_CNT];
            m_mapStarsRankingBuffPages[0] = new ArenaRankingPage(-1);
            m_mapStarsRankingBuffPages[1] = new ArenaRankingPage(0);
            m_mobaRankingBuffPages = new ArenaRankingPage[PAGE_BUFF_CNT];
            m_mobaRankingBuffPages[0] = new ArenaRankingPage(-1);
            m_mobaRankingBuffPages[1] = new ArenaRankingPage(0);
            m_ringRankingBuffPages = new ArenaRankingPage[PAGE_BUFF_CNT];
            m_ringRankingBuffPages[0] = new ArenaRankingPage(-1);
            m_ringRankingBuffPages[1] = new ArenaRankingPage(0);
            m_crossPvPRankingBuffPages = new ArenaRankingPage[PAGE_BUFF_CNT];
            m_crossPvPRankingBuffPages[0] = new ArenaRankingPage(-1);
            m_crossPvPRankingBuffPages[1] = new ArenaRankingPage(0);
            m_unionRankingBuffPages = new ArenaRankingPage[PAGE_BUFF_CNT];
            m_unionRankingBuffPages[0] = new ArenaRankingPage(-1);
            m_unionRankingBuffPages[1] = new ArenaRankingPage(0);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Makes the next ResetRankingAgent or RequireRankingData treat the cache as expired, since the
    /// tick test alone then succeeds.
    /// </summary>
    public void Reset()
    {
        m_lastCacheTicks = -CacheDurationTime;
    }
}

/// <summary>
/// One row of any board. Each Init method fills the shared fields through BaseRankingParse using
/// that board's key names, then sets its own fields; the others keep their defaults.
/// </summary>
public class ArenaRankingItem
{
    public int rankIndex;
    public string playerName = string.Empty;
    public string arenaLevel = string.Empty;
    public string power = string.Empty;
    public string mapStars = string.Empty;
    public string playerLevel = string.Empty;
    public string score = string.Empty;
    public string ringScore = string.Empty;

    public long playerID;
    public string serverName = string.Empty;
    public string[] roleIds;
    public string[] roleIcons;
    public int memberCount;
    public int serverId;

    /// <summary>
    /// Starts as Moba; every Init method sets it again.
    /// </summary>
    public SummonerDataParse.RobotType robotType = SummonerDataParse.RobotType.Moba;

    /// <summary>
    /// The player-based parsers share the uuid, ranking, name, currentHero and secondHero keys.
    /// They differ only in the extra field they read and in robotType.
    /// </summary>
    public bool InitMapStars(JSONObject jObj) //获取玩家副本总星数信息
    {
        if (!BaseRankingParse(jObj, "uuid", "ranking", "name", "currentHero", "secondHero"))
        {
            return false;
        }
        robotType = SummonerDataParse.RobotType.Moba;
        mapStars = jObj.getString("star");
        return true;
    }

    public bool InitLevel(JSONObject jObj) //获取玩家等级排行榜信息
    {
        if (!BaseRankingParse(jObj, "uuid", "ranking", "name", "currentHero", "secondHero"))
        {
            return false;
        }
        robotType = SummonerDataParse.RobotType.Moba;
        playerLevel = jObj.getString("level");
        return true;
    }

    public bool InitMoba(JSONObject jObj) //获取大乱斗排名信息
    {
        if (!BaseRankingParse(jObj, "uuid", "ranking", "name", "currentHero", "secondHero"))
        {
            return false;
        }
        robotType = SummonerDataParse.RobotType.Moba;
        score = jObj.getString("integral");
        return true;
    }

    public bool InitPrower(JSONObject jObj) //获取玩家战力信息
    {
        if (!BaseRankingParse(jObj, "uuid", "ranking", "name", "currentHero", "secondHero"))
        {
            return false;
        }
        robotType = SummonerDataParse.RobotType.Moba;
        power = jObj.getString("maxFight");
        return true;
    }
    
    /// <summary>
    /// The arena row uses its own key names. It sets arenaLevel to the littleSprId of the grade
    /// found by phaseRankName, or to the none label when no grade matches.
    /// </summary>
    public bool InitArena(JSONObject jObj)
    {
        if (!BaseRankingParse(jObj, "id", "place", "name", "currentHeroId", "secondHeroIds"))
        {
            return false;
        }
        robotType = SummonerDataParse.RobotType.Arena;
        power = jObj.getString("fight");

        string curDanTypeID = jObj.getString("phaseRankName");
        var danInfo = UIArenaGameInfo.GetInfoById(curDanTypeID);
        if (danInfo != null)
        {
            arenaLevel = danInfo.littleSprId;
        }
        else
        {
            arenaLevel = StrUtil.GetStr("无");
        }
        return true;
    }

    public bool InitRing(JSONObject jObj)
    {
        if (!BaseRankingParse(jObj, "uuid", "ranking", "name", "currentHero", "secondHero"))
        {
            return false;
        }
        robotType = SummonerDataParse.RobotType.Arena;
        ringScore = jObj.getString("score");
        return true;
    }

    /// <summary>
    /// Shares ringScore with InitRing, and adds the server id plus the server name looked up
    /// through CrossFightAgent.
    /// </summary>
    public bool InitCrossPvP(JSONObject jObj)
    {
        if (!BaseRankingParse(jObj, "uuid", "ranking", "name", "currentHero", "secondHero"))
        {
            return false;
        }
        robotType = SummonerDataParse.RobotType.Arena;
        ringScore = jObj.getString("score");
        serverId = jObj.getInt("serverId");
        serverName = CrossFightAgent.GetServeName(serverId);
        return true;
    }

    /// <summary>
    /// Union rows pass empty hero keys, so no role arrays are built; level and count fill
    /// playerLevel and memberCount.
    /// </summary>
    public bool InitUnion(JSONObject jObj)
    {
        if (!BaseRankingParse(jObj, "id", "ranking", "name", string.Empty, string.Empty))
        {
            return false;
        }
        robotType = SummonerDataParse.RobotType.Arena;
        playerLevel = jObj.getString("level");
        memberCount = jObj.getInt("count");
        return true;
    }

    /// <summary>
    /// Reads the id, rank and name under the given keys. With a hero key, roleIds holds the current
    /// hero first and then each entry of the secondary array, so two secondary entries give three
    /// ids. roleIcons runs parallel to roleIds; an id that RolePrototype does not know gets an
    /// empty string and a logged error. Every path returns true.
    /// </summary>
    private bool BaseRankingParse(JSONObject jObj, string id, string ranking, string name, string curHero, string secondHeros)
    {
        playerID = jObj.getLong(id);
        rankIndex = jObj.getInt(ranking);
        playerName = jObj.getString(name);
        if (string.IsNullOrEmpty(curHero))
        {
            roleIds = null;
            roleIcons = null;
        }
        else
        {
            JSONArray jSubArr = jObj.getJSONArray(secondHeros);
            int roleCnt = jSubArr.Count() + 1;
            roleIds = new string[roleCnt];
            roleIds[0] = jObj.getString(curHero);
            for (int i = 1; i < roleIds.Length; i++)
            {
                roleIds[i] = jSubArr.getString(i - 1);
            }
            roleIcons = new string[roleCnt];
            for (int i = 0; i < roleIds.Length; i++)
            {
                var curRolePtype = RolePrototype.Get(roleIds[i]);
                if (curRolePtype != null)
                {
                    roleIcons[i] = curRolePtype.icon;
                }
                else
                {
                    Debuger.LogError("找不到该角色头像，roleID:" + roleIds[i]);
                    roleIcons[i] = string.Empty;
                }
            }
        }
        return true;
    }
}

/// <summary>
/// A page of rows together with its page number; -1 and 0 are the placeholder numbers of an empty
/// window.
/// </summary>
public class ArenaRankingPage
{
    /// <summary>
    /// A page is full at 10 rows; RequireRankingData reads a page with fewer rows as the last page
    /// of its board.
    /// </summary>
    private const int PageItemNum = 10;

    public int m_pageIndex;
    public List<ArenaRankingItem> m_pageItems = new List<ArenaRankingItem>();

    public ArenaRankingPage(int pageIndex)
    {
        m_pageIndex = pageIndex;
    }

    public bool IsPageFull()
    {
        if (m_pageItems.Count >= PageItemNum)
        {
            return true;
        }
        return false;
    }

    public bool HasPageItem()
    {
        if (m_pageItems.Count > 0)
        {
            return true;
        }
        return false;
    }
}
