/// <summary>
/// Singleton that carries task data between the server and the mission UI. Its constructor
/// registers five reply handlers under the mission faction, each handler passes the reply's content
/// to missionAgent, and the Send methods issue the matching requests. InitAgent must run before any
/// reply arrives, since every handler uses missionAgent on success. SendDailyRefreshRequest stores
/// isUpdate, which the refresh reply handler later reads to decide whether to build the panel or
/// refresh it.
/// </summary>
public class missionNetMessage : Singleton<missionNetMessage> {

    /// <summary>
    /// Receiver of all parsed task data; it is assigned through InitAgent.
    /// </summary>
    public UIMissionAgent missionAgent;

    public missionNetMessage() {
        RegediterMessage((int)MissionCmd.MISSION_LGG_GET_OP,
            new NetCore.NetDispatcher.OnMessage(GetMissionDataByLogin));

        RegediterMessage((int)MissionCmd.MISSION_GET_REWARD_OP,
            new NetCore.NetDispatcher.OnMessage(ReceiveRewardData));

        RegediterMessage((int)MissionCmd.MISSION_TASK_OP,
            new NetCore.NetDispatcher.OnMessage(ReceiveMissionUpdataData));

        RegediterMessage((int)MissionCmd.MISSION_LIVELY_REWARD,
            new NetCore.NetDispatcher.OnMessage(ReceiveDailyReward));

        RegediterMessage((int)MissionCmd.MISSION_DAILY_REFRESH,
            new NetCore.NetDispatcher.OnMessage(ReceiveDailyRefreshData));

    }

    public void InitAgent(UIMissionAgent agent) {
        this.missionAgent = agent;
    }

    /// <summary>
    /// Fixes the faction, so every mission command is registered under MISSION_OP.
    /// </summary>
    private static void RegediterMessage(int cmdid, NetCore.NetDispatcher.OnMessage fun) {
        NetCore.NetDispatcher.RegisterMessage(cmdid, (int)MsgFaction.MISSION_OP, fun);
    }

    /**
     * @ code 0 success, otherwise failure
     * @ mainTaskList 主线任务列表  收到返回数据为空时 显示主线任务全部完成
     *                  为空时为删除这条主线任务 
     *                  为不空时为更新这条主线任务
     *  taskId
     *  status  -1 进行中  0 完成未领取  1领取
     * @ dailyTaskList 每日任务列表 （已经领取之后就从服务器删除）
     *  taskId
     *  status  -1 进行中  0 完成未领取  1领取
     * 
     * @ livelyNum 每日活跃度 （为0时显示活跃度中部进度条每日活跃度积分不显示✳✳✳）
     * 
     * @ livelyRewList 每日活跃度领取情况 
     *  num 积分
     *  status 1 未领取  2已领取
     * 
     * *@achieList 成就任务列表
     * taskId
     * status  -1 进行中  0 完成未领取  1领取
     */

    public void GetMissionDataByLogin(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        // The content is read before the code is checked. On success, the lists are handed over in
        // this order: main tasks, then daily tasks with their liveliness values, then
        // achievements.
        JSONObject jsonObjectField = packet.jsonObj.getJSONObject("content");

        if(code == 0) {
            JSONArray mainTaskList = jsonObjectField.getJSONArray("mainTaskList");
            missionAgent.InitMainTask(mainTaskList);

            JSONArray dailyTaskList = jsonObjectField.getJSONArray("dailyTaskList");
            int livelyNumDaily = jsonObjectField.getInt("livelyNum");
            JSONArray livelyRewListDaily = jsonObjectField.getJSONArray("livelyRewList");
            missionAgent.InitDailyTask(dailyTaskList, livelyNumDaily, livelyRewListDaily);

            JSONArray achieTaskList = jsonObjectField.getJSONArray("achieTaskList");
            missionAgent.InitAchieveData(achieTaskList);
        } else {
            Debuger.LogError("服务器返回数据有误");
        }
    }

    /**
		 * @ 领取奖励返回的 content 数据
		 * -@ livelyNum   返回当前的活跃度值  为0是则设置中部进度条为0
		 * -@ taskId      任务id 唯一标识
		 * -@ rewardId    奖励id
		 */
    public void ReceiveRewardData(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        JSONObject jsonObjectField = packet.jsonObj.getJSONObject("content");

        if(code == 0) {
            int livelyNum = jsonObjectField.getInt("livelyNum");
            string taskId = jsonObjectField.getString("taskId");
            string rewardId = jsonObjectField.getString("rewardId");

            // If no mission panel is open, the reward reply is dropped.
            if(missionAgent.missionPanel != null) {
                missionAgent.missionPanel.UpdatePanelData(livelyNum, taskId, rewardId);
            }
        }

    }

