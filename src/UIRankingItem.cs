/*
 * Renders one row of a ranking list. Init finds child widgets by name under the row and registers
 * click handlers, so it must run before SetData. SetData fills the row from one ArenaRankingItem.
 * It shows the rank as an icon for the top three and as a number otherwise, and it shows only the
 * value widget that matches the ranking type. Clicks go through DisplayRoleView to the callback
 * the owning list passed to Init. Clicks on role slots also ask an agent for that player's info.
 */
using UnityEngine;

public class UIRankingItem : MonoBehaviour
{
    /// <summary>
    /// Sprites for ranks 1, 2 and 3, in that order. SetData picks entry rankIndex - 1 for the top
    /// three.
    /// </summary>
    public static string[] NumIconNames = { "ui_xiaolong_paiming1", "ui_xiaolong_paiming2", "ui_xiaolong_paiming3" };

    UIButton m_itemButton;

    //排名
    public UISprite m_numIcon;
    public UILabel m_num;
    public UILabel m_name;

    //值,段位 or 战斗力
    public UILabel m_labelValue;
    public UISprite m_arenaTexture;
    public UILabel m_prowerLabel;
    public UILabel m_countLabel;

    //选中状态
    GameObject m_selectedObj;

    //排名对象
    GameObject m_numObj;
    GameObject m_numIconObj;

    //自身排名名字颜色
    Color m_nameColor;

    //英雄按钮，英雄头像，英雄头像对象
    public UIButton[] m_roleBtns;
    public GameObject[] m_roleObjs;
    public UISprite[] m_roleIcons;

    public ArenaRankingItem m_rankingItem;
    /// <summary>
    /// Ranking type from the last SetData call. CheckPlayerInfoPanel uses it to choose which agent
    /// to ask.
    /// </summary>
    ArenaRankingAgent.RankingType m_rankingType;

    public delegate void ShowRoleView(UIRankingItem item);
    /// <summary>
    /// Set in Init and invoked by DisplayRoleView.
    /// </summary>
    private ShowRoleView displayRoleView;

    public void Init(ShowRoleView callback)
    {
        displayRoleView = callback;
        Transform transform = this.transform;

        m_itemButton = transform.GetComponent<UIButton>();
        if(m_itemButton != null)
        {
            EventDelegate.Add(m_itemButton.onClick, DisplayRoleView);
        }

        //Num
        Transform numTfm = transform.Find("num");
        // Find results are used without a null check. The children num, name, label, duan, prower,
        // numIcon, select and role0–role2 (each with a Texture child) must therefore exist. Only
        // "count" is optional.
        m_numObj = numTfm.gameObject;
        m_num = numTfm.GetComponent<UILabel>();

        //Name
        numTfm = transform.Find("name");
        m_name = numTfm.GetComponent<UILabel>();
        m_name.width = 240;
        // The prefab's name color is captured once so SetData can restore it. A recycled row may
        // have been turned white for the local player.
        m_nameColor = m_name.color;

        //ArenaTexture
        numTfm = transform.Find("label");
        m_labelValue = numTfm.GetComponent<UILabel>();

        numTfm = transform.Find("duan");
        m_arenaTexture = numTfm.GetComponent<UISprite>();

        //ProwerLabel
        numTfm = transform.Find("prower");
        m_prowerLabel = numTfm.GetComponent<UILabel>();

        //UnionCountLabel
        numTfm = transform.Find("count");
        // Null marks a row with no count child, and SetData checks for it before use.
        m_countLabel = null;
        if(numTfm != null)
        {
            m_countLabel = numTfm.GetComponent<UILabel>();
        }

        //NumIcon
        numTfm = transform.Find("numIcon");
        m_numIconObj = numTfm.gameObject;
        m_numIcon = numTfm.GetComponent<UISprite>();

        //Select
        numTfm = transform.Find("select");
        m_selectedObj = numTfm.gameObject;

        //Rolestrs
        numTfm = transform.Find("role0");
        UIButton roleBtn = numTfm.GetComponent<UIButton>();

        if (roleBtn != null)
        {
            EventDelegate.Add(m_itemButton.onClick, DisplayRoleView);
        }

        // There are always three role slots; SetData fills the same three indices.
        m_roleObjs = new GameObject[3];
        m_roleBtns = new UIButton[3];
        m_roleIcons = new UISprite[3];

        for (int i = 0; i < 3; i++)
        {
            numTfm = transform.Find("role" + i);
            m_roleBtns[i] = numTfm.GetComponent<UIButton>();

            if (m_roleBtns[i] != null)
            {
                // Both handlers go on each role button in this order: the info request is
                // registered before the selection callback.
                EventDelegate.Add(m_roleBtns[i].onClick, CheckPlayerInfoPanel);
                EventDelegate.Add(m_roleBtns[i].onClick, DisplayRoleView);
            }

            numTfm = numTfm.Find("Texture");
            m_roleIcons[i] = numTfm.GetComponent<UISprite>();
            m_roleObjs[i] = numTfm.gameObject;

            // Slots stay hidden until SetData supplies icons for them.
            m_roleObjs[i].SetActive(false);
        }
    }

