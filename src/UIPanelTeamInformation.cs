/*
 * Shows one team's dungeon lobby: the instance name, level range, remaining attempts, a drop
 * preview, three teammate slots, and buttons that differ for captains and members. UpdatePanel
 * hooks TeamAgent callbacks and passes the TeamData to updateTeammate. updateTeammate caches it in
 * fields and calls updatePanel, which toggles buttons and rebuilds both ItemListTemplate lists
 * through their canShowNext/set callback pairs. A teammate slot opens showTeammateInformation,
 * which stores the chosen player's id for the popup's action buttons. Team actions go out as
 * packets, and the fight reply rebuilds TeamAgent's teammates before changing level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanelTeamInformation : UIPanelBase
{
    public ItemListTemplate teammateList;
    /// <summary>
    /// Members of the current team, replaced wholesale by each updateTeammate call; slots at or
    /// beyond its count render as empty.
    /// </summary>
    List<TeammateData> teammateDataList;
    
    public ItemListTemplate dropList;
    public UIButton m_btnExchange;      //兑换
    public UIButton m_btnRule;          //规则
    public UIButton m_btnPublish;       //发布
    public UIButton m_btnDispose;       //解散
    public UIButton m_btnBegin;         //开始
    public UIButton m_btnLeave;         //离开
    public UILabel m_lblInstanceName;   //副本名
    public UILabel m_lblLevel;          //等级
    public UILabel m_lblInstructions;   //操作说明
    public UILabel m_lblAtackTime;
    public UISprite m_sreLogo;          //副本条目
    /// <summary>
    /// Level key of the team's instance, set in updateTeammate and passed to ChangeLevel when the
    /// fight reply arrives.
    /// </summary>
    string instanceID {get;set;}
    MapLevelInfo mapLevelInfo;
    /// <summary>
    /// Captain's id from the last TeamData, sent as headId by onClickJoinTeam; it stays 0 until a
    /// TeamData has been shown.
    /// </summary>
    Int64 captainid = 0;
    
    public GameObject m_objTeammateInfo;    //队员详细信息
    public UIButton m_btnTeammateInfo;      //查看详情
    public UIButton m_btnAddFriend;         //加为好友
    public UIButton m_btnCantAddFriend;     //不能加好友
    public UIButton m_btnChatting;          //聊天
    public UIButton m_btnRemoveTeammate;    //踢出队伍
    public UIButton m_btnCloseTeammateInfo; //关闭队员详细信息
    public UIGrid m_teammateGrid;
    /// <summary>
    /// Player picked in the teammate popup; every popup action handler reads it, so it holds
    /// whatever showTeammateInformation last stored.
    /// </summary>
    long teammateID;
    string teammateName;
    
    public UIButton m_btnJoinTeam;   //加入队伍
    public UIClipSprite costIcon;
    public UILabel costNum;
    public UIButton costButton;

    public UILabel m_levelUpTips;
    /// <summary>
    /// Last TeamData shown; updatePanel, setTeammateItem and UpdatePanel's guide check all call
    /// IsSelfCaptain on it.
    /// </summary>
    private TeamData m_teamData;
    /// <summary>
    /// Binds the list callbacks and button handlers; each binding is skipped when its widget is
    /// unassigned, so a prefab may leave any of these widgets out.
    /// </summary>
    protected override void InitImp(MainThread thread, object parms)
    {
        mainThread = thread;
        shouldHideMainCam = false;
        isLayerOne = true;
        isCanActiveLast = false;
        if (teammateList != null)
        {
            teammateList.init(canShowNextTeammateItem, setTeammateItem);
        }
        // Ensures the list exists before any teammate callback reads its Count, even if no
        // TeamData has arrived yet.
        if (teammateDataList == null)
        {
            teammateDataList = new List<TeammateData>();
        }
        if (dropList != null)
        {
            dropList.init(canShowNextDropItem, setDropItem);
        }
        if (m_btnExchange != null)
        {
            EventDelegate.Set(m_btnExchange.onClick, onClickExchange);
        }
        if (m_btnRule != null)
        {
            EventDelegate.Set(m_btnRule.onClick, onClickRule);
        }
        if (m_btnPublish != null)
        {
            EventDelegate.Set(m_btnPublish.onClick, onClickPublish);
        }
        if (m_btnDispose != null)
        {
            EventDelegate.Set(m_btnDispose.onClick, onClickDispose);
        }
        if (m_btnBegin != null)
        {
            EventDelegate.Set(m_btnBegin.onClick, onClickBegin);
        }
        if (m_btnLeave != null)
        {
            EventDelegate.Set(m_btnLeave.onClick, onClickLeave);
        }
        if (m_btnTeammateInfo != null)
        {
            EventDelegate.Set(m_btnTeammateInfo.onClick, onClickTeammateInfo);
        }
        if (m_btnAddFriend != null)
        {
            EventDelegate.Set(m_btnAddFriend.onClick, onClickAddFriend);
        }
        if (m_btnCantAddFriend != null)
        {
            EventDelegate.Set(m_btnCantAddFriend.onClick, onClickCantAddFriend);
        }
        if (m_btnChatting != null)
        {
            EventDelegate.Set(m_btnChatting.onClick, onClickChat);
        }
        if (m_btnRemoveTeammate != null)
        {
            EventDelegate.Set(m_btnRemoveTeammate.onClick, onClickRemoveTeammate);
        }
        if (m_btnCloseTeammateInfo != null)
        {
            EventDelegate.Set(m_btnCloseTeammateInfo.onClick, onClickCloseTeammateInfo);
        }
        if (m_btnJoinTeam != null)
        {
            EventDelegate.Set(m_btnJoinTeam.onClick, onClickJoinTeam);
        }
    }

    /// <summary>
    /// Runs on each show; the popup is hidden first so a player chosen earlier never carries over.
    /// </summary>
    public override void UpdatePanel(object parms)
    {
        closeTeammateInformation();
        TeamAgent teamAgent = NGUIManager.instance.teamAgent;
        // Re-points TeamAgent's callbacks to this panel on every show; a member-removal reply is
        // handled as a full TeamData redraw through updateTeammate.
        teamAgent.setReceiveRemoveMember(updateTeammate);
        teamAgent.setReceiveFight(onReceiveFight);
        // Parameters that are not TeamData leave the previously cached team fields in place.
        if (parms != null && parms is TeamData)
        {
            TeamData teamData = (TeamData)parms;
            updateTeammate(teamData);
        }
        
        //货币图片显示
        string itemId = UIShopConfigLoad.shopConfigDic[(int)ShopCode.Team].itemIds[0];
        // The cost item is the first id in the team shop config; its icon, owned count and
        // tap-for-tips handler are refreshed on every show.
        if (costIcon != null)
        {
            UIHelper.AutoSetItemIconByID(costIcon,itemId);
        }
        if (costNum != null)
        {
            costNum.text = UIGetItemNum.GetitemNum(itemId).ToString();
        }
        if (costButton != null)
        {
            EventDelegate.Set(costButton.onClick, delegate()
            {
                SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
                UIItemTipsManager.GetTips(itemId);
            });
        }

        // The guide step is only considered for the captain, on a panel that has a publish button,
        // and only while that step is unfinished.
        if (this.m_btnPublish != null&& m_teamData.IsSelfCaptain( ) )
        {
            if (UIGuideCheckFinish.IsUnfinishGuide("110"))
                UIGuideMgr.PlayGuideImmidiately("110");
        }
    }

    /// <summary>
    /// Passed to the exchange panel as a callback so the owned count is refreshed after an
    /// exchange.
    /// </summary>
    public void SetItemNum()
    {
        string itemId = UIShopConfigLoad.shopConfigDic[(int)ShopCode.Team].itemIds[0];
        if (costNum != null)
        {
            costNum.text = UIGetItemNum.GetitemNum(itemId).ToString( );
        }
    }

    public static void OpenMyTeamInfo(TeamData data)
    {
        NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_TEAM_INFORMATION, data);
    }

    /// <summary>
    /// Own team and another player's team open different panel types with the same TeamData.
    /// </summary>
    public static void OpenOtherTeamInfo(TeamData data)
    {
        NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_JOIN_TEAM, data);
    }

    /// <summary>
    /// Caches the team's instance info, labels and members, then calls updatePanel to redraw the
    /// buttons and lists; it is also TeamAgent's removal callback.
    /// </summary>
    public void updateTeammate(TeamData data)
    {
        m_teamData = data;
        instanceID = data.m_mapLevelID;
        mapLevelInfo = data.m_mapLevelInfo;
        if (mapLevelInfo != null)
        {
            if (m_lblInstanceName != null)
                m_lblInstanceName.text = mapLevelInfo.levelName;
            if (m_lblInstructions != null)
                m_lblInstructions.text = mapLevelInfo.describe;
        }
        ConfigTeam.TeamInstance teamLevelInfo = data.m_teamLevelInfo;
        if (teamLevelInfo != null)
        {
            if (m_lblLevel != null)
            {
                m_lblLevel.text = StrUtil.GetStr("（{0}－{1}级）", teamLevelInfo.openLevel, teamLevelInfo.commendatoryLevel);
            }
            if (m_sreLogo != null)
            {
                UIHelper.SetSpriteName(m_sreLogo, teamLevelInfo.pictureName2);
            }
        }
        teammateDataList = data.m_teammateDataList;
        if (m_lblAtackTime != null)
        {
            if (data.m_selfTeammateData != null)
            {

                // Remaining attempts are the VIP cap minus the player's own battle count, e.g. a
                // cap of 5 with 2 battles shows "3/5"; without self data the label is blanked.
                Int32 maxNums = VipConfig.GetMyVipType(VipConfig.Type.TeamCopyNum);
                Int32 instanceNums = maxNums - data.m_selfTeammateData.hasBattleNum;
                m_lblAtackTime.text = instanceNums + "/" + maxNums;


                
            }
            else
            {
                m_lblAtackTime.text = string.Empty;
            }
        }
        if (m_levelUpTips != null)
        {
            int f_selfLevel = (int)GameData.instance.summoner.level;
            // Hidden first so the tip shows only if this update finds a match.
            m_levelUpTips.gameObject.SetActive(false);

            // Shows the tip when the player's level already opens some instance whose open level
            // is above this team's instance. For example, a level 40 player in an open-level-30
            // team, with another instance opening at 35, turns it on; the loop stops at the first
            // match.
            Dictionary<string, ConfigTeam.TeamInstance>.Enumerator enumerator = ConfigTeam.instance.getTeamInstanceEnumerator();
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, ConfigTeam.TeamInstance> item = enumerator.Current;
                if (f_selfLevel >= item.Value.openLevel)
                {
                    // teamLevelInfo is read here with the same null check used above.
                    if (teamLevelInfo != null && teamLevelInfo.openLevel < item.Value.openLevel)
                    {
                        m_levelUpTips.gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }


        captainid = data.m_captainId;
        updatePanel();
    }
    
    /// <summary>
    /// Captains get publish and dispose, everyone else gets leave. Both lists are then rebuilt from
    /// the cached fields, so updateTeammate must have run first.
    /// </summary>
    void updatePanel()
    {
        if (m_teamData.IsSelfCaptain())
        {
            if (m_btnPublish != null)
                m_btnPublish.gameObject.SetActive(true);
            if (m_btnDispose != null)
                m_btnDispose.gameObject.SetActive(true);
            if (m_btnLeave != null)
                m_btnLeave.gameObject.SetActive(false);
        }
        else
        {
            if (m_btnPublish != null)
                m_btnPublish.gameObject.SetActive(false);
            if (m_btnDispose != null)
                m_btnDispose.gameObject.SetActive(false);
            if (m_btnLeave != null)
                m_btnLeave.gameObject.SetActive(true);
        }
        teammateList.updateItem();
        dropList.updateItem();
    }


    /// <summary>
    /// Three slots are shown when a publish button exists, with missing members filled by empty
    /// slots; without that button only actual members are listed.
    /// </summary>
    bool canShowNextTeammateItem()
    {
        int regionalMaxCount = 3;
        if (m_btnPublish == null)
        {
            regionalMaxCount = teammateDataList.Count;
        }

        if (teammateList.currentItemIndex < regionalMaxCount)
        {
            return true;
        }
        return false;
    }

    
    void setTeammateItem(GameObject go)
    {
        TeammateItem item = go.GetComponent<TeammateItem>();
        if (item != null)
        {
            // The slot being filled is currentItemIndex - 1, the index canShowNextTeammateItem
            // just approved; e.g. with 2 members and 3 slots, index 2 gets the empty-slot init.
            int m_currentIndex = teammateList.currentItemIndex - 1;
            if (m_currentIndex < teammateDataList.Count)
            {
                item.init(this,teammateDataList[m_currentIndex], m_teamData.IsSelfCaptain());
            }
            else
            {
                item.init(this,m_teamData.IsSelfCaptain());
            }
        }
    }

    /// <summary>
    /// No drop icons are shown without level info or a drop list; otherwise there is one icon per
    /// showDrop entry.
    /// </summary>
    bool canShowNextDropItem()
    {
        if (mapLevelInfo == null || mapLevelInfo.showDrop == null)
        {
            return false;
        }
        if (dropList.currentItemIndex < mapLevelInfo.showDrop.Count)
        {
            return true;
        }
        return false;
    }
    void setDropItem(GameObject go)
    {
        UIItemIcon item = go.GetComponent<UIItemIcon>();
        if (item != null)
        {
            int m_currentIndex = dropList.currentItemIndex - 1;
            string dropItemID = mapLevelInfo.showDrop[m_currentIndex];
            item.Init(dropItemID, 0, false, false, ItemTipsType.ItemSmallTips);
        }
    }

    //队伍发布
    void onClickPublish()
    {
        string content = ClientCodeMessage.GetText("team_teamReleaseTips");
		// The publish request is only sent on OK; cancel passes null, so nothing happens.
		NGUIManager.instance.hintPanel.ShowComfirm(content, UIPanelHint.ComfirmType.OKAndCancel
			,goPublish,null,StrUtil.GetStr("是"),StrUtil.GetStr("否"));
    }
    
    /// <summary>
    /// Sends the request with an empty JSON body, and nothing at all if MainThread.instance is
    /// missing; dispose, enter and leave follow the same pattern with a different first packet
    /// argument.
    /// </summary>
    void goPublish()
    {
        JSONObject jsObj = new JSONObject();
        Packet packet = new Packet(4, (byte)47, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    void onClickDispose()
    {
        string content = ClientCodeMessage.GetText("team_teamBreakTips");
		NGUIManager.instance.hintPanel.ShowComfirm(content, UIPanelHint.ComfirmType.OKAndCancel
			,doDisposeTeam,null,StrUtil.GetStr("是"),StrUtil.GetStr("否"));
    }

    void doDisposeTeam()
    {
        JSONObject jsObj = new JSONObject();
        Packet packet = new Packet(6, (byte)47, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }
    

    /// <summary>
    /// Counts visible teammate slots among the first teammateDataList.Count list objects. Fewer
    /// than 3 asks for confirmation before entering; otherwise the enter request goes out directly.
    /// </summary>
    void onClickBegin()
    {
        int count = 0;
        for (int i = 0; i < teammateDataList.Count; ++i)
        {
            GameObject go = teammateList.getGameObject(i);
            TeammateItem item = go.GetComponent<TeammateItem>();
            if (item != null && item.m_objTeammate.activeInHierarchy)
            {
                ++count;
            }
        }
        if (count < 3)
        {
            string content = ClientCodeMessage.GetText("team_teamNoFullTips");
			NGUIManager.instance.hintPanel.ShowComfirm(content, UIPanelHint.ComfirmType.OKAndCancel,
				enterScene,null,StrUtil.GetStr("进入战斗"),StrUtil.GetStr("取消"));
        }
        else
        {
            enterScene();
        }
    }

    void enterScene()
    {
        JSONObject jsObj = new JSONObject();
        Packet packet = new Packet(15, (byte)47, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    void onClickLeave()
    {
        JSONObject jsObj = new JSONObject();
        Packet packet = new Packet(8, (byte)47, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    /// <summary>
    /// Clears TeamAgent's teammates and refills them from teamMemberHeroInfos before ChangeLevel,
    /// so the level starts with only this reply's members.
    /// </summary>
    void onReceiveFight(JSONObject jsonContent)
    {
        JSONArray teamMemberHeroInfos = jsonContent.getJSONArray("teamMemberHeroInfos");
        TeamAgent.clearTeammate();
        for (int i = 0; i < teamMemberHeroInfos.Count(); ++i)
        {
            JSONObject teammate = teamMemberHeroInfos.getJSONObject(i);
            JSONObject fightInfo = teammate.getJSONObject("fightUnitInfo");
            Int64 id = teammate.getLong("id");
            string name = teammate.getString("name");
            // Each member is rewrapped with relation and enemyType set to 0, and fightUnitInfo
            // renamed to fightUnit, before parsing.
            JSONObject jsonTeammateInfo = new JSONObject();
            jsonTeammateInfo.put("relation", 0);
            jsonTeammateInfo.put("enemyType", 0);
            jsonTeammateInfo.put("fightUnit", fightInfo);
            jsonTeammateInfo.put("id", id);
            jsonTeammateInfo.put("name", name);
            jsonTeammateInfo.put("icon", teammate.getString("icon"));

            SummonerData summoner = SummonerDataParse.ParseSummonerBattle(jsonTeammateInfo);
            TeamAgent.addTeammate(summoner);
        }
        // Uses instanceID from the last updateTeammate call.
        MainThread.instance.ChangeLevel(instanceID, null);
    }

    /// <summary>
    /// Opens the teammate popup and stores the player's id and name for its action buttons.
    /// Add-friend is swapped for a notice button when the player is already a friend, and the
    /// remove button appears only when the viewer is captain and the target's type is Member.
    /// </summary>
    public void showTeammateInformation(Int64 userID, string userName, bool isFriend, bool isCaptain, TeammateData.TeammateType type)
    {
        teammateID = userID;
        teammateName = userName;
        if (m_objTeammateInfo != null)
        {
            m_objTeammateInfo.gameObject.SetActive(true);
        }
        if (isFriend)
        {
            if (m_btnAddFriend != null)
                m_btnAddFriend.gameObject.SetActive(false);
            if (m_btnCantAddFriend != null)
                m_btnCantAddFriend.gameObject.SetActive(true);
        }
        else
        {
            if (m_btnAddFriend != null)
                m_btnAddFriend.gameObject.SetActive(true);
            if (m_btnCantAddFriend != null)
                m_btnCantAddFriend.gameObject.SetActive(false);
        }
        if (isCaptain && type == TeammateData.TeammateType.Member)
        {
            if (m_btnRemoveTeammate != null)
                m_btnRemoveTeammate.gameObject.SetActive(true);
            // The grid cell height is 65 while the remove button is visible and 80 otherwise;
            // Reposition then re-lays the buttons with that spacing.
            if (m_teammateGrid != null)
            {
                m_teammateGrid.cellHeight = 65;
            }
        }
        else
        {
            if (m_btnRemoveTeammate != null)
                m_btnRemoveTeammate.gameObject.SetActive(false);
            if (m_teammateGrid != null)
            {
                m_teammateGrid.cellHeight = 80;
            }
        }
        if (m_teammateGrid != null)
        {
            m_teammateGrid.Reposition();
        }
    }

    void closeTeammateInformation()
    {
        if (m_objTeammateInfo != null)
        {
            m_objTeammateInfo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each popup action uses teammateID from the last showTeammateInformation and closes the
    /// popup.
    /// </summary>
    void onClickTeammateInfo()
    {
        NGUIManager.instance.friendAgent.SendGetPlayInfoById(teammateID);
        closeTeammateInformation();
    }

    void onClickAddFriend()
    {
        NGUIManager.instance.friendAgent.RequestAddFriend(teammateID);
        closeTeammateInformation();
    }

    void onClickCantAddFriend()
    {
        NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("已经是好友了"), 0);
        closeTeammateInformation();
    }

    void onClickChat()
    {
        closeTeammateInformation();
        NGUIManager.instance.chatAgent.OpenPrivateChatPanel(teammateID);
    }

    void onClickRemoveTeammate()
    {
        closeTeammateInformation();
        TeammateItem.RemoveTeammate(teammateID);
    }

    void onClickCloseTeammateInfo()
    {
        closeTeammateInformation();
    }
    
    /// <summary>
    /// The join request carries the captain id stored by updateTeammate as headId.
    /// </summary>
    void onClickJoinTeam()
    {
        JSONObject jsObj = new JSONObject();
        jsObj.put("headId", captainid);
        Packet packet = new Packet(16, (byte)47, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    void onClickExchange()
    {
        UIDuiHuanPanel.Open(ShopCode.Team, SetItemNum);
    }
    
    void onClickRule()
    {
        UIPanelDescEx.Open(RuleState.ZuDuiFuBen);
    }
}
