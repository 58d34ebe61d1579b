/*
 * Profile panel for a summoner. Open passes the summoner data and a cross-server flag. UpdatePanel
 * fills the id, name, level, power, avatar, VIP digits, guild, best stage, arena rank, battle
 * heroes and equipped runes. The buttons for adding or deleting a friend and for viewing the
 * formation are hidden for the local player; for anyone else they are shown according to
 * friendship and the cross-server flag. Start caches the rune window and wires the button
 * handlers, and InitImp builds the hero item components that SetHeros fills.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIPlayerInfoAgent
{

}

public class UIPlayerInfoPanel : UIPanelBase
{
    public GameObject m_idObject;
    public UILabel m_uuid;
    public UILabel m_playerName;
    public UILabel m_playerLevel;
    public UILabel m_playerPrower;
    public UISprite m_playerIcon;

    public GameObject m_vipObject;
    public UISprite[] m_vipValues;

    public UILabel m_guildName;
    public UILabel m_maxPassLevel;
    public UILabel m_maxArenaLevel;

    public GameObject[] m_heroObjects;
    private UIPlayerHeroItem[] m_heroItems;

    public GameObject m_runeWindowObject;
    private UIPlayerRuneWindow m_runeWindow;
    public UIRuneIcon[] m_runesList;
    public GameObject m_runeTipsObject;

    public UIButton m_addBtn;
    public UIButton m_deleteBtn;

    public UIButton m_arenaArrayBtn;
    public UILabel m_arenaArrayLabel;

    private SummonerData m_summonerData;
    private List<RoleData> m_heroRoleList = new List<RoleData>();
    private List<string> m_runeIds = new List<string>();

    /// <summary>
    /// Set once a friend request or a deletion is sent, and cleared by UpdatePanel; while it is
    /// set, a second click shows a hint instead of sending another request.
    /// </summary>
    private bool m_hasAddOrDeletePlayer;

    /// <summary>
    /// When true, the add and delete buttons stay hidden, and the formation button opens the
    /// cross-server formation view.
    /// </summary>
    private bool m_isCrossPvP = false;
    private void SetUUID()
    {
       
        // Robot players hide the id row. The other branch reads id.idForShow, so data for a
        // non-robot summoner needs an id.
        if (m_summonerData.id != null && m_summonerData.m_isRobot)
        {
            if (m_idObject != null)
                m_idObject.SetActive(false);
        }
        else
        {
            if (m_idObject != null)
                m_idObject.SetActive(true);
            m_uuid.text = m_summonerData.id.idForShow.ToString();
        }
    }

    private void SetName(string name)
    {
        m_playerName.text = name;
    }

    private void SetLevel(int level)
    {
        // Only English uses the "lvl." prefix; every other language gets "Lv".
        if (ComLanguage.instance.UseLanguage == ComLanguage.Language.EN)
        {
            m_playerLevel.text = "lvl." + level;
        }
        else
        {
            m_playerLevel.text = "Lv" + level;
        }
        
    }

    private void SetPrower(int prower)
    {
        m_playerPrower.text = prower.ToString();
    }

    private void SetFaceIcon(string iconId)
    {
        string name = SummonerHeadPictrue.GetHeadPictureName(iconId, 1);
        UIHelper.SetUISpriteTexture(m_playerIcon, name);
    }

    private void SetVipLevel(int vipLevel)
    {
        // A VIP level of zero or below hides the whole VIP group.
        if (vipLevel <= 0)
        {
            m_vipObject.SetActive(false);
        }
        else
        {
            m_vipObject.SetActive(true);
            string vipStr = vipLevel.ToString();
            // Each decimal digit gets its own sprite: level 12 sets sprites ending in "1" and "2"
            // in the first two slots and hides the rest. Digits beyond the number of slots are not
            // shown.
            for (int i = 0; i < m_vipValues.Length; ++i)
            {
                if (i < vipStr.Length)
                {
                    m_vipValues[i].gameObject.SetActive(true);
                    m_vipValues[i].spriteName = "ui_main_" + vipStr[i];
                }
                else
                {
                    m_vipValues[i].gameObject.SetActive(false);
                }
            }            
        }
    }

    private void SetGuildName(string guildName)
    {
        // A null or empty guild name shows the localized placeholder text, as does a missing stage
        // or arena entry below.
        if (string.IsNullOrEmpty(guildName))
        {
            m_guildName.text = StrUtil.GetStr("无");
        }
        else
        {
            m_guildName.text = guildName;
        }
    }

    private void SetMapLevel(string levelId)
    {
        MapLevelInfo levelInfo = MapLevelInfo.Get(levelId);
        if(levelInfo == null)
        {
            m_maxPassLevel.text = StrUtil.GetStr("无");
        }
        else
        {
            m_maxPassLevel.text = levelInfo.levelName;
        }
    }

    private void SetArenaLevel(int arenaLevel)
    {
        // The arena level is looked up by its decimal string, so level 5 reads the entry with id
        // "5".
        UIArenaGameInfo.DanReward danInfo = UIArenaGameInfo.GetInfoById(arenaLevel.ToString());
        if (danInfo == null)
        {
            m_maxArenaLevel.text = StrUtil.GetStr("无");
        }
        else
        {
            m_maxArenaLevel.text = danInfo.name;
        }
    }

    private void SetRunes()
    {
        m_runeIds.Clear();
        foreach (string runeId in m_summonerData.runeNewData.m_rune_hole_id)
        {
            // Empty slots and "0" are skipped, so only equipped runes fill the icons, in order;
            // the tip object shows when no rune is equipped.
            if( !string.IsNullOrEmpty(runeId) && runeId != "0" )
            {
                m_runeIds.Add(runeId);
            }
        }

        if (m_runeIds.Count == 0)
        {
            m_runeTipsObject.SetActive(true);
        }
        else
        {
            m_runeTipsObject.SetActive(false);
        }

        for (int i = 0; i < m_runesList.Length; ++i )
        {
            if (i < m_runeIds.Count)
            {
                m_runesList[i].gameObject.SetActive(true);
                int star = m_summonerData.runeNewData.RuneStar(m_runeIds[i]);
                m_runesList[i].SetInit(m_runeIds[i], star, false);
            }
            else
            {
                m_runesList[i].gameObject.SetActive(false);
            }
        }
    }

    private void SetHeros()
    {
        for (int i = 0; i < m_heroItems.Length; ++i)
        {
            // Each active item receives the whole hero list plus its own index; items past the
            // hero count are cleared with a null list and index -1, then hidden.
            if (i < m_heroRoleList.Count)
            {
                m_heroItems[i].SetHeroActive(true);
                m_heroItems[i].SetHeroInfo(m_heroRoleList, i);
            }
            else
            {
                m_heroItems[i].SetHeroInfo(null, -1);
                m_heroItems[i].SetHeroActive(false);
            }
        }
    }

    static public void Open(SummonerData data, bool isCrossPvP = false)
    {
        Show<UIPlayerInfoPanel>(new object[] { data ,isCrossPvP }, false);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        // Builds one hero item per serialized hero object; SetHeros reads this array, so it relies
        // on InitImp having run first.
        int heroSize = m_heroObjects.Length;
        m_heroItems = new UIPlayerHeroItem[heroSize];
        for (int i = 0; i < heroSize; ++i)
        {
            m_heroItems[i] = m_heroObjects[i].GetComponent<UIPlayerHeroItem>();
        }
    }

    public override void UpdatePanel(object parms)
    {
        object[] args = (object[])parms;
        // Clearing the flag here lets a new add or delete be tried each time the panel shows a
        // summoner.
        m_hasAddOrDeletePlayer = false;
        m_summonerData = (SummonerData)args[0];
        m_isCrossPvP = (bool)args[1];
        SetUUID();  
        SetName(m_summonerData.name);
        SetFaceIcon(m_summonerData.iconId);
        SetVipLevel(m_summonerData.VipLevel);
        SetLevel((int)m_summonerData.level);
        SetPrower(m_summonerData.GetTeamCapacity());
        SetGuildName(m_summonerData.guildName);
        SetMapLevel(m_summonerData.maxLevelId);
        SetArenaLevel(m_summonerData.arenaLevel);

        m_heroRoleList.Clear();
        // The hero list follows battle-list order, with one entry per role id.
        foreach (string roleId in m_summonerData.GetBattleList())
        {
            m_heroRoleList.Add(m_summonerData.GetRoleData(roleId));
        }
        SetHeros();

        // Matching database ids identifies the local player, whose own profile gets no friend or
        // formation buttons.
        if (m_summonerData.id.dbid == GameData.instance.summoner.id.dbid)
        {
            m_addBtn.gameObject.SetActive(false);
            m_deleteBtn.gameObject.SetActive(false);
            m_arenaArrayBtn.gameObject.SetActive(false);
        }
        else
        {
            if (m_summonerData.isMyFriend)
            {
                m_addBtn.gameObject.SetActive(false);
                if (!m_isCrossPvP)
                {
                    m_deleteBtn.gameObject.SetActive(true);
                }
                else
                {
                    m_deleteBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                if (!m_isCrossPvP)
                {
                    m_addBtn.gameObject.SetActive(true);
                }
                else
                {
                    m_addBtn.gameObject.SetActive(false);
                }
                m_deleteBtn.gameObject.SetActive(false);
            }
            m_arenaArrayBtn.gameObject.SetActive(true);
            if (m_isCrossPvP)
            {
                m_arenaArrayLabel.text = StrUtil.GetStr("跨服阵型");
            }
            else
            {
                m_arenaArrayLabel.text = StrUtil.GetStr("排位赛阵型");
            }
        }
        SetRunes();
    }

    private void DeleteFriendCallback()
    {
        NGUIManager.instance.friendAgent.SendRequestDeleteFriend(m_summonerData.id.dbid);
        m_hasAddOrDeletePlayer = true;
    }

    private void AddFriendCallback()
    {
        // If RequestAddFriend returns false, the flag stays unset, so the player can try again.
        if (!NGUIManager.instance.friendAgent.RequestAddFriend(m_summonerData.id.dbid))
            return;
        m_hasAddOrDeletePlayer = true;
    }

    private void OnAddOrDeleteFriend()
    {
        // Checks run in order: robot, then self, then friend state. Robots get the same hint key
        // as a repeated add request.
        PlayBtnClickSnd();
        if (m_summonerData.m_isRobot)
        {
            ClientCodeMessage.DefaultHint("friend_hasRequire_add");
            return;
        }
        if (m_summonerData.id.dbid == GameData.instance.summoner.id.dbid)
        {
            ClientCodeMessage.DefaultHint("friend_canAddSelf");
            return;
        }
        if (m_summonerData.isMyFriend)
        {
            // After one delete or add during this showing, further clicks only show a hint.
            if (m_hasAddOrDeletePlayer)
            {
                ClientCodeMessage.DefaultHint("friend_hasDelete");
            }
            else
            {
                string msg = ClientCodeMessage.GetText("friend_sure_delete", m_summonerData.name);
                // The delete request is sent only from the confirm callback, after the player
                // accepts.
                NGUIManager.instance.hintPanel.ShowComfirm(msg, UIPanelHint.ComfirmType.OKAndCancel, DeleteFriendCallback);
            }
        }
        else
        {
            if (m_hasAddOrDeletePlayer)
            {
                ClientCodeMessage.DefaultHint("friend_hasRequire_add");
            }
            else
            {
                string msg = ClientCodeMessage.GetText("friend_require_add", m_summonerData.name);
                NGUIManager.instance.hintPanel.ShowComfirm(msg, UIPanelHint.ComfirmType.OKAndCancel, AddFriendCallback);
            }
        }
    }

    void OnCheckRune()
    {
        // The rune window opens only when at least one rune is equipped.
        if (m_runeIds.Count > 0)
        {
            m_runeWindowObject.SetActive(true);
            m_runeWindow.ShowRuneList(m_summonerData.runeNewData);
        }
    }

    void OnShowArenaArray()
    {
        if (m_isCrossPvP)
        {
            // The local player goes on the left and this summoner on the right; cross-server mode
            // selects the cross-server position lookup and title.
            UIPlayerArenaArrayPanel.Open(GameData.instance.summoner, m_summonerData,UIPlayerArenaArrayPanel.CampType.CrossFight);
        }
        else
        {
            UIPlayerArenaArrayPanel.Open(GameData.instance.summoner, m_summonerData);
        }
    }

    void PlayBtnClickSnd()
    {
        SndManage.PlayUISnd( SndManage.UISndType.ui_btn_normal);
    }

    void Start ()
    {
        // The rune window starts hidden and is shown only by OnCheckRune.
        m_runeWindow = m_runeWindowObject.GetComponent<UIPlayerRuneWindow>();
        m_runeWindowObject.SetActive(false);
        EventDelegate.Add(m_addBtn.onClick, OnAddOrDeleteFriend);
        // Both buttons share one handler, which branches on friendship.
        EventDelegate.Add(m_deleteBtn.onClick, OnAddOrDeleteFriend);
        EventDelegate.Add(m_arenaArrayBtn.onClick, OnShowArenaArray);
        for (int i = 0; i < m_runesList.Length; ++i )
        {
            // Rune icons without a UIButton get no click handler.
            UIButton btn = m_runesList[i].GetComponent<UIButton>();
            if (btn != null)
            {
                EventDelegate.Add(btn.onClick, OnCheckRune);
            }
        }
    }
	
	void Update ()
    {
	
	}
}
