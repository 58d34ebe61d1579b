/*
 * Team lobby panel: lists recruitment messages taken from the chat cache and the configured team
 * instances to pick from. It also offers a filter popup, plus create and quick-join for the picked
 * instance. UpdatePanel registers TeamAgent callbacks, rebuilds both lists and sends a request;
 * getTeamList doubles as TeamAgent's push hook, which is cleared again on close and dispose. The
 * instance list is driven by a dictionary enumerator field that must be reset before each rebuild.
 * When a team-info reply parses, the panel hands it to UIPanelTeamInformation and closes itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class UIPanelTeamInstance : UIPanelBase
{
    public ItemListTemplate teamList;
    /// <summary>
    /// Caps how many cached chat messages getTeamList reads, counted from the newest and including
    /// repeated founders.
    /// </summary>
    public int showTeamListCount = 30;
    public UIScrollView m_svView;
    List<TeamInstanceMesageData> teamDataList;    //创建者信息列表
    
    public ItemListTemplate instanceList;
    /// <summary>
    /// Consumed by canShowNextTeamInstanceItem and read by setTeamInstanceItem; a spent enumerator
    /// cannot rewind, so it is reassigned before every list rebuild.
    /// </summary>
    Dictionary<string, ConfigTeam.TeamInstance>.Enumerator enumeratorTeamInstance;
	/// <summary>
	/// Instance key picked in the instance list; while it is null or empty, create and quick-join
	/// show a hint instead of sending.
	/// </summary>
	string currentSelectInstance;
    
    public UIButton m_btnAutoJoinTeam;  //快速加入
    public UIButton m_btnCreate;        //创建队伍
    public UIButton m_btnExchange;      //兑换
    public UIButton m_btnRule;          //规则
    public UILabel m_lblAtackTime;      //剩余次数

    public UIButton m_btnShowFilter;    //显示筛选类型
    public UIPopupList m_plPopupList;   //筛选类型
    public UILabel m_lblInstanceFilter; //当前筛选的副本

    public UIClipSprite costIcon;
    public UILabel costNum;
    public UIButton costButton;

    /// <summary>
    /// Clearing the push hook stops TeamAgent from calling getTeamList on a panel that is gone;
    /// OnClosePanel does the same.
    /// </summary>
    protected override void OnDispose()
    {
        TeamAgent.setPushTeamList(null);
    }
    
    public override void OnClosePanel()
    {
		TeamAgent.setPushTeamList(null);
    }

    protected override void InitImp(MainThread thread, object parms)
    {
        isCanActiveLast = false;
        mainThread = thread;
        if (teamList != null)
        {
            teamList.init(canShowNextTeamItem, setTeamItem);
        }
        if (instanceList != null)
        {
            instanceList.init(canShowNextTeamInstanceItem, setTeamInstanceItem);
        }
        currentSelectInstance = null;
        if (m_btnAutoJoinTeam != null)
        {
            EventDelegate.Set(m_btnAutoJoinTeam.onClick, onClickAutoJoinTeam);
        }
        if (m_btnCreate != null)
        {
            EventDelegate.Set(m_btnCreate.onClick, onClickCreate);
        }
        if (m_btnExchange != null)
        {
            EventDelegate.Set(m_btnExchange.onClick, onClickExchange);
        }
        if (m_btnRule != null)
        {
            EventDelegate.Set(m_btnRule.onClick, onClickRule);
        }

        initPopupList();
    }

    public override void UpdatePanel(object parms)
    {
        TeamAgent teamAgent = NGUIManager.instance.teamAgent;
        if (teamAgent != null)
        {
            teamAgent.setReceiveTeamList(onReceiveTeamList);
            teamAgent.setReceiveTeamInfo(onReceiveTeamMessage);
        }
        // Registered so TeamAgent can rerun getTeamList while the panel is open.
        TeamAgent.setPushTeamList(getTeamList);
        //货币图片显示
        string itemId = UIShopConfigLoad.shopConfigDic[(int)ShopCode.Team].itemIds[0];
        if (costIcon != null)
        {
            UIHelper.AutoSetItemIconByID(costIcon,itemId);
        }
        if (costNum != null)
        {
            costNum.text = UIGetItemNum.GetitemNum(itemId).ToString();
        }
        EventDelegate.Set(costButton.onClick, delegate()
        {
            SndManage.PlayUISnd(SndManage.UISndType.ui_btn_normal);
            UIItemTipsManager.GetTips(itemId);
	    });
        getTeamList();
        // Reset right before updateItem, which drains it one instance per item.
        enumeratorTeamInstance = ConfigTeam.instance.getTeamInstanceEnumerator();
        if (instanceList != null)
        {
            instanceList.updateItem();
        }
        // Null matches no item, so every instance starts deselected and currentSelectInstance is
        // cleared.
        onSelectTeamInstance(null);

        JSONObject jsObj = new JSONObject();
        Packet packet = new Packet(3, (byte)47, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    public void SetItemNum()
    {
        string itemId = UIShopConfigLoad.shopConfigDic[(int)ShopCode.Team].itemIds[0];
        if (costNum != null)
        {
            costNum.text = UIGetItemNum.GetitemNum(itemId).ToString( );
        }
    }

    /// <summary>
    /// The first entry has no data and means no filter. Each instance with map info adds its level
    /// name, with its roomID as data that getTeamList compares against each message's content. The
    /// value is then set back to the no-filter entry.
    /// </summary>
    void initPopupList()
    {
        if (m_plPopupList != null)
        {
            EventDelegate.Set(m_plPopupList.onChange, onChangeFilter);
            m_plPopupList.Clear();
            m_plPopupList.AddItem(StrUtil.GetStr("无"));
            enumeratorTeamInstance = ConfigTeam.instance.getTeamInstanceEnumerator();
            while (enumeratorTeamInstance.MoveNext())
            {
                ConfigTeam.TeamInstance instanceConfig = enumeratorTeamInstance.Current.Value;
                MapLevelInfo mapLevelInfo = MapLevelInfo.Get(instanceConfig.roomID);
                if (mapLevelInfo != null)
                {
                    m_plPopupList.AddItem(mapLevelInfo.levelName, instanceConfig.roomID);
                }
            }
            m_plPopupList.value = StrUtil.GetStr("无");
        }

        if (m_btnShowFilter != null)
        {
            EventDelegate.Set(m_btnShowFilter.onClick, delegate()
            {
                m_plPopupList.Show();
            });
        }
    }

    /// <summary>
    /// Rebuilds teamDataList from the chat cache. It walks backward from the last message over at
    /// most showTeamListCount messages and keeps one entry per founder with the latest publish
    /// time. Entries that do not match the filter are then removed. Nothing changes when the cache
    /// is null.
    /// </summary>
    void getTeamList()
    {
        JSONArray teamJsonList = NGUIManager.instance.chatAgent.teamChatCacheArrayOther;
        if (teamJsonList != null)
        {
            if (teamDataList == null)
            {
                teamDataList = new List<TeamInstanceMesageData>();
            }
            else
            {
                teamDataList.Clear();
            }
            string filterInstance = null;
            object filterData = m_plPopupList.data;
            if (filterData != null && filterData is string)
            {
                filterInstance = (string)filterData;
            }
            int length = teamJsonList.Count();
            // Inserting at index 0 while walking backward leaves the list in cache order; e.g.
            // messages A, B, C visited as C, B, A build [C], then [B, C], then [A, B, C].
            for (int i = length - 1, len = 0; i >= 0 && len < showTeamListCount; --i, ++len)
            {
                JSONObject chatObj = teamJsonList.getJSONObject(i);
                string content = chatObj.getString("content");
                TeamInstanceMesageData teamData = null;
                long founderId = chatObj.getLong("id");
                long publishTime = chatObj.getLong("pushTime");
                // A founder seen again keeps a single entry; a newer publish time overwrites its
                // fields and moves it to the front, while an older one is ignored.
                bool isExist = false;
                //找是否已经有
                for (int j = 0; j < teamDataList.Count; ++j)
                {
                    teamData = teamDataList[j];
                    if (teamData.founderId == founderId)
                    {
                        if (teamData.publishTime < publishTime)
                        {
                            teamData.instanceID = content;
                            teamData.publishTime = publishTime;
                            teamData.founderIcon = chatObj.getString("iconId");
                            teamData.founderName = chatObj.getString("name");
                            teamDataList.Remove(teamData);
                            teamDataList.Insert(0, teamData);
                        }
                        isExist = true;
                        break;
                    }
                }
                if (isExist)
                {
                    continue;
                }
                //没找到创建新的
                if (len < teamDataList.Count)
                {
                    teamData = teamDataList[teamDataList.Count - len - 1];
                }
                else
                {
                    teamData = new TeamInstanceMesageData();
                    teamDataList.Insert(0, teamData);
                }
                teamData.instanceID = content;
                teamData.founderId = founderId;
                teamData.publishTime = publishTime;
                teamData.founderIcon = chatObj.getString("iconId");
                teamData.founderName = chatObj.getString("name");
            }
            //删除不符合副本的
            if (teamDataList.Count > 0 && filterInstance != null)
            {
                // Non-matching entries are collected first and removed afterwards, so the scan
                // never alters the list it is indexing.
                List<TeamInstanceMesageData> tempInstanceMesageDatas = new List<TeamInstanceMesageData>();
                for (int i = 0; i < teamDataList.Count; ++i)
                {
                    if (filterInstance != teamDataList[i].instanceID)
                    {
                        tempInstanceMesageDatas.Add(teamDataList[i]);
                    }
                }
                if (tempInstanceMesageDatas.Count > 0)
                {
                    for (int i = 0; i < tempInstanceMesageDatas.Count; ++i)
                    {
                        teamDataList.Remove(tempInstanceMesageDatas[i]);
                    }
                }
            }

            if (m_svView != null)
            {
                // Up to three entries pin to the top; longer lists pin to the bottom, where the
                // last cached entries sit.
                if (teamDataList.Count <= 3)
                {
                    m_svView.contentPivot = UIWidget.Pivot.Top;
                }
                else
                {
                    m_svView.contentPivot = UIWidget.Pivot.Bottom;
                }
            }
            if (teamList != null)
            {
                teamList.updateItem();
            }
        }
    }

    void onReceiveTeamList(JSONObject jsonObject)
    {
        // The remaining count is the maximum minus instanceNum; e.g. instanceNum 1 with
        // maxInstanceNum 3 shows 2/3.
        Int32 instanceNum = jsonObject.getInt("instanceNum");
        Int32 maxInstanceNum = jsonObject.getInt("maxInstanceNum");     //最大挑战次数
        instanceNum = maxInstanceNum - instanceNum;
        
        if (m_lblAtackTime != null)
        {
            m_lblAtackTime.text = StrUtil.GetStr("[7e94a5]今日剩余次数：[e8d49b]{0}/{1}", instanceNum, maxInstanceNum);
        }
    }

    bool canShowNextTeamItem()
    {
        return teamList.currentItemIndex < teamDataList.Count ? true : false;
    }

    void setTeamItem(GameObject go)
    {
        // Same index convention as the teammate list: the item just approved is currentItemIndex -
        // 1.
        int dataIndex = teamList.currentItemIndex - 1;
        TeamInstanceMessageItem item = go.GetComponent<TeamInstanceMessageItem>();
        if (item != null)
        {
            item.init(teamDataList[dataIndex]);
        }
    }
    void onChangeFilter()
    {
        if (m_lblInstanceFilter != null)
        {
            m_lblInstanceFilter.text = m_plPopupList.value;
        }
        getTeamList();
    }

    /// <summary>
    /// Each call advances the shared enumerator, so setTeamInstanceItem reads Current for the item
    /// just approved.
    /// </summary>
    bool canShowNextTeamInstanceItem()
    {
        return enumeratorTeamInstance.MoveNext();
    }
    void setTeamInstanceItem(GameObject go)
    {
        TeamInstanceItem item = go.GetComponent<TeamInstanceItem>();
        if (item != null)
        {
            item.init(enumeratorTeamInstance.Current.Key, this);
        }
    }

    /// <summary>
    /// A reply that parses into TeamData opens the team information panel with it and closes this
    /// lobby; a null parse result changes nothing.
    /// </summary>
    void onReceiveTeamMessage(JSONObject jsonObject)
    {
        TeamData data = TeamData.ParseTeam(jsonObject);
        if (data != null)
        {
            UIPanelTeamInformation.OpenMyTeamInfo(data);
            ClosePanel();
        }
    }

    /// <summary>
    /// Quick join and create both send the selected instance key as barrierId; they differ only in
    /// the packet's first argument.
    /// </summary>
    void onClickAutoJoinTeam()
    {
        if (string.IsNullOrEmpty( currentSelectInstance ))
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("请选择副本"), 0);
            return;
        }
        JSONObject jsObj = new JSONObject();
        jsObj.put("barrierId", currentSelectInstance);
        Packet packet = new Packet(5, (byte)47, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    void onClickCreate()
    {
        if (string.IsNullOrEmpty(currentSelectInstance))
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("请选择副本"), 0);
            return;
        }

        JSONObject jsObj = new JSONObject();
        jsObj.put("barrierId", currentSelectInstance);
        Packet packet = new Packet(2, (byte)47, jsObj);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    void onClickRule()
    {
        UIPanelDescEx.Open(RuleState.ZuDuiFuBen);
    }

    void onClickExchange()
    {
        UIDuiHuanPanel.Open(ShopCode.Team, SetItemNum);
    }

	/// <summary>
	/// Selects the item whose instanceID matches and deselects the rest, then stores the choice;
	/// passing null deselects all.
	/// </summary>
	public void onSelectTeamInstance(string instanceID)
    {
        int item = instanceList.getGameObjectCount();
        for (int i = 0; i < item; ++i)
        {
            GameObject go = instanceList.getGameObject(i);
            if (go != null)
            {
                TeamInstanceItem instanceItem = go.GetComponent<TeamInstanceItem>();
                if (instanceItem != null)
                {
                    if (instanceID != instanceItem.instanceID)
                    {
                        instanceItem.canelSelect();
                    }
                    else
                    {
                        instanceItem.select();
                    }
                }
            }
        }
        currentSelectInstance=instanceID;
    }
}
