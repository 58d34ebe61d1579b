/*
 * The spring word-drop panel. Open refreshes it if it is visible and shows it otherwise. InitImp
 * builds the row pool once, reusing the grid's children and cloning m_convertItemObj until there
 * is one row per config entry. UpdatePanel sets the text and time state, shows the word counts
 * from the bag, and fills the rows from the config and the agent's exchange counts, then sorts the
 * grid.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UISpringDropPanel : UIPanelBase
{
    public UILabel m_activityText;      // 活动内容
    public UIItemEx m_timeState;        // 活动时间状态
    public UITimeCountDown m_timeCounter;       // 倒计时
    public UILabel m_activityDate;      // 活动时间显示内容
    public UIItemIcon[] m_itemList;     // 春节废字显示列表
    public GameObject m_convertItemObj; // 兑换子节点对象
    public UIGrid m_listGrid;          // 兑换奖励列表
    private List<UISpringDropConvertItem> m_converItems = new List<UISpringDropConvertItem>();

    public static void Open()
    {
        var activityListPanel = Get<UISpringDropPanel>();
        if (activityListPanel != null && activityListPanel.gameObject.activeSelf)
        {
            activityListPanel.UpdatePanel(null);
        }
        else
        {
            Show<UISpringDropPanel>();
        }
    }

    private void RefreshSpringWords()
    {
        // With no configured word ids, the icons keep their previous contents.
        if (ConfigBussness.instance.springItemIDsList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < ConfigBussness.instance.springItemIDsList.Count; i++)
        {
            // Ids beyond the number of icons are not shown.
            if (i < m_itemList.Length)
            {
                var id = ConfigBussness.instance.springItemIDsList[i];
                int cnt = GameData.instance.summoner.bag.GetItemByID(id);
                m_itemList[i].Init(id, cnt.ToString());
            }
        }
    }

    private void InitConvertList()
    {
        m_converItems.Clear();

        int convertCnt = SpringDropConfig.ConvertListCnt();
        int childCnt = m_listGrid.transform.childCount;
        // Existing children are hidden and reused; any beyond the config count stay hidden because
        // the grid hides inactive rows.
        foreach (Transform child in m_listGrid.transform)
        {
            UISpringDropConvertItem item = child.GetComponent<UISpringDropConvertItem>();
            child.gameObject.SetActive(false);
            m_converItems.Add(item);
        }
        // With 2 children and 5 entries, 3 clones are added.
        for (int i = childCnt; i < convertCnt; i++)
        {
            GameObject go = NGUITools.AddChild(m_listGrid.gameObject, m_convertItemObj);
            UISpringDropConvertItem item = go.GetComponent<UISpringDropConvertItem>();
            go.SetActive(false);
            m_converItems.Add(item);
        }
    }

    private void ResetConvertList()
    {
        var convertData = SpringDropConfig.GetConvertItemMap();
        int convertIndex = 0;
        foreach (var cfg in convertData)
        {
            // Entries beyond the pool size are skipped.
            if (convertIndex < m_converItems.Count)
            {
                UISpringDropConvertItem item = m_converItems[convertIndex];
                int times = NGUIManager.instance.springDropAgent.GetConvertTimesById(cfg.Key);
                item.SetData(cfg.Key, times, cfg.Value);
            }
            convertIndex++;
        }

        // Rows are named by id, so the sort is by string: for example, 10 comes before 2.
        m_listGrid.sorting = UIGrid.Sorting.Alphabetic;
        m_listGrid.hideInactive = true;
        m_listGrid.Reposition();
    }

    private void ResetActivityDate()
    {
        // State 0 shows a countdown to the server end date; IsActivityEnd switches to state 1 when
        // the countdown runs out.
        if (NGUIManager.instance.springDropAgent.IsOpen())
        {
            m_timeState.SetState(0, true);
            m_timeCounter.Init(NGUIManager.instance.springDropAgent.GetEndDate(), IsActivityEnd, StrUtil.GetStr("活动倒计时:[FFFFFF]"));
        }
        else
        {
            m_timeState.SetState(1, true);
        }
    }

    private void IsActivityEnd()
    {
        m_timeState.SetState(1, true);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;
        // The pool is built once here, while UpdatePanel refills it on every refresh.
        InitConvertList();
    }

    public override void UpdatePanel(object parms)
    {
        m_activityText.text = ConfigBussness.instance.springDropContentText;
        ResetActivityDate();
        RefreshSpringWords();
        ResetConvertList();
    }

    public override void OnOpenAniEnd()
    {

    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

}
