/*
 * Keeps the client's activity data in step with the server and relays changes to the activity UI.
 * The constructor registers one handler per activity command under the activity module. It also
 * hooks the main-city task button so that a click sends an open-panel request. Each handler acts
 * only when the reply's "code" is 0. The init reply rebuilds
 * UIActivityManager.Instance.activityPanelData as a whole, while the open-panel and reward replies
 * patch parts of it and call the manager's update methods. The Set* forwarders at the end reach
 * the UI only after a UIActivityPanel has registered through SetActivityPanel.
 */
using UnityEngine;
using System.Collections;

public class UIActivityAgent
{
    /// <summary>
    /// Assigned only by SetActivityPanel, which UIActivityPanel.Init calls; until then it is null
    /// and every forwarder below does nothing.
    /// </summary>
    private UIActivityPanel mActivityPanel;

	/// <summary>
	/// Set by OnRefresh right after it sends the open-panel request. ReceiveActivityPanelOpenDatas
	/// clears it only on a code-0 reply, so after a failed reply it stays set for the next one.
	/// </summary>
	private bool isRefresh = false;

    public UIActivityAgent()
    {
        // Needs MainThread.instance.nguiManager.mainCityAgent to exist when the agent is
        // constructed.
        AddModuleListener();

        AddSocketListener((short)NetCore.CmdServerID.Init, ReceiveActivityInitDatas);
        AddSocketListener((short)NetCore.CmdServerID.Stamina, ReceiveActivityStaminaReward);
        AddSocketListener((short)NetCore.CmdServerID.Level, ReceiveActivityLevelReward);
        AddSocketListener((short)NetCore.CmdServerID.Online, ReceiveActivityOnlineReward);
        AddSocketListener((short)NetCore.CmdServerID.PushMessage, ReceiveActivityOpenPanelStamina);
        AddSocketListener((short)NetCore.CmdServerID.PushMessageTan, ReceiveActivityPushStaminaFlag);
        AddSocketListener((short)NetCore.CmdServerID.Day7, ReceiveActivity7DaysReward);

        // The reply to RequestOpenActivityPanel arrives here; with isRefresh set, it also pushes
        // the data into the operating-activities panel.
        AddSocketListener((short)NetCore.CmdServerID.OpenActivityPanel, ReceiveActivityPanelOpenDatas);
    }

    public void AddSocketListener(int cmdId, NetCore.NetDispatcher.OnMessage msgCallback)
    {
        // Every listener is keyed by command id together with the activity module byte, which
        // matches the module byte that SendSocketMsg puts on outgoing packets.
        NetCore.NetDispatcher.RegisterMessage(cmdId, (byte)(SObject.Module.ActivityModule), msgCallback);
    }

    public void AddModuleListener()
    {
        MainThread.instance.nguiManager.mainCityAgent.AddClickCallback(SystemManager.SystemEnum.task, RequestOpenActivityPanel);
    }

