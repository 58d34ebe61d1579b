/*
 * Connects the little-dragon screens to the server. The constructor registers handlers for
 * commands 1, 2, 3, 4, 5 and -1, all under the same module number 25 that SendSocketMsg puts on
 * outgoing packets, so each send is answered by the matching listener. Replies write their state
 * into the UILittleDragonManager singleton, open panels through the NGUI manager and call into
 * littleDragonPanel, which InitPanel must set before a rank reply arrives. IsShowReadFlag turns
 * that state into the war-studio marker for the small-dragon boss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// Holds a day of the month and a clock time. RetruneTime fills it and drops the year and month.
/// </summary>
public class TimeStruck
{ 
 public int  days;

 public int hours;

 public int minutes;

 public int seconds ;
}

public class UILittleDragonAgent
{
	public UILittleDragonPanel    littleDragonPanel;

    /// <summary>
    /// Invoked after a successful add-buff reply. When it is null, nothing is notified.
    /// </summary>
    public delegate void ReCallUpDragonEnter();
    public ReCallUpDragonEnter reCallUpDragonEnter;

	public bool  IsShowPanel  = true;

	public UILittleDragonAgent()
	{
		AddSocketListener(1,OnReceiveEnterBattle);
		AddSocketListener(2,OnReceiveOverStatus);
		AddSocketListener(4,OnReceiveRankData);
        AddSocketListener(5,ReceiveIsAdd);
        AddSocketListener(-1, ReceivePushInfo);
        AddSocketListener(3, ReciveAddBuff);
	}

	public void InitPanel(UILittleDragonPanel panel)
	{ 
	   littleDragonPanel = panel;
	}

	public void AddSocketListener(int cmd_id, NetCore.NetDispatcher.OnMessage msg_callback)
	{
		NetCore.NetDispatcher.RegisterMessage(cmd_id, 25, msg_callback);
	}

	public void SendSocketMsg(int cmd_id, JSONObject msg)
	{
		MainThread.instance.net.SocketSend(new Packet(cmd_id, 25, msg));
	}


    /// <summary>
    /// On code 0, stores the difficulty before ChangeLevel loads the sceneId, because the
    /// over-status reply later looks up rewards by current_difficulty. Any other code is ignored.
    /// </summary>
    void OnReceiveEnterBattle(Packet msg)
	{
		int code = msg.jsonObj.getInt("code");
		if(code == 0)
		{
            JSONObject content = msg.jsonObj.getJSONObject("content");
            int battle_diff = content.getInt("difficulty");
            string battle_id = content.getString("sceneId");
            UILittleDragonManager.Instance.current_difficulty = battle_diff;
            MainThread.instance.ChangeLevel(battle_id);
		}
	}

	public void OnSendEnterBattle()
	{
		JSONObject json = new JSONObject();
		SendSocketMsg(1,json);
    }

    /// <summary>
    /// Both add-buff senders use command 3. This one sends only the type, while SendAddBuff also
    /// sends the rate; ReciveAddBuff handles the reply to either.
    /// </summary>
    public void OnSendAddBuff(int type)
    {
        JSONObject json = new JSONObject();
        json.put("type", type);
        SendSocketMsg(3, json);
    }

    public void SendAddBuff(int type, float AddBuffPrecent)
    {
        JSONObject json = new JSONObject();
        json.put("type", type);
        json.put("rate", AddBuffPrecent);
        SendSocketMsg(3, json);
    }

	public void OnSendRankPanel(int difficulty)
	{
		JSONObject json = new JSONObject();
		json.put("difficulty",difficulty);
		SendSocketMsg(4, json);
	}

	/// <summary>
	/// Sets the player's own row before the list. littleDragonPanel.rank_panel must exist whenever
	/// the code is 0.
	/// </summary>
	public void OnReceiveRankData(Packet packet)
	{
		JSONObject json = packet.jsonObj;
		int code = json.getInt("code");
		if(code == 0)
		{
			JSONObject content = json.getJSONObject("content");

			JSONObject rank_info =  content.getJSONObject("rankInfo");
			JSONArray array =  content.getJSONArray("rankItems");
			littleDragonPanel.rank_panel.InitMyselfRankData(rank_info);
			littleDragonPanel.rank_panel.InitRankData(array);
		}
	}
		



    /// <summary>
    /// Requests the fight and buff status. ReceiveIsAdd handles the reply and opens the dragon
    /// panel.
    /// </summary>
    public void OnSendEnterAboutBuff()
    {
        JSONObject json = new JSONObject();
        SendSocketMsg(5, json);
    }
		
	/// <summary>
	/// On code 0, builds the result screen. Row 0 holds the player's rank with the locally stored
	/// damage and time, and row 1 holds rank 1 with the server's best damage and time. Rewards come
	/// from config by current_difficulty and the returned stage. The panel opens last, so every
	/// manager field is filled before it shows.
	/// </summary>
	void OnReceiveOverStatus(Packet msg)
	{
		int code = msg.jsonObj.getInt("code");
		if(code == 0)
		{
			JSONObject content = msg.jsonObj.getJSONObject("content");

			JSONArray reward_id_list = content.getJSONArray("rewardId");
			int rank = content.getInt("rank");
			int max_damage = content.getInt("maxDamage");
			int max_time = content.getInt("maxCostTime");
            int stage = content.getInt("stage");

            UILittleDragonManager.Instance.current_stage_index = stage;

			LittleDragonOverStatusData[] datas = new LittleDragonOverStatusData[2];
			datas[0] = LittleDragonOverStatusData.MakeData(rank,UILittleDragonManager.Instance.my_dps,UILittleDragonManager.Instance.my_cost_time);
            datas[1] = LittleDragonOverStatusData.MakeData(1, max_damage, max_time);
			
			UILittleDragonManager.Instance.status_datas = datas;

            List<string> reward_string_list = UILittleDragonCfg.GetRewardItmeWithStage(
                UILittleDragonManager.Instance.current_difficulty, 
                stage);


            UILittleDragonManager.Instance.reward_item_datas =
            UILittleDragonManager.GetRewardDataWithRewardIdList(reward_string_list);

            UILittleDragonManager.Instance.my_battle_slaves = UILittleDragonManager.GetCurrentMyHeroFightData();

            // With m_toFightTime at 2 or more, m_IsFight becomes false. At 1 or 0 it becomes true,
            // which hides the war-studio flag.
            if(UILittleDragonManager.Instance.m_toFightTime > 1)
			{
				UILittleDragonManager.Instance.m_IsFight = false;
			}
			else
			{
				UILittleDragonManager.Instance.m_IsFight = true;
			}

			IsShowReadFlag();

			MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_LITTLE_DRAGON_OVER_STATUS_PANEL);
           

		}
        else if (code == -2101)
        {
            // For code -2101, when the player is outside the main city and no scene change is
            // under way, the manager is reset. WaitBackToMainCity then runs on RoomRoot.instance,
            // because a plain class cannot host a Unity coroutine.
            if (!MainThread.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing)
            {
                UILittleDragonManager.Instance.Reset();
                RoomRoot.instance.StartCoroutine(WaitBackToMainCity());
            }
        }
	}

    /// <summary>
    /// 延迟2秒回到主城
    /// </summary>
    /// <returns></returns>
	public IEnumerator WaitBackToMainCity()
    {
        yield return new WaitForSeconds(2f);

        // The conditions are checked again after the 2 s wait, since the scene state may have
        // changed in the meantime.
        if (!MainThread.instance.IsMainCity() && !MainThread.instance.roomManager.isChangeing)
        {
            MainThread.instance.ChangeZhucheng();
        }
    }

    public void ReceiveIsAdd(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");

        if (code == 0)
        {
            JSONObject content = msg.jsonObj.getJSONObject("content");
            // Rates arrive as fractions. A positive rate marks that buff as already active. A zero
            // rate clears both the server flag and the local flag, so ToFight asks for that buff
            // again.
            float gold_add_rate = (float)content.getDouble("goldAddRate");
            float stone_add_rate = (float)content.getDouble("stoneAddRate");
            int fight_state = (int)content.getDouble("fightState");

            UILittleDragonManager.Instance.m_toFightTime = content.optInt("fightCount");
            UILittleDragonManager.Instance.m_toFightMaxTime = content.optInt("maxFightCount");
            UILittleDragonManager.Instance.m_IsActivityTime = content.getBoolean("activityTime");

            if (gold_add_rate > 0)
            {
                UILittleDragonManager.Instance.m_IsAdd = true;
            }
            else
            {
                UILittleDragonManager.Instance.m_IsAdd = false;
                UILittleDragonManager.Instance.is_gold_add_buff = false;
            }

            if (stone_add_rate > 0)
            {
                UILittleDragonManager.Instance.m_IsAddGem = true;
            }
            else
            {
                UILittleDragonManager.Instance.m_IsAddGem = false;
                UILittleDragonManager.Instance.is_gem_add_buff = false;
            }

            // Any remaining fight clears m_IsFight, which lets IsShowReadFlag show the marker
            // during the activity.
            if(UILittleDragonManager.Instance.m_toFightTime > 0)
            {
                UILittleDragonManager.Instance.m_IsFight = false;
            }
            else
            {
                UILittleDragonManager.Instance.m_IsFight = true;
            }

            // Ceil turns the fraction into a whole percent, so 0.25 becomes 25 for RefreshAddBuff.
            UILittleDragonManager.Instance.gold_add_buff_value = (int)Mathf.Ceil(gold_add_rate * 100);
            UILittleDragonManager.Instance.gem_add_buff_value = (int)Mathf.Ceil(stone_add_rate * 100);


            MainThread.instance.nguiManager.ShowPanel(UIPanelName.PanelNameType.PANEL_LITTLE_DRAGON_PANEL);
        }

    }

    public void ReceivePushInfo(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = msg.jsonObj.getJSONObject("content");
            int fight_state = (int)content.getDouble("fightState");

            // fightState 1 or 2 sets m_IsFight to false; any other value sets it to true.
            if (fight_state == 1 || fight_state == 2)
            {
                UILittleDragonManager.Instance.m_IsFight = false;
            }
            else
            {
                UILittleDragonManager.Instance.m_IsFight = true;
            }

            UILittleDragonManager.Instance.m_IsActivityTime = content.getBoolean("activityTime");

            // Begin and end times are converted by UIHelper.JavaTicks2DateTime and reduced to day,
            // hour, minute and second.
            long begin = content.getLong("beginTime");
            UILittleDragonManager.Instance.m_CronTimeBegin = RetruneTime(begin);

            long end = content.getLong("endTime");
            UILittleDragonManager.Instance.m_CronTimeEnd = RetruneTime(end);

            IsShowReadFlag();

        }
    }

    TimeStruck RetruneTime(long timelong)
    {
        DateTime time =  UIHelper.JavaTicks2DateTime(timelong);
        TimeStruck tick = new TimeStruck();
        tick.days = time.Day;
        tick.hours = time.Hour;
        tick.minutes = time.Minute;
        tick.seconds = time.Second;

        return tick;
    }

    // float bloodRate   留血比例
    // int  damage   伤害值

	public void OnSendOverStatus(int damage,float bloodRate,int costTime,string heroInfo, int state)
	{
		JSONObject json = new JSONObject();

        // bloodRate is also kept on the manager. The payload passes through
        // LevelLogicBattle.AddBattleInfo before command 2 is sent.
        UILittleDragonManager.Instance.my_dps_rate = bloodRate;

        json.put("bloodRate", bloodRate);
		json.put("damage",damage);
		json.put("costTime",costTime);
		json.put("heroInfo",heroInfo);
        json.put("resultId", state);

        LevelLogicBattle.AddBattleInfo(json);

		SendSocketMsg(2,json);

	}

    public void ReciveAddBuff(Packet msg)
    {
        int code = msg.jsonObj.getInt("code");

     
        if (code == 0)
        {
            // Only a code-0 reply reaches the callback, and only when one has been assigned.
            if (null!=this.reCallUpDragonEnter)
            {
                reCallUpDragonEnter();
            }
        }
    }

	public void IsShowReadFlag()
	{ 
       // The war-studio flag shows only while the activity runs and m_IsFight is false. Every
       // other combination hides it.
       if(UILittleDragonManager.Instance.m_IsActivityTime)
       {
		   if(UILittleDragonManager.Instance.m_IsFight == false)
		   {
			   MainThread.instance.nguiManager.warStudioAgent.ShowWarStudioFlag(WarStudioBossType.SmallDragonBoss);
		   }
		   else
		   {
           	MainThread.instance.nguiManager.warStudioAgent.HideWarStudioFlag(WarStudioBossType.SmallDragonBoss);
		   }
           
       }
       else
       {
           MainThread.instance.nguiManager.warStudioAgent.HideWarStudioFlag(WarStudioBossType.SmallDragonBoss);
       }

	}

    /// <summary>
    /// The argument is ignored. This method and IfEndHideFlag force the activity flag on or off,
    /// then refresh the marker.
    /// </summary>
    public void IfBeginShowFlag(object p)
    {
            UILittleDragonManager.Instance.m_IsActivityTime = true;
            IsShowReadFlag();

    }

    public void IfEndHideFlag(object p)
    {
        UILittleDragonManager.Instance.m_IsActivityTime = false;
        IsShowReadFlag();
    }

 
}
