/*
 * Lists the player's arena records from mobaAgent.m_records, one reused item per record, showing
 * elapsed time, name, level, head icon and win or loss state. Open shows the panel, and Fresh
 * rebuilds it only while it is active. Each item's show button asks the agent for that record's
 * player info.
 */
using System.Collections.Generic;

public class UIMobaRecord : UIPanelBase
{
    public UIItemExGroup m_group;
    
    public static void Open()
    {
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.UIMobaRecord, true);
    }

    public static void Fresh()
    {
        UIPanelBase panel = MainThread.instance.nguiManager.GetPanel(UIPanelName.UIMobaRecord);
        if (panel != null && panel.gameObject.activeInHierarchy)
        {
            panel.UpdatePanel(null);
        }
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
    }

    protected override void OnDispose()
    {
    }

    public override void ClosePanel()
    {
        base.ClosePanel();
    }

    public override void OnOpenAniEnd()
    {
    }

    public override void UpdatePanel(object parms)
    {
        List<MobaAgent.Record> lst = NGUIManager.instance.mobaAgent.m_records;
        
        m_group.SetGroupItemCount(lst.Count);
        for (int i = 0; i < lst.Count; i++)
        {
            MobaAgent.Record r = lst[i];
            // Elapsed time is server time minus the record time. Its whole seconds go to MinToStr,
            // with the fraction dropped by the int cast.
            System.TimeSpan span = ServerTimeSynch.GetServerTime() - r.time;

            UIMobaRecordItem item = m_group.GetItem<UIMobaRecordItem>(i);
            item.time.text = StringUtils.MinToStr((int)span.TotalSeconds);
            item.name.text = r.name;
            item.lv.text = string.Format("Lv{0}", r.lv);
            item.head.spriteName = SummonerHeadPictrue.GetHeadPictureName(r.iconId, 1);
            item.itemEx.SetState(r.win ? (int)UIMobaRecordItem.enState.win : (int)UIMobaRecordItem.enState.lost);

            // Set replaces the reused item's old handler. Because r is declared per iteration,
            // each button sends its own record.
            EventDelegate.Set(item.btnShow.onClick, delegate { 
                NGUIManager.instance.mobaAgent.SendCheckPlayerInfo(r); 
            });
        }
    }
}
