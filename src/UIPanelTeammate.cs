/*
 * Runs a team invite panel that lists friends or guild members and sends or cancels invites to the
 * ticked ones. Choosing a tab sets currentFriendType and sends a list request. The reply, or the
 * reply to an invite, comes through TeamAgent callbacks into onReceiveData, which rebuilds
 * initiateData sorted by capacity and refreshes the list template. The template fills each row
 * from initiateData by its own running index, and findSelectItem reads the ticks back by the same
 * index. After a send, the invite button stays disabled for RequireSendCampTime real seconds while
 * Update counts down on its label.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelTeammate : UIPanelBase 
{
	public enum FriendType
    {
        Friends = 1, // 好友
		GuildMember=2, // 公会成员
	}
    /// <summary>
    /// Cooldown between invite sends, in real seconds.
    /// </summary>
    public const float RequireSendCampTime = 20f;

    public ItemListTemplate teammateList;
	
	private List<InitiateData> initiateData;

    public UIItemExGroup m_gopItemGruop;
    public UIButton m_btnCanel;				// 取消按钮
	public UIButton m_btnInitiate;					// 确定按钮
    public UIItemEx m_initiateState;				// 组队状态
    public UILabel m_btnSendLabel;			// 发送按钮

    public UIButton m_btnFriendInvate;

    protected override void InitImp(MainThread thread, object parms)
	{
		mainThread = thread;
		shouldHideMainCam = false;
		isLayerOne = true;

		if (teammateList != null)
		{
			teammateList.init(canShowNextTeammateItem, setTeammateItem);		
		}
		
		if (m_btnCanel != null)
		{
			EventDelegate.Set(m_btnCanel.onClick, onClickCanel);
		}
		if (m_btnInitiate != null)
		{
			EventDelegate.Set(m_btnInitiate.onClick, onClickInitiate);
		}

        if (m_btnFriendInvate != null)
            EventDelegate.Add(m_btnFriendInvate.onClick, OnOpenFriendInvate);

        if (m_gopItemGruop != null)
            m_gopItemGruop.AddSel(onSelectItemGroup, false);

        // The last send is placed one full cooldown before time zero. Once UpdatePanel locks the
        // button, the next Update finds the cooldown over and unlocks it, unless a real send
        // happened less than 20 seconds earlier.
        m_lastSendRequireTime = -RequireSendCampTime;
        m_canSendRequire = true;
        m_initiateState.SetState(0, true, true);
        m_btnInitiate.enabled = true;
    }

    public override void UpdatePanel(object parms)
    {
        TeamAgent teamAgent = NGUIManager.instance.teamAgent;
        // The callbacks are set each time the panel is shown, so list and invite replies reach
        // this instance.
        teamAgent.setReceiveFriends(this.onReceiveFriends);
        teamAgent.setReceiveInvite(this.onReceiveInvite);

        initiateFriendCount = 0;
        initiateGuildMemberCount = 0;
        m_gopItemGruop.SetSel(0);

        // The button is locked on every show. Update then unlocks it at once or after the
        // remaining cooldown, depending on m_lastSendRequireTime.
        m_canSendRequire = false;
        m_initiateState.SetState(1, true, true);
        m_btnInitiate.enabled = false;
    }

    void Update()
    {
        UpdateSendButton();
    }
    //刷新发送按钮
    private void UpdateSendButton()
    {
        if (m_canSendRequire)
            return;
        // Example: sent at 100.0 and now 107.3. That is not past 120, so the label shows floor(20
        // - 7.3) = 12 seconds; once past 120 the button is unlocked.
        if (Time.realtimeSinceStartup > m_lastSendRequireTime + RequireSendCampTime)
        {
            m_canSendRequire = true;
            m_initiateState.SetState(0, true, true);
            m_btnInitiate.enabled = true;
        }
        else
        {
            int time = Mathf.FloorToInt(RequireSendCampTime - (Time.realtimeSinceStartup - m_lastSendRequireTime));
            m_btnSendLabel.text = StrUtil.GetStr("邀请中({0}s)", time);
        }
    }

    private bool canShowNextTeammateItem()
	{
		// True while rows remain; the template's index advances with each row filled.
		return teammateList.currentItemIndex < initiateData.Count;
	}

	private void setTeammateItem(GameObject go)
	{
		InitiateItem item = go.GetComponent<InitiateItem>();
		if (item != null)
		{
			// The template's index is already one past the row being filled, so one is subtracted
			// to pick that row's data.
			int index = teammateList.currentItemIndex - 1;
			item.init(initiateData[index], this);
		}
	}
	 
    private void requestFriendList()
    {
        JSONObject content = new JSONObject();
        Packet packet = new Packet(9, (byte)47, content);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    private void requestGuildMemberList()
    {
        JSONObject content = new JSONObject();
        Packet packet = new Packet(10, (byte)47, content);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    private void onReceiveFriends(JSONObject jsonContent)
    {
        onReceiveData(jsonContent, true);
    }
    private void onReceiveInvite(JSONObject jsonContent)
    {
        onReceiveData(jsonContent, false);
    }

    /// <summary>
    /// Shared by list replies (isOpen true) and invite replies (isOpen false). Either way the list
    /// is replaced with the server's frientList.
    /// </summary>
    private void onReceiveData(JSONObject jsonContent, bool isOpen)
    {
        int initiateCount = 0;
        
        if (initiateData == null)
        {
            initiateData = new List<InitiateData>();
        }
        else
        {
            initiateData.Clear();
		}
		JSONArray data_list = jsonContent.getJSONArray("frientList");
		if (data_list != null)
		{
			int data_count = data_list.Count();
            for (int i = 0; i < data_count; i++)
			{
				InitiateData data = new InitiateData();

				JSONObject jsonRecord = data_list.getJSONObject(i);
				data.capacity = jsonRecord.getInt("fight");
				data.icon = jsonRecord.getString("icon");
				data.level = jsonRecord.getInt("lv");
				data.name = jsonRecord.getString("name");
				data.userID = jsonRecord.getLong("uId");
				data.isInitiating = jsonRecord.getInt("state") == 1;
                data.heroId = jsonRecord.getString("heroId");
                RolePrototype tProtoype = RolePrototype.Get(data.heroId);
                if (tProtoype != null)
                {
                    data.heroIcon = tProtoype.iconCircle;
                }
                // Counts players whose state is 1; the count is stored below against the tab
                // selected when the reply arrived.
                if (data.isInitiating)
                {
                    initiateCount++;
                }
				
                // Insertion keeps the list in descending capacity, and equal capacities stay in
                // arrival order because only a strictly greater value stops the scan. Example:
                // 300, then 500, then a second 500 gives 500, 500 (second), 300.
                int index = 0;
                for (; index < initiateData.Count; index++)
				{
                    if (data.capacity > initiateData[index].capacity)
					{
						// 插入排序
						break;
					}
				}
				initiateData.Insert(index, data);
			}

            // The sent hint appears only for invite replies that carry a list.
            if (!isOpen)
            {
                NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("已成功发送邀请"), 0);
            }
        }
        if (currentFriendType == FriendType.Friends)
        {
            initiateFriendCount = initiateCount;
        }
        else if (currentFriendType == FriendType.GuildMember)
        {
            initiateGuildMemberCount = initiateCount;
        }
		if (teammateList != null)
		{
			teammateList.updateItem();
		}
    }

	private bool m_canSendRequire = true;
	
	private FriendType currentFriendType;
	private int initiateFriendCount;
	private int initiateGuildMemberCount;

	// 取消邀请
	private void onClickCanel()
	{
		// Uses the same ticked rows as the invite; the flag tells the server which tab they came
		// from.
		List<long> selectID = findSelectItem(false);
        if (selectID == null || selectID.Count <= 0)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("请先选中邀请中的好友"), 0);
			return;
		}
		
		JSONObject jsonCancel = new JSONObject();
        JSONArray jsonArray = new JSONArray();
        for (int i = 0; i < selectID.Count; i++)
        {
            jsonArray.put(selectID[i]);
        }
        jsonCancel.put("targetId", jsonArray);
        jsonCancel.put("flag", (int)currentFriendType);

        Packet packet = new Packet(12, (byte)47, jsonCancel);
		if (MainThread.instance != null)
		{
            MainThread.instance.net.SocketSend(packet);
		}
		
	}

    //上次发送组队邀请的时间
    private float m_lastSendRequireTime;
	// 发送组队邀请
	private void onClickInitiate()
	{
        // Ignored during the cooldown, when the button is also disabled.
        if (!m_canSendRequire)
            return;
		
		List<long> selectID = findSelectItem(true);
        if (selectID == null || selectID.Count <= 0)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("请先勾选好友"), 0);
			return;
        }

        // At most five players per invite; more shows a hint and sends nothing.
        if(selectID.Count > 5)
        {
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("最多只能同时邀请5名玩家"), 0);
            return;
        }

        JSONObject jsonInitiate = new JSONObject();
        JSONArray jsonArray = new JSONArray();
        for (int i = 0; i < selectID.Count; i++)
        {
            jsonArray.put(selectID[i]);
        }
        jsonInitiate.put("targetId", jsonArray);
        jsonInitiate.put("flag", (int)currentFriendType);

        Packet packet = new Packet(11, (byte)47, jsonInitiate);
        if (MainThread.instance != null)
        {
            MainThread.instance.net.SocketSend(packet);
        }

        // Starts the cooldown. The immediate UpdateSendButton call writes the 20-second label now
        // instead of on the next frame.
        m_lastSendRequireTime = Time.realtimeSinceStartup;
        m_canSendRequire = false;
        m_initiateState.SetState(1, true, true);
        m_btnInitiate.enabled = false;
        UpdateSendButton();
    }	

    private void OnOpenFriendInvate()
    {
        FenroTroSDK.OpenFBFriendInvate();
    }

    /// <summary>
    /// 查找选中条目
    /// </summary>
    /// <param name="isInitiate">是否是组队中的</param>
    /// <returns></returns>
    private List<long> findSelectItem(bool isInitiate)
    {
        // Null until the first reply arrives; both callers treat null the same as an empty
        // selection.
        if (initiateData == null)
            return null;

        List<long> selectID = new List<long>();
        for (int i = 0; i < initiateData.Count; i++)
        {
            // Row i of the template is taken to show initiateData[i], the order in which
            // setTeammateItem fills them. Rows without a GameObject or InitiateItem are skipped.
            GameObject go = teammateList.getGameObject(i);
            if (go != null)
            {
                InitiateItem item = go.GetComponent<InitiateItem>();
                
                if (item != null)
                {
                    InitiateData data = initiateData[i];

                    if (item.m_tgeInitiate.value)
                    {
                        selectID.Add(data.userID);
                    }
                }
            }
        }
        return selectID;
    }

    void onSelectItemGroup(UIItemEx itemEx, int index)
    {
        if (teammateList != null)
        {
            teammateList.hiddenAllItem();
        }
        // Group index 0 maps to Friends and 1 to GuildMember; other indices match no case and send
        // nothing. The list stays hidden until a reply refreshes it.
        currentFriendType = (FriendType)(index + 1);

        if (currentFriendType == FriendType.Friends)
        {
            requestFriendList();
        }
        else if (currentFriendType == FriendType.GuildMember)
        {
            requestGuildMemberList();
        }
    }
}