	/// <summary>
	/// Updates only the seven-day and stamina parts of the shared panel data; level and online data
	/// stay as they were.
	/// </summary>
	public void ReceiveActivityPanelOpenDatas(Packet msg)
	{
		int code = msg.jsonObj.getInt ("code");
		if (code == 0) {
			var contentJson = msg.jsonObj.getJSONObject ("content");

			var days7Json = contentJson.getJSONObject ("onDayActiVO");
			var staminaJson = contentJson.getJSONObject ("staminActiVO");

			// 七天。。。。。
			bool firstRound = days7Json.getBoolean ("firstRound");
			int onlineDayCount = days7Json.getInt ("onlineDayCount");
			
			// 可领取情况
			var days7State = new System.Collections.Generic.List<int> ();
			// "haveRewardDay" lists day numbers; as the checks below show, an empty list together
			// with onlineDayCount 1 marks the start of a round.
			var days7Array = days7Json.getJSONArray ("haveRewardDay");
			for (int i = 0, size = days7Array.Count(); i < size; i++) {
				int dayIndex = days7Array.getInt(i);
				days7State.Add(dayIndex);
			}
			
			var days7ChargeCondition = new System.Collections.Generic.List<UIActivityGetState>();
			var days7RechargeDict = days7Json.getJSONObject ("chargeDayMap");
			// List positions follow the map's enumeration order, not its keys. A value outside 0–2
			// adds nothing, so later entries move up one position.
			foreach (var con in days7RechargeDict)
			{
				int state = 0;
				state = System.Convert.ToInt32(con.Value);
				if(state == 0)
				{
					days7ChargeCondition.Add(UIActivityGetState.noneGet);
				}
				else if(state == 1)
				{
					days7ChargeCondition.Add(UIActivityGetState.canGet);
				}
				else if(state == 2)
				{
					days7ChargeCondition.Add(UIActivityGetState.hasGet);
				}
			}

			//7天完成情况  用于是否初始化
			bool is7Days = UIActivityManager.Instance.HasGet7DaysNum() == UIActivityManager.Instance.Days7Num();
			
			// Case: not the first round, no days claimed yet, and day 1. Every item goes back to
			// noneGet, and the seven-day indicator and the isGet7Days flag are cleared.
			if (!firstRound && days7State.Count == 0 && onlineDayCount == 1)
			{
				var itemBarDatas = UIActivityManager.Instance.activityPanelData.days7Data.itemBarDatas;

				foreach(var itemBarData in itemBarDatas)
				{
					itemBarData.getState = UIActivityGetState.noneGet;
				}
				
				UIActivityManager.Instance.activityPanelData.days7IndictorInfo.count = 0;
				UIActivityManager.Instance.activityPanelData.isGet7Days = false;
			}
			
			// When the previous round is fully claimed and a new one starts on day 1, the
			// seven-day data is rebuilt from scratch. Type is 0 for the first round and 1
			// otherwise, so firstRound=false gives type 1. In any other case the existing items
			// are patched in place.
			if (days7State.Count == 0 && is7Days && onlineDayCount == 1)
			{
				int type = firstRound ? 0 : 1;
				UIActivityManager.Instance.activityPanelData.days7Data = UIActivityUtils.MakeActivity7DaysPanelData(type, onlineDayCount, days7State, days7ChargeCondition);
			}
			else
			{
				UIActivityManager.Instance.Update7DaysCondition(days7State);
				
				// Charge entries go in 1-based order: three entries lead to calls with 1, 2 and 3,
				// each paired with element index-1. The false flag differs from the true that
				// ReceiveActivity7DaysReward passes.
				for(int index = 1; index <= days7ChargeCondition.Count; index++)
				{
					UIActivityManager.Instance.Update7DaysChargeInfo(index, days7ChargeCondition[index - 1], false);
				}
			}
			
			UIActivityManager.Instance.activityPanelData.current7DaysIndex = onlineDayCount;

			//体力
			var drawStatus = staminaJson.getInt("drawStatus");
			var stamina = staminaJson.getInt ("count");
			// An unknown drawStatus leaves the previous stamina state, but the count is still
			// overwritten below.
			switch (drawStatus) {
			case 0:
				UIActivityManager.Instance.activityPanelData.currentStaminaState = UIActivityGetState.noneGet;
				break;
			case 1:
				UIActivityManager.Instance.activityPanelData.currentStaminaState = UIActivityGetState.canGet;
				break;
			case 2:
				UIActivityManager.Instance.activityPanelData.currentStaminaState = UIActivityGetState.hasGet;
				break;
			default:
				break;
			}
			UIActivityManager.Instance.activityPanelData.currentStaminaValue = stamina;

			// The operating-activities panel is looked up by name and redrawn only if it exists
			// and is active.
			if(isRefresh)
			{
				// 刷新界面
				UIPanelOperatingActivities operatingActivitiesPanel = NGUIManager.instance.GetPanel (UIPanelName.GetPanelName (UIPanelName.PanelNameType.PANEL_OPERATINGACTIVITIES)) as UIPanelOperatingActivities;
				if (operatingActivitiesPanel != null && operatingActivitiesPanel.gameObject.activeSelf) {
					operatingActivitiesPanel.activityPanel.updateData(UIActivityManager.Instance.activityPanelData);
				}

				isRefresh = false;
			}
		}
	}

    IEnumerator RefreshPanelData()
    {
        // Checks once per frame until the panel named after UIActivityPanel exists, then refreshes
        // the manager's panel data.
        while(!MainThread.instance.nguiManager.GetPanel(typeof(UIActivityPanel).Name))
        {
            yield return 0;
        }

        UIActivityManager.Instance.RefeshPanelData();
    }