    /**
		 * @ 任务完成，进度推进消息接口
		 * -@ taskId    任务ID
		 * -@ status    任务状态(-1问号状态 0升级（显示可领取） 1完成)
		 * -@ progress  当前任务推进的进度
		 * -@ new       是否是新任务
		 */
    public void ReceiveMissionUpdataData(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        JSONObject jsonObjectField = packet.jsonObj.getJSONObject("content");

        if(code == 0) {
            string taskId = jsonObjectField.getString("taskId");
            int status = jsonObjectField.getInt("status");
            bool isNew = jsonObjectField.getBoolean("new");
            int progress = jsonObjectField.getInt("progress");

            // All four values go to the agent unchanged, and the agent decides how the task
            // changes.
            missionAgent.ChangeMissionData(taskId, status, isNew, progress);
        }

    }

    public void ReceiveDailyReward(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        JSONObject jsonObjectField = packet.jsonObj.getJSONObject("content");

        if(code == 0) {
            JSONArray rewList = jsonObjectField.getJSONArray("rewList");
            // Shows the reward panel for rewardId first, then updates the liveliness reward list
            // on the mission panel.
            MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), jsonObjectField.getString("rewardId"), false);
            missionAgent.missionPanel.UpdateGetDailyRewardData(rewList);
        }
    }

    /**
     * @ 日常任务刷新
     * -@ isResult  是否有数据返回
     * -@ tasksResult  刷新返回的任务数据
     */
    public void ReceiveDailyRefreshData(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if(code == 0) {
            JSONObject jsonObjectField = packet.jsonObj.getJSONObject("content");
            bool isResult = jsonObjectField.getBoolean("isRef");
            // When isRef is false, the stored task data is left alone, but the panel below is
            // still built or refreshed.
            if(isResult) {
                JSONObject tasksResult = jsonObjectField.getJSONObject("tasksResult");
                JSONArray mainTaskList = tasksResult.getJSONArray("mainTaskList");
                missionAgent.InitMainTask(mainTaskList);

                JSONArray dailyTaskList = tasksResult.getJSONArray("dailyTaskList");
                int livelyNumDaily = tasksResult.getInt("livelyNum");
                JSONArray livelyRewListDaily = tasksResult.getJSONArray("livelyRewList");
                missionAgent.InitDailyTask(dailyTaskList, livelyNumDaily, livelyRewListDaily);

                JSONArray achieTaskList = tasksResult.getJSONArray("achieTaskList");
                missionAgent.InitAchieveData(achieTaskList);
            } else {
                // 没有新的数据返回 则不做相应的处理
            }

            // isUpdate comes from the last SendDailyRefreshRequest: false builds the panel from
            // scratch, and true calls RefreshPanelData(2).
            if(!isUpdate) {
                missionAgent.missionPanel.InitPanel();
            } else {
                missionAgent.missionPanel.RefreshPanelData(2);
            }
        }

    }

    /**
     * 请求领取奖励的服务器请求
     */
    public void SendGetReward(string taskId) {
        JSONObject jsonObject = new JSONObject();
        jsonObject.put("taskId", taskId);
        // Requests the reward for one task; the reply is handled by ReceiveRewardData.
        Packet packet = new Packet((int)MissionCmd.MISSION_GET_REWARD_OP, (int)MsgFaction.MISSION_OP,
            jsonObject);
        MainThread.instance.net.SocketSend(packet);
    }

    public void SendGetDailyReward(float livelyNum) {
        JSONObject jsonObject = new JSONObject();
        // The liveliness value is sent as the float the caller passes.
        jsonObject.put("livelyNum", livelyNum);
        Packet packet = new Packet((int)MissionCmd.MISSION_LIVELY_REWARD,
            (int)MsgFaction.MISSION_OP, jsonObject);
        MainThread.instance.net.SocketSend(packet);
    }

    /// <summary>
    /// Set by each SendDailyRefreshRequest and read by the next refresh reply. If two requests
    /// overlap, the latest flag applies to both replies.
    /// </summary>
    private bool isUpdate = false;
    public void SendDailyRefreshRequest(bool isUpdate = false) {
        // Stored before sending so that the reply handler sees it.
        this.isUpdate = isUpdate;
        Packet packet = new Packet((int)MissionCmd.MISSION_DAILY_REFRESH, (int)MsgFaction.MISSION_OP,
            (JSONObject)null);
        MainThread.instance.net.SocketSend(packet);
    }
}
