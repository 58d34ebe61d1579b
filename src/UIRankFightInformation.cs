/*
 * One row of the ranked challenge list, filled by UIArenaGamePanel.ToFightListUpdata through Init.
 * Init shows the name, fight value, heads, dan rank and a state chosen by asking the owning panel
 * whether the row is in the top three and whether it can be challenged. The row buttons are bound
 * with EventDelegate.Set, which replaces earlier handlers, so reusing a grid item does not stack
 * clicks.
 */
using UnityEngine;

public class UIRankFightInformation : MonoBehaviour
{
    /// <summary>
    /// 名次信息
    /// </summary>
    public UILabel m_rankNum;

    public UISprite m_rankSpr;

    public UILabel m_nameLabel;

    public UILabel m_fightLabel;

    public UISprite[] m_headIconList;
    /// <summary>
    /// 查看
    /// </summary>
    public UIButton m_lookBtn;
    public UIButton m_toFightBtn;
    public UIButton m_historyBtn;

    public UIItemEx m_nowEx;

    public GameObject m_falgGo;

    private UIArenaGamePanel.ChooseEnemyInformation m_fightInfo;
    private UIArenaGamePanel m_main;

    public void Init(UIArenaGamePanel.ChooseEnemyInformation fightInfo,UIArenaGamePanel main)
    {
        m_main = main;
        m_fightInfo = fightInfo;
        m_nameLabel.text = fightInfo.name;
        m_fightLabel.text = fightInfo.fightView;
        SetState();
        SetHead();

        SetRankNum();

        EventDelegate.Set(m_lookBtn.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            NGUIManager.instance.mobaAgent.SendCheckPlayerInfo(fightInfo.playId, SummonerDataParse.RobotType.Arena);
        });
        EventDelegate.Set(m_toFightBtn.onClick, () =>
        {
            //容错考虑
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            // The fight request carries allRank, not playId.
            NGUIManager.instance.arenAgentNew.SendToPk(m_fightInfo.allRank);
        });
        EventDelegate.Set(m_historyBtn.onClick, () =>
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            MainThread.instance.nguiManager.ShowPanel("FightHistory");

        });
    }

    /// <summary>
    /// Clears every icon first so a team with fewer heroes leaves no old heads. heroList must not
    /// have more entries than m_headIconList.
    /// </summary>
    private void SetHead()
    {
        for (int i = 0; i < m_headIconList.Length; i++)
        {
            m_headIconList[i].spriteName = null;
        }
        RolePrototype proto;
        for (int i = 0; i < m_fightInfo.heroList.Count; i++)
        {
            proto = RolePrototype.Get(m_fightInfo.heroList[i].heroId);
            UIHelper.SetUISpriteAtlas(m_headIconList[i], proto.icon);
        }
    }

    /// <summary>
    /// Own row: state 2 with a medal for ranks 1 to 3, otherwise 4. Other rows in the top three:
    /// state 0 if challengeable, else 1, both with a medal. Remaining rows: state 3 if
    /// challengeable, else 5.
    /// </summary>
    private void SetState()
    {
        long id = GameData.instance.summoner.id.dbid;

        if (m_fightInfo.playId == id)
        {
            ShowFlag();
            // Only the player's own row registers for flag updates, so the agent can toggle the
            // flag later without rebuilding the list.
            MainThread.instance.nguiManager.arenAgentNew.ReCallUpdataFlag = ShowFlag;
            if (m_main.IsHaveThree(m_fightInfo.dunRank))
            {
                m_nowEx.SetState(2, true, true);
                SetSprit(m_fightInfo.dunRank);
            }
            else
            {
                m_nowEx.SetState(4, true, true);
            }
        }

        else if(m_main.IsHaveThree(m_fightInfo.dunRank))//是否前三
        {
            if(m_main.IsCanToFigt(m_fightInfo.playId))//段位相符合
            {
                m_nowEx.SetState(0, true, true);
                SetSprit(m_fightInfo.dunRank);
            }
            else
            {
                m_nowEx.SetState(1, true, true);
                SetSprit(m_fightInfo.dunRank);
            }
        }
        else if(m_main.IsCanToFigt(m_fightInfo.playId))
        {
            m_nowEx.SetState(3, true, true);
        }
        else
        {
            m_nowEx.SetState(5, true, true);
        }
    }

    private void ShowFlag()
    {
        if (MainThread.instance.nguiManager.arenAgentNew.IsShowFlag)
        {
            m_falgGo.SetActive(true);
        }
        else
        {
            m_falgGo.SetActive(false);
        }
    }

    /// <summary>
    /// Sets a medal sprite only for ranks 1, 2 and 3; other values leave the sprite unchanged.
    /// </summary>
    private void SetSprit(int num)
    {
        switch(num)
        {
            case 1:
                m_rankSpr.spriteName = "ui_xiaolong_paiming1";
                break;
            case 2:
                m_rankSpr.spriteName = "ui_xiaolong_paiming2";
                break;
            case 3:
                m_rankSpr.spriteName = "ui_xiaolong_paiming3";
                break;
        }
    }

    private void SetRankNum()
    {
        m_rankNum.text = m_fightInfo.dunRank.ToString();
    }

    /// <summary>
    /// Any row being disabled clears the agent's flag callback, including rows that never
    /// registered it.
    /// </summary>
    void OnDisable()
    {
        if (MainThread.instance.nguiManager.arenAgentNew != null && MainThread.instance.nguiManager.arenAgentNew.ReCallUpdataFlag != null)
        {
            MainThread.instance.nguiManager.arenAgentNew.ReCallUpdataFlag = null;
        }
    }
}
