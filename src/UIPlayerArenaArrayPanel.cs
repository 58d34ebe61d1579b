/*
 * UI panel that shows two players' formations side by side. Open passes the left and right
 * summoner data plus a camp type. UpdatePanel then fills each slot item on both sides with the
 * battle-list role whose stored position matches that slot's number. It uses arena positions or
 * cross-server positions depending on the camp type, and sets the title to match. The effect
 * object is shown when the panel opens and hidden when it closes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 敌方玩家阵容面板
/// </summary>
public class UIPlayerArenaArrayPanel : UIPanelBase
{
    public List<UIArenaArrayItem> m_leftArenaArray;

    public List<UIArenaArrayItem> m_rightArenaArray;
    
    private SummonerData m_leftSummonerData;
    private SummonerData m_rightSummonerData;
    private List<string> m_leftBattleList = new List<string>();
    private List<string> m_rightBattleList = new List<string>();
    public GameObject m_fx;
    public UILabel m_titleName;
    /// <summary>
    /// Set from the third argument on each update; it decides which position lookup and which title
    /// are used.
    /// </summary>
    private CampType campType;
    public enum CampType
    {
        Arena,
        CrossFight,
        
    }
    public static void Open(SummonerData leftData, SummonerData rightData, CampType type = CampType.Arena)
    {
        NGUIManager.instance.ShowPanel(
            UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_UIZhenYingTwo),
            new object[] { leftData, rightData, type });
    }
    protected override void InitImp(MainThread thread, object parms)
    {
    }

    public override void UpdatePanel(object parms)
    {
        // Expects the array Open builds, in the order left data, right data, camp type.
        object[] args = (object[]) parms;
        m_leftSummonerData = (SummonerData) args[0];
        m_rightSummonerData = (SummonerData) args[1];
        campType = (CampType) args[2];
        m_leftBattleList.Clear();
        m_leftBattleList.AddRange(m_leftSummonerData.GetBattleList());
       
        
        for (int i = 0; i < m_leftArenaArray.Count; i++)
        {
            bool hasIcon = false;
            for (int j = 0; j < m_leftBattleList.Count; j++)
            {
                int pos = 0;
                if (campType == CampType.Arena)
                    pos = m_leftSummonerData.arenaData.getRolePos(m_leftBattleList[j]);
                else if (campType == CampType.CrossFight)
                    pos = m_leftSummonerData.arenaData.getCrossRolePos(m_leftBattleList[j]);
                // The first role whose position matches a slot fills it; later roles with the same
                // position are not shown.
                if (pos == m_leftArenaArray[i].m_posNum)
                {
                    string roleId = m_leftBattleList[j];
                    RoleData data = m_leftSummonerData.GetRoleData(roleId);
                    // j + 1 passes the role's order in the battle list, counted from 1, which is
                    // separate from its slot position.
                    m_leftArenaArray[i].Init(roleId, j + 1, data.m_attriAgent.GetRoleCapacity());
                    hasIcon = true;
                    break;
                }
            }
            if (!hasIcon)
            {
                // A slot with no matching role is reset to empty, with order 0 and capacity -1.
                m_leftArenaArray[i].Init(null, 0, -1);
            }
        }

        m_rightBattleList.Clear();
        m_rightBattleList.AddRange(m_rightSummonerData.GetBattleList());
        for (int i = 0; i < m_rightArenaArray.Count; i++)
        {
            bool hasIcon = false;
            for (int j = 0; j < m_rightBattleList.Count; j++)
            {
                int pos = 0;
                if (campType == CampType.Arena)
                    pos = m_rightSummonerData.arenaData.getRolePos(m_rightBattleList[j]);
                else if (campType == CampType.CrossFight)
                    pos = m_rightSummonerData.arenaData.getCrossRolePos(m_rightBattleList[j]);
                // On this side, a role with no stored position falls back to its battle-list
                // order: the third role (j = 2) with position 0 goes to slot 3.
                if (pos == 0)
                {
                    pos = j + 1;
                }
                if (pos == m_rightArenaArray[i].m_posNum)
                {
                    string roleId = m_rightBattleList[j];
                    RoleData data = m_rightSummonerData.GetRoleData(roleId);
                    m_rightArenaArray[i].Init(roleId, j + 1, data.m_attriAgent.GetRoleCapacity());
                    hasIcon = true;
                    break;
                }
            }
            if (!hasIcon)
            {
                m_rightArenaArray[i].Init(null, 0, -1);
            }
        }
        if(campType == CampType.Arena)
            m_titleName.text = StrUtil.GetStr("排位赛阵型");
        else if (campType == CampType.CrossFight)
            m_titleName.text = StrUtil.GetStr("跨服阵型");
    }

    public override void OnOpenAni()
    {
        m_fx.SetActive(true);
    }

    public override void OnCloseAni()
    {
        m_fx.SetActive(false);
    }

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
