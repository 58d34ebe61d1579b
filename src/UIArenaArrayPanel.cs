/*
 * Lets the player arrange the battle list into numbered slots for either the arena or the cross
 * lineup, and saves the arrangement when the panel closes. UpdatePanel fills the slots from stored
 * positions, drag handlers rewrite slots through SetOneInformation, and ClosePanel compares slots
 * with the stored positions to decide whether to send. UpdatePanel must run before ClosePanel,
 * since fightList is set only there.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIArenaArrayPanel : UIPanelBase
{
    public enum ZhenYingType
    {
        Arena,
        Cross
    }
    public JALVIVO.NGUISymbolText m_ruleLabel;

    public List<UIArenaArrayItem> m_itemList;
    SummonerDataMe m_summoerData;

    List<string> fightList;
    ZhenYingType m_zhenyingType = ZhenYingType.Arena;

    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        m_summoerData = GameData.instance.summoner;
        // Registration with the arena agent is undone in OnDispose by registering null.
        mainThread.nguiManager.arenAgentNew.RegisterArenaArrayPanel(this);
        shouldHideMainCam = false;
    }

    protected override void OnDispose(){
        mainThread.nguiManager.arenAgentNew.RegisterArenaArrayPanel(null);
    }

    public override void ClosePanel()
    {
        ClickSaveBtn();
    }
    public override void UpdatePanel(System.Object parms)
    {
        // A null parameter means the arena lineup; otherwise it must be a boxed ZhenYingType.
        if (parms == null)
        {
            m_zhenyingType = ZhenYingType.Arena;
        }
        else
        {
            m_zhenyingType = (ZhenYingType)parms;
        }

        // All slots are emptied first, so a slot whose position matches no hero stays hidden.
        for (int i = 0; i < m_itemList.Count; i++)
        {
            m_itemList[i].Init(null);
        }

        fightList = new List<string>(m_summoerData.GetBattleList());
        for (int i = 0; i < fightList.Count; i++)
        {
            int rolePos =0;
            if (m_zhenyingType == ZhenYingType.Arena)
            {
                rolePos = m_summoerData.arenaData.getRolePos(fightList[i]);
            }
            else if (m_zhenyingType == ZhenYingType.Cross)
            {
                rolePos = m_summoerData.arenaData.getCrossRolePos(fightList[i]);
            }
            for (int j = 0; j < m_itemList.Count;j++)
            {
                if (rolePos == m_itemList[j].m_posNum)
                {
                    // The shown number is the hero's order in the battle list plus one. Example:
                    // the third hero with stored position 4 appears in the slot whose m_posNum is
                    // 4, labelled 3; a hero whose position matches no slot is not shown.
                    m_itemList[j].Init(fightList[i], i + 1);
                }
            }
        }
 
        switch (m_zhenyingType)
        {
            case ZhenYingType.Arena:
                RulesDesData rules1 = RulesDesData.GetRuleInfo(13.ToString());
                if (rules1 != null)
                {
                    m_ruleLabel.Text = rules1.m_des;
                }
                break;
            case ZhenYingType.Cross:
                RulesDesData rules2 = RulesDesData.GetRuleInfo(14.ToString());
                if (rules2 != null)
                {
                    m_ruleLabel.Text = rules2.m_des;
                }
                break;
        }
    }

    //点击保存
    void ClickSaveBtn()
    {
        // Sends only when some hero is no longer in the slot its stored position points to; if
        // every hero is still in place the panel closes without a request.
        for (int i = 0; i < fightList.Count; i++)
        {
            int rolePos = 0;
            if (m_zhenyingType == ZhenYingType.Arena)
            {
                rolePos = m_summoerData.arenaData.getRolePos(fightList[i]);
            }
            else if (m_zhenyingType == ZhenYingType.Cross)
            {
                rolePos = m_summoerData.arenaData.getCrossRolePos(fightList[i]);
            }
            for (int j = 0; j < m_itemList.Count; j++)
            {
                if (rolePos == m_itemList[j].m_posNum)
                {
                    if (m_itemList[j].m_heroId != fightList[i])
                    {
                        SendAgreement();
                        base.ClosePanel();
                        return;
                    }
                }
            }
        }
        base.ClosePanel();
    }

    void SendAgreement()
    {
        List<int> posLsit = new List<int>();
        
        for (int i = 0; i < fightList.Count; i++)
        {
            for (int j = 0; j < m_itemList.Count; j++)
            {
                if (fightList[i] == m_itemList[j].m_heroId)
                {
                    posLsit.Add(m_itemList[j].m_posNum);
                }
            }
        }

        // The two lists are parallel, so positions are sent only when every hero in fightList was
        // found in some slot; otherwise nothing is sent.
        if (fightList.Count == posLsit.Count)
        {
            if (m_zhenyingType == ZhenYingType.Arena)
            {
                MainThread.instance.nguiManager.arenAgentNew.SendArenaArray(fightList, posLsit);
            }
            else if (m_zhenyingType == ZhenYingType.Cross)
            {
                MainThread.instance.nguiManager.crossFightAgent.SendCrossPos(fightList, posLsit);
            }
        }
    }

    /// <summary>
    /// Called from a drag release to load roleId into the slot numbered pos; actuePos is the
    /// displayed order number carried over from the swapped slot.
    /// </summary>
    public void SetOneInformation(string roleId, int actuePos, int pos)
    {
        for (int i = 0; i < m_itemList.Count;i++)
        {
            if (pos == m_itemList[i].m_posNum)
            {
                m_itemList[i].Init(roleId, actuePos);
            }
        }
    }
}