    /// <summary>
    /// Gathers level, online, stamina and seven-day data into one UIActivityPanelServerData.
    /// UIActivityUtils.MakeActivityPanelData turns it into new panel data, which replaces the
    /// shared object.
    /// </summary>
    public void ReceiveActivityInitDatas(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            var contentJson = msg.jsonObj.getJSONObject("content");
            var levelJson = contentJson.getJSONObject("levelActiVO");
            var onlineJson = contentJson.getJSONObject("onlineActiVO");
            var staminaJson = contentJson.getJSONObject("staminActiVO");
			var days7Json = contentJson.getJSONObject("onDayActiVO");

			UIActivityPanelServerData panelServerData = new UIActivityPanelServerData();

			//level
            var levelArray = levelJson.getJSONArray("haveRewardLevel");
            for (int i = levelArray.Count(), index = 0; index < i; index++)
            {
                int level = levelArray.getInt(index);
                panelServerData.levelGetIndexs.Add(level);
            }

            //online
            int configId = onlineJson.getInt("configId");
            // "endDate" is a Java-style tick value, converted by UIHelper.JavaTicks2DateTime.
            long endTime = onlineJson.getLong("endDate");
            int onlinePeriod = onlineJson.getInt("onlinePeriod");
            panelServerData.currentOnlineTimeIndex = configId;
            panelServerData.currentOnlineEndTime = UIHelper.JavaTicks2DateTime(endTime);

            //startmina
            var drawStatus = staminaJson.getInt("drawStatus");
            var stamina = staminaJson.getInt("count");
            // With an unknown drawStatus, staminaState keeps whatever value the new server-data
            // object starts with.
            switch (drawStatus){
                case 0:
                    panelServerData.staminaState = UIActivityGetState.noneGet;
                    break;
                case 1:
                    panelServerData.staminaState = UIActivityGetState.canGet;
                    break;
                case 2:
                    panelServerData.staminaState = UIActivityGetState.hasGet;
                    break;
                default:
                    break;
            }
            panelServerData.staminaValue = stamina;


			// 七天。。。。。
			bool firstRound = days7Json.getBoolean ("firstRound");
			int onlineDayCount = days7Json.getInt ("onlineDayCount");

			// 可领取情况
			var days7GetRewards = days7Json.getJSONArray ("haveRewardDay");
			for (int i = 0, size = days7GetRewards.Count(); i < size; i++) {
				int dayIndex = days7GetRewards.getInt(i);
				panelServerData.days7GetIndexs.Add(dayIndex);
			}

			// Same mapping as the open-panel reply: 0 for the first round, 1 otherwise.
			panelServerData.days7Type = firstRound ? 0 : 1;

			panelServerData.current7DaysIndex = onlineDayCount;

			// As in the open-panel reply, the map's enumeration order decides which position each
			// charge state takes.
			var days7RechargeDict = days7Json.getJSONObject ("chargeDayMap");
			foreach (var con in days7RechargeDict)
			{
				int state = 0;
				state = System.Convert.ToInt32(con.Value);
				if(state == 0)
				{
					panelServerData.days7ChargeCondition.Add(UIActivityGetState.noneGet);
				}
				else if(state == 1)
				{
					panelServerData.days7ChargeCondition.Add(UIActivityGetState.canGet);
				}
				else if(state == 2)
				{
					panelServerData.days7ChargeCondition.Add(UIActivityGetState.hasGet);
				}
			}

            UIActivityManager.Instance.activityPanelData = UIActivityUtils.MakeActivityPanelData(panelServerData);

            UIActivityManager.Instance.RefeshPanelData();
        }
    }

    /// <summary>
    /// The returned "count" becomes the summoner's energy value and the stored stamina value. The
    /// state then reaches the UI through the manager's SetStaminaState.
    /// </summary>
    public void ReceiveActivityStaminaReward(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            var contentJson = msg.jsonObj.getJSONObject("content");
            int stamina = contentJson.getInt("count");
            GameData.instance.summoner.energy.SetValue(stamina);

            int drawStatus = contentJson.getInt("drawStatus");

            // Starts at noneGet, so an unrecognised drawStatus is shown as not claimable.
            var state = UIActivityGetState.noneGet;
            switch (drawStatus)
            {
                case 0:
                    state = UIActivityGetState.noneGet;
                    break;
                case 1:
                    state = UIActivityGetState.canGet;
                    break;
                case 2:
                    state = UIActivityGetState.hasGet;
                    break;
            }
            UIActivityManager.Instance.activityPanelData.currentStaminaState = state;
            UIActivityManager.Instance.activityPanelData.currentStaminaValue = stamina;

            UIActivityManager.Instance.SetStaminaState(state);
        }
    }

    public void ReceiveActivityLevelReward(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            var contentJson = msg.jsonObj.getJSONObject("content");
            var levelRewardArray = contentJson.getJSONArray("haveRewardLevel");
            var levels = new System.Collections.Generic.List<int>();
            // The reply carries the full list of claimed levels, which UpdateLevelCondition
            // receives as a whole.
            for (int i = 0, paseIndex = levelRewardArray.Count(); i < paseIndex; i++)
            {
                int levelIndex = levelRewardArray.getInt(i);
                levels.Add(levelIndex);
            }

            UIActivityManager.Instance.UpdateLevelCondition(levels);
            SndManage.PlayUISnd(SndManage.UISndType.ui_cheer);
        }
    }

    public void ReceiveActivityOnlineReward(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            var contentJson = msg.jsonObj.getJSONObject("content");
            int onlineIndex = contentJson.getInt("configId");
            long endDate = contentJson.getLong("endDate");

            // The bar marked hasGet sits one position before configId: configId 3 gives nextIndex
            // 2. With configId -1, nextIndex is the number of online items and "endDate" is
            // ignored; for 5 items, nextIndex is 5.
            int nextIndex = onlineIndex - 1;
            if (onlineIndex == -1)
            {
                nextIndex = UIActivityManager.Instance.activityPanelData.onlineData.itemBarDatas.Count;
            }
            else
            {
                System.DateTime endTime = UIHelper.JavaTicks2DateTime(endDate);
                UIActivityManager.Instance.activityPanelData.currentOnlineEndTime = endTime;
                // The list is 0-based, so configId 3 writes its end time to element 2.
                UIActivityManager.Instance.activityPanelData.onlineData.itemBarDatas[onlineIndex - 1].onlineEndTime = endTime;
            }
            
            UIActivityManager.Instance.activityPanelData.currentOnlineTimeIndex = onlineIndex;

            UIActivityManager.Instance.SetOnlineTimeState(nextIndex, UIActivityGetState.hasGet);
            
            SndManage.PlayUISnd(SndManage.UISndType.ui_cheer);
        }
    }

    /// <summary>
    /// Unlike the open-panel reply, this one parses each map key as the day number, so the
    /// enumeration order does not matter here. It passes true to Update7DaysChargeInfo.
    /// </summary>
    public void ReceiveActivity7DaysReward(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            var contentJson = msg.jsonObj.getJSONObject("content");

            //第几天到了
            int onlineDayCount = contentJson.getInt("onlineDayCount");
            
            //领取条件
            var levelRewardArray = contentJson.getJSONArray("haveRewardDay");
            var days7Condition = new System.Collections.Generic.List<int>();
            for (int i = 0, paseIndex = levelRewardArray.Count(); i < paseIndex; i++)
            {
                int levelIndex = levelRewardArray.getInt(i);
                days7Condition.Add(levelIndex);
            }

			//领取情况
            var days7RechargeDict = contentJson.getJSONObject ("chargeDayMap");
			foreach (var con in days7RechargeDict)
			{
				int state = 0;
				state = System.Convert.ToInt32(con.Value);

				int days = 0;
				days = System.Convert.ToInt32(con.Key);

				if(state == 0)
				{
					UIActivityManager.Instance.Update7DaysChargeInfo(days, UIActivityGetState.noneGet, true);
				}
				else if(state == 1)
				{
					UIActivityManager.Instance.Update7DaysChargeInfo(days, UIActivityGetState.canGet, true);
				}
				else if(state == 2)
				{
					UIActivityManager.Instance.Update7DaysChargeInfo(days, UIActivityGetState.hasGet, true);
				}
			}
			
			UIActivityManager.Instance.Update7DaysCondition(days7Condition);
            SndManage.PlayUISnd(SndManage.UISndType.ui_cheer);
        }
    }

    public void ReceiveActivityOpenPanelStamina(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
        }
    }

    public void ReceiveActivityPushStaminaFlag(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            // Here "content" is a bare integer state (0, 1 or 2), not an object.
            int stateValue = msg.jsonObj.getInt("content");
            var state = UIActivityGetState.noneGet;
            switch(stateValue)
            {
                case 0:
                    state = UIActivityGetState.noneGet;
                    break;
                case 1:
                    state = UIActivityGetState.canGet;
                    break;
                case 2:
                    state = UIActivityGetState.hasGet;
                    break;
            }
            UIActivityManager.Instance.activityPanelData.currentStaminaState = state;

            UIActivityManager.Instance.SetStaminaState(state);
        }
    }

    public void ReceivePushAttention(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            var contentJson = msg.jsonObj.getJSONObject("content");
            int state = contentJson.getInt("state");

            // Any non-zero state counts as attention on.
            UIActivityManager.Instance.activityPanelData.isAttention = (state == 0 ? false : true);
        }
    }

    public void ReceiveAttentionSucces(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            var contentJson = msg.jsonObj.getJSONObject("content");
            // Sets isAttention to false whatever the content holds.
            UIActivityManager.Instance.activityPanelData.isAttention = false;
        }
    }
	public void SendSocketMsg(int cmdId, JSONObject json)
    {
        // Tags the packet with the activity module so the reply comes back to the listeners
        // registered in the constructor.
        MainThread.instance.net.SocketSend(new Packet(cmdId, (byte)(SObject.Module.ActivityModule), json));
    }

	public void OnRefresh(object o)
    {
        RequestOpenActivityPanel();
	    // The flag is set after the send; the reply handler reads it and clears it.
	    isRefresh = true;
    }

    public void RequestOpenActivityPanel()
    {
		var json = new JSONObject ();
		SendSocketMsg ((ushort)NetCore.CmdServerID.OpenActivityPanel, json);
    }

    public void RequestStaminaReward()
    {
        var json = new JSONObject();
        SendSocketMsg((ushort)NetCore.CmdServerID.Stamina, json);
    }

    public void RequestLevelReward(int levelIndex)
    {
        var json = new JSONObject();
        // The request body is {"level": levelIndex}.
        json.put("level", levelIndex);
        SendSocketMsg((ushort)NetCore.CmdServerID.Level, json);
    }

    public void RequestOnlineReward()
    {
        var json = new JSONObject();
        SendSocketMsg((ushort)NetCore.CmdServerID.Online, json);
    }

	public void Request7DaysReward(int dayIndex, int type)
	{
        var json = new JSONObject();
        // The request body is {"day": dayIndex, "type": type}.
        json.put("day", dayIndex);
        json.put("type", type);
        SendSocketMsg((ushort)NetCore.CmdServerID.Day7, json);
	}

    //panel
    public void SetActivityPanel(UIActivityPanel activityPanel)
    {
        // Called from UIActivityPanel.Init; from then on, every forwarder below reaches this
        // panel.
        mActivityPanel = activityPanel;
    }

    public void SetStaminaIndictor(bool isShow)
	{
		if(mActivityPanel != null)
		{
			mActivityPanel.SetStaminaIndictor(isShow);
		}
	}

	public void SetStaminaState(UIActivityGetState getState)
	{
		if(mActivityPanel != null)
		{
			mActivityPanel.SetStaminaState(getState);
		}
	}
	
	public void SetLevelIndictor()
	{
		if(mActivityPanel != null)
		{
			mActivityPanel.SetLevelIndictor();
		}
	}
	
	public void SetLevelState(int index, UIActivityGetState getState)
	{
		if(mActivityPanel != null)
		{
			mActivityPanel.SetLevelState(index, getState);
		}
	}
	
	public void SetOnlineTimeIndictor()
	{
		if(mActivityPanel != null)
		{
			mActivityPanel.SetOnlineTimeIndictor();
		}
	}
	
	public void SetOnlineTimeState(int index, UIActivityGetState getState)
	{
		if(mActivityPanel != null)
		{
			mActivityPanel.SetOnlineTimeState(index, getState);
        }
	}

	public void Set7DaysIndictor()
	{
		if(mActivityPanel != null)
		{
			mActivityPanel.Set7DaysIndictor();
        }
	}

	public void Set7DaysState(int index, UIActivity7DaysItemBarData getData)
	{
		if(mActivityPanel != null)
		{
			mActivityPanel.Set7DaysState(index, getData);
        }
	}

	public void Set7DaysProgress()
	{
		if(mActivityPanel != null)
		{
			mActivityPanel.Set7DaysProgress();
		}
	}

	public void SetLevelProgress()
	{
		if(mActivityPanel != null)
		{
			mActivityPanel.SetLevelProgress ();
		}
	}

}