    public void SetData(ArenaRankingItem itemData, bool isSelf, ArenaRankingAgent.RankingType rankingType)
    {
        // The highlight is cleared on every fill. The owning list re-marks its selected row
        // afterwards.
        m_selectedObj.SetActive(false);
        m_rankingItem = itemData;

        // Ranks above 3 show the number label, and others show the icon. For example, rankIndex 2
        // uses NumIconNames[1]. Any rank of 3 or less other than 1 and 2 falls to the third icon.
        if (itemData.rankIndex > 3)
        {
            m_numIconObj.SetActive(false);
            m_numObj.SetActive(true);
        }
        else
        {
            m_numIconObj.SetActive(true);
            m_numObj.SetActive(false);
            if (itemData.rankIndex == 1)
            {
                m_numIcon.spriteName = NumIconNames[0];
            }
            else if (itemData.rankIndex == 2)
            {
                m_numIcon.spriteName = NumIconNames[1];
            }
            else
            {
                m_numIcon.spriteName = NumIconNames[2];
            }
        }

        // The number text is set even when the icon is shown instead.
        m_num.text = itemData.rankIndex.ToString();

        if(isSelf)
        {
            m_name.color = Color.white;
        }
        else
        {
            m_name.color = m_nameColor;
        }

        m_rankingType = rankingType;
        // Only CrossPVP rows with a server name show it, as "player(server)".
        if (rankingType == ArenaRankingAgent.RankingType.CrossPVP && !string.IsNullOrEmpty(itemData.serverName))
        {
            m_name.text = string.Format("{0}({1})", itemData.playerName, itemData.serverName);
        }else
        {
            m_name.text = itemData.playerName;
        }

        // All value widgets are hidden first, so a reused row keeps no widget from its previous
        // type. The switch then turns on the one for the current type. Types not listed show none.
        m_labelValue.gameObject.SetActive(false);
        m_arenaTexture.gameObject.SetActive(false);
        m_prowerLabel.gameObject.SetActive(false);
        if (m_countLabel != null)
        {
            m_countLabel.gameObject.SetActive(false);
        }

        switch (rankingType)
        {
            case ArenaRankingAgent.RankingType.SUM:
                m_arenaTexture.gameObject.SetActive(true);
                UIHelper.SetUISpriteTexture(m_arenaTexture, itemData.arenaLevel);
                break;
            case ArenaRankingAgent.RankingType.Prower:
                m_prowerLabel.gameObject.SetActive(true);
                m_prowerLabel.text = itemData.power.ToString();
                break;
            case ArenaRankingAgent.RankingType.MapStars:
                m_labelValue.gameObject.SetActive(true);
                m_labelValue.text = itemData.mapStars;
                break;
            case ArenaRankingAgent.RankingType.Level:
                m_labelValue.gameObject.SetActive(true);
                m_labelValue.text = itemData.playerLevel;
                break;
            case ArenaRankingAgent.RankingType.Moba:
                m_labelValue.gameObject.SetActive(true);
                m_labelValue.text = itemData.score;
                break;
            case ArenaRankingAgent.RankingType.Ring:
                m_labelValue.gameObject.SetActive(true);
                m_labelValue.text = itemData.ringScore;
                break;
            // CrossPVP shows the same ringScore field as Ring.
            case ArenaRankingAgent.RankingType.CrossPVP:
                m_labelValue.gameObject.SetActive(true);
                m_labelValue.text = itemData.ringScore;
                break;
            case ArenaRankingAgent.RankingType.Union:
                m_labelValue.gameObject.SetActive(true);
                m_labelValue.text = itemData.playerLevel;
                if(m_countLabel != null)
                {
                    m_countLabel.gameObject.SetActive(true);
                    m_countLabel.text = itemData.memberCount.ToString();
                }
                break;
        }

        // A slot is shown only if roleIcons has an entry at that index. All three are hidden when
        // roleIcons is null, and entries past the third are ignored.
        for (int i = 0; i < 3; i++)
        {
            if (itemData.roleIcons != null && i < itemData.roleIcons.Length)
            {
                string roleId = itemData.roleIcons[i];
                m_roleObjs[i].SetActive(true);
                UIHelper.SetUISpriteTexture(m_roleIcons[i], roleId);
            }
            else
            {
                m_roleObjs[i].SetActive(false);
            }

        }
    }

    void CheckPlayerInfoPanel()
    {
        // CrossPVP sends the id as a string to the cross-fight agent. Every other type sends the
        // id and robotType to the moba agent.
        if(m_rankingType == ArenaRankingAgent.RankingType.CrossPVP)
        {
            MainThread.instance.nguiManager.crossFightAgent.SendFriendInfo(m_rankingItem.playerID.ToString());
        }
        else
        {
            NGUIManager.instance.mobaAgent.SendCheckPlayerInfo(m_rankingItem.playerID, m_rankingItem.robotType);
        }
    }

    public void DisplayRoleView()
    {
        // Before the first SetData call, m_rankingItem is null and clicks do nothing.
        if (m_rankingItem != null)
        {
            displayRoleView(this);
        }
    }

    public void ItemActive(bool active)
    {
        m_selectedObj.SetActive(active);
    }
}
