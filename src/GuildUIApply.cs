/*
 * A panel for browsing guilds to join, searching by numeric ID and opening guild creation. The
 * rows come from the agent's m_joinApplyList, which is filled by pages requested from the server
 * by start index. Dragging past the top or bottom asks for the previous or next page.
 * refleshDisplay merges each reply into the list as a sliding window, then shifts the scroll view
 * so the same rows stay in view. The static bFirstOpen flag makes the first reply append instead
 * of slide, and it makes UpdatePanel request a page. Search results are drawn from a separate
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildUIApply : UIPanelBase
{
    public UIButton m_btnPrePage;
    public UIButton m_btnNextPage;
    public UIButton m_btnCreate;
    public UIButton m_btnSearch;
    public UILabel m_lbGuildID;
    public UILabel m_lbEmptyDesc;
    public UIGrid m_grid;
    public UIScrollView m_scrollView;
    public UIInput m_input;
    public UIItemExGroup m_group;

    /// <summary>
    /// Row height, used both for the bottom-drag threshold and for the scroll shift after a page
    /// arrives.
    /// </summary>
    public float Height = 106f;

    /// <summary>
    /// Page size, read from config when the component is created.
    /// </summary>
    private int GUILD_ITEM_COUNT = ConfigGameGuild.instance.rankLimit;
    int requestNum = 0;
    /// <summary>
    /// 1 means a previous-page request, 2 a next-page request and 0 none; the reply handler reads
    /// it to decide where rows go.
    /// </summary>
    int direction = 0;
    /// <summary>
    /// Static, so it is shared by all instances. It is true after InitImp and ClosePanel and false
    /// after the first non-empty page reply.
    /// </summary>
    private static bool bFirstOpen = true;

    private GuildUIApplyItem currentRequireItem;

    int m_nCurrentPageIndex = 0;
    int m_nNextPageIndex = 0;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;

        EventDelegate.Set(m_btnCreate.onClick, onCreateGuild);
        EventDelegate.Set(m_btnSearch.onClick, onSearchGuild);

        m_btnPrePage.gameObject.SetActive(false);
        m_btnNextPage.gameObject.SetActive(false);

        if (m_scrollView != null)
        {
            m_scrollView.onDragFinished = onGetPage;
        }
        bFirstOpen = true;
    }

    public void onGetPage()
    {
        // With 10 rows per page and Height 106, a page is requested once y drops below -4 or rises
        // above 10*2*106-360 = 1760.
        if (m_scrollView.transform.localPosition.y < -4f)
        {
            onClickPrePage();
        }
        else if (m_scrollView.transform.localPosition.y > GUILD_ITEM_COUNT * 2 * Height - 360f)
        {
            onClickNextPage();
        }
    }

    public void updateList(List<GameGuildAgent.GuildInfo> rankList)
    {
        currentRequireItem = null;

        m_group.SetGroupItemCount(rankList.Count);
        for (int i = 0; i < rankList.Count; i++)
        {
            m_group.GetItem<GuildUIApplyItem>(i).updateItem(rankList[i]);
        }
    }

    void onCreateGuild()
    {
        MainThread.instance.nguiManager.ShowPanel("GuildCreate");
    }

    void onSearchGuild()
    {
        // Empty input shows a hint and resets the panel through UpdatePanel, which also clears the
        // input.
        if (string.IsNullOrEmpty(m_input.value))
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("请输入要查找的公会ID"));
            UpdatePanel();
        }
        else
        {
            int newMarkId = 0;
            // Only numeric IDs are sent; other text gets a different hint.
            if (int.TryParse(m_input.value, out newMarkId))
            {
                JSONObject jsObj = new JSONObject();
                jsObj.put("markId", newMarkId);
                Packet packet = new Packet(4, 41, jsObj);
                if (MainThread.instance != null)
                {
                    MainThread.instance.net.SocketSend(packet);
                }
            }
            else
            {
                NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("请输入有效的公会ID"));
                UpdatePanel();
            }

        }
    }

    /// <summary>
    /// Only the visible rows are replaced. m_joinApplyList is left as it was, so the next
    /// updateDisplay brings back the paged list. An empty result still clears the rows after the
    /// hint.
    /// </summary>
    public void onReceiveSearchGuild()
    {
        List<GameGuildAgent.GuildInfo> searchList = NGUIManager.instance.gameGuildAgent.m_searchList;

        if (searchList.Count <= 0)
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("没有找到公会"));

        updateList(searchList);
        m_scrollView.ResetPosition();
        m_nCurrentPageIndex = 0;
        m_nNextPageIndex = 0;
    }

    public void onReceiveRequestGuild()
    {
        UpdatePanel();
    }

    /// <summary>
    /// A null parameter closes the misc panel and asks the agent for guild info. A JSONArray is a
    /// page reply. An empty array changes nothing, including the indexes and bFirstOpen.
    /// </summary>
    public void refleshDisplay(object parameter)
    {
        if (parameter != null)
        {
            if (parameter is JSONArray)
            {
                JSONArray markIdArr = parameter as JSONArray;
                if (markIdArr.Count() > 0)
                {
                    List<GameGuildAgent.GuildInfo> rankList = new List<GameGuildAgent.GuildInfo>();
                    List<GameGuildAgent.GuildInfo> guildList = NGUIManager.instance.gameGuildAgent.m_joinApplyList;
                    for (int i = 0; i < markIdArr.Count(); i++)
                    {
                        rankList.Add(new GameGuildAgent.GuildInfo(markIdArr.getJSONObject(i)));
                    }
                    requestNum = rankList.Count;
                    if (bFirstOpen)
                    {
                        // On the first reply, rows are appended to whatever the list already
                        // holds.
                        guildList.InsertRange(guildList.Count, rankList);
                    }
                    else
                    {
                        if (direction == 1)
                        {
                            // Going back, the same number of rows is dropped from the end and the
                            // reply is put at the front, so the length stays the same. The list
                            // must hold at least as many rows as the reply.
                            guildList.RemoveRange(guildList.Count - rankList.Count, rankList.Count);
                            guildList.InsertRange(0, rankList);
                        }
                        else if (direction == 2)
                        {
                            // Going forward mirrors the backward case: rows drop from the front
                            // and the reply goes to the end.
                            guildList.RemoveRange(0, rankList.Count);
                            guildList.InsertRange(guildList.Count, rankList);
                        }
                    }

                    // The current index only advances when a reply with rows arrives; a request
                    // alone does not move it.
                    m_nCurrentPageIndex = m_nNextPageIndex;
                    updateDisplay();

                    if (!bFirstOpen)
                    {
                        if (direction == 1)
                        {
                            // After prepending, the view moves up by the added height (10 rows *
                            // 106 = 1060) from its reset position, so the rows that were visible
                            // stay under the view.
                            Vector3 v = Vector3.up * (m_scrollView.transform.localPosition.y + requestNum * Height);
                            m_scrollView.ResetPosition();
                            m_scrollView.MoveRelative(v);
                        }
                        else if (direction == 2)
                        {
                            // After appending, the view moves down by the same amount for the same
                            // reason.
                            Vector3 v = Vector3.up * (m_scrollView.transform.localPosition.y - requestNum * Height);
                            m_scrollView.ResetPosition();
                            m_scrollView.MoveRelative(v);
                        }
                    }
                    bFirstOpen = false;
                }

            }
        }
        else
        {
            NGUIManager.instance.ClosePanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GUILD_MISC));
            NGUIManager.instance.gameGuildAgent.sendGuildInfoForOpen();

        }

        
    }

    void onClickNextPage()
    {
        direction = 2;
        // With 10 rows per page and current 0, this asks for start index 10, which is also the
        // request UpdatePanel makes on first open.
        m_nNextPageIndex = m_nCurrentPageIndex + GUILD_ITEM_COUNT;
        getPage(m_nNextPageIndex);
    }
    void onClickPrePage()
    {
        direction = 1;
        // The window can span two pages, so going back skips two page lengths: current 20 asks for
        // 0. At current 10 the result is -10, so no request is sent and the index stays put.
        m_nNextPageIndex = m_nCurrentPageIndex - 2 * GUILD_ITEM_COUNT;
        if (m_nNextPageIndex < 0)
        {
            m_nNextPageIndex = m_nCurrentPageIndex;
        }
        else
        {
            getPage(m_nNextPageIndex);
        }
    }

    private void getPage(int index)
    {
        JSONObject jsObj = new JSONObject();
        jsObj.put("startIndex", index);
        Packet packet = new Packet(5, 41, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    public override void UpdatePanel(object parms = null)
    {
        m_input.value = string.Empty;
        m_nCurrentPageIndex = 0;
        m_nNextPageIndex = 0;
        currentRequireItem = null;
        direction = 0;
        // Only the first open requests a page. The display is then redrawn at once from the
        // current list, before any reply.
        if (bFirstOpen)
            onClickNextPage();

        updateDisplay();
    }

    protected override void OnDispose()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
        // Reset so the next open appends a fresh first page again.
        bFirstOpen = true;
    }

    public void updateDisplay()
    {
        List<GameGuildAgent.GuildInfo> guildList = NGUIManager.instance.gameGuildAgent.m_joinApplyList;

        m_group.SetGroupItemCount(guildList.Count);

        // An empty list shows the empty label, and the group is sized to zero rows.
        if (guildList.Count <= 0)
        {
            m_lbEmptyDesc.gameObject.SetActive(true);
        }
        else
        {
            m_lbEmptyDesc.gameObject.SetActive(false);
            for (int i = 0; i < guildList.Count; i++)
            {
                m_group.GetItem<GuildUIApplyItem>(i).updateItem(guildList[i]);
            }
        }
    }
}
