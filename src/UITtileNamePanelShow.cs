/*
 * Panel listing the player's titles on the left and the selected title's details on the right.
 * Both sides are built from the shared TitileNameData and driven by the agent, which this panel
 * registers with on init so that use replies can refresh it. Showing the panel snapshots the worn
 * title and a sorted copy of the list, and closing it compares against that snapshot.
 */
using UnityEngine;
using System.Collections.Generic;
public class UITtileNamePanelShow : UIPanelBase
{
    public UIItemExGroup m_leftGroup;
    public UIPlayOneTitileInfo m_rightInfo;
    [HideInInspector]
    public UITitileNameAgent m_titleAgent;
    [HideInInspector]
    public TitileNameData m_titleData;
    public UIScrollView scrollView;
    private List<TitileNameInfo> m_titleList;
    private int m_nowIndex = 0;
    private static UIPanelSummonerInfo m_lastPanel;

    private string m_useId=string.Empty;

    public static void OpenTitlePanel(UIPanelSummonerInfo lastPanel = null)
    {
        // Kept statically so ClosePanel can refresh the calling panel's title.
        m_lastPanel = lastPanel;
        MainThread.instance.nguiManager.ShowPanel("TitleName");

    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        m_titleAgent = mainThread.nguiManager.titileNameAgent;
        m_titleData = GameData.instance.summoner.titleData;
        m_titleAgent.RegisterUI(this);
        shouldHideMainCam = false;
    }

    protected override void OnDispose()
    {

    }
    public override void ClosePanel()
    {
        // The shown name is reset only if the worn title changed while the panel was open.
        if (m_useId != m_titleData.m_currentId)
        {
            MainThread.instance.roleManager.battlePlayer.ResetTitleName();
        }
        // Clears any new-title entries the list has not yet consumed.
        m_titleAgent.m_lastLockTitle.Clear();
        if (m_lastPanel )
        {
            m_lastPanel.UpDataTitle();
        }
        base.ClosePanel();
    }
    
    public override void UpdatePanel(object parms)
    {
        m_useId = m_titleData.m_currentId;
        m_titleList = new List<TitileNameInfo>(m_titleData.AllTitleName());
        m_nowIndex = 0;
        UpDataPanel();
        scrollView.ResetPosition();
    }

    public void UpDataPanel()
    {
         UpdateLeft(); 
    }

    private void UpdateLeft()
    {
        if (m_titleList != null)
        {
            m_leftGroup.SetGroupItemCount(m_titleList.Count);
            for (int i = 0; i < m_titleList.Count; i++)
            {
                UIPlayAllName oneAllName = m_leftGroup.GetItem<UIPlayAllName>(i);
                
               oneAllName.Init(m_titleList[i],this);
            }

        }

        m_leftGroup.AddSel(UpdateRight);
        // With an empty list nothing is selected, so the right side is not filled.
        if (m_titleList.Count == 0) return;
        m_leftGroup.SetSel(m_nowIndex);
    }

    private void UpdateRight(UIItemEx item,int b)
    {
        m_nowIndex = b;
        m_rightInfo.Init(m_titleList[b],this);
    }


    public void UpDataOne()
    {
        // Rebuilds the selected left entry and the right side after a use reply. The left entry's
        // new marker was already consumed on the first build, so it is now hidden.
        UIPlayAllName oneAllName = m_leftGroup.GetItem<UIPlayAllName>(m_nowIndex);
        if (m_titleList[m_nowIndex] == null)
        {
            return;
        }
        oneAllName.Init(m_titleList[m_nowIndex],this);
        m_rightInfo.Init(m_titleList[m_nowIndex],this);
    }

    public void ResetPut()
    {
        for (int i = 0; i < m_leftGroup.Count; i++)
        {
            UIItemEx ex = m_leftGroup.m_itemExList[i].GetComponent<UIPlayAllName>().m_nowEx;
            // Marker state 0 is the in-use look. Turning it to 1 shows every entry as available
            // before the newly worn one is redrawn.
            if (ex.m_curState == 0)
            {
                ex.SetState(1,true,true);
            }
        }
    }
}
