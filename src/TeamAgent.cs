/*
 * Handles the client side of team play. The constructor binds each team message id, all under
 * group 47, to a private handler. Each handler drops a reply unless its JSON has keys and a code
 * of 0. A handler then does one of two things: it passes the "content" object to a callback that a
 * panel registered through a setter, or it parses the content with TeamData.ParseTeam and opens,
 * refreshes or closes NGUI team panels itself. Request methods build a Packet with the matching id
 * and send it only when MainThread.instance exists. A static teammate list and a static push
 * callback are shared by every instance.
 */
using System;
using System.Collections.Generic;
using NetCore;
using UnityEngine;
public class TeamAgent
{
    public delegate void ReceiveNetCallBack();
    public delegate void ReceiveNetJOSONObjectCallBack(JSONObject jsonObject);
    /// <summary>
    /// Used only for removal replies, which are parsed into TeamData before this callback runs.
    /// </summary>
    public delegate void ReceiveDataCallback(TeamData data);

    /// <summary>
    /// Per-instance callbacks. Each stays null until its setter runs, and while it is null the
    /// matching reply is dropped after the code check.
    /// </summary>
    private ReceiveNetJOSONObjectCallBack receiveTeamList = null;
    private ReceiveNetJOSONObjectCallBack receiveTeamInfo = null;
    private ReceiveDataCallback receiveRemoveMember = null;
    private ReceiveNetJOSONObjectCallBack receiveFriends = null;
    private ReceiveNetJOSONObjectCallBack receiveInvite = null;
    private ReceiveNetJOSONObjectCallBack receiveFight = null;
    /// <summary>
    /// Static, so every TeamAgent shares it. Each constructor resets it to null, so setPushTeamList
    /// has to be called after the agent in use is built.
    /// </summary>
    private static ReceiveNetCallBack onPushTeamList = null;
    /// <summary>
    /// Null until the first addTeammate, so getTeammateList can return null. clearTeammate empties
    /// the list but keeps it.
    /// </summary>
    private static List<SummonerData> teammateSummonerDataList = null;

    /// <summary>
    /// Several ids share a handler: 2 and 5 go to onReceiveTeamMessage, 6 and 8 to
    /// onReceiveDispose, 9 and 10 to onReceiveFriends, and 11 and 12 to onReceiveInvite.
    /// </summary>
    public TeamAgent() {
        //第二次定义会把上一次清空，强制消息队列
        onPushTeamList = null;
        //队伍信息
        Singleton<NetDispatcher>.Instance.registerMessage(1, 47, onReceiveTeamInformation);
        //加入队伍列表返回
        Singleton<NetDispatcher>.Instance.registerMessage(3, 47, onReceiveTeamList);
        //加入队伍返回
        Singleton<NetDispatcher>.Instance.registerMessage(2, 47, onReceiveTeamMessage);
        //发布队伍
        Singleton<NetDispatcher>.Instance.registerMessage(4, 47, onReceivePublishTeam);
        //离开队伍
        Singleton<NetDispatcher>.Instance.registerMessage(6, 47, onReceiveDispose);
        //创建队伍
        Singleton<NetDispatcher>.Instance.registerMessage(5, 47, onReceiveTeamMessage);
        //踢出队伍
        Singleton<NetDispatcher>.Instance.registerMessage(7, 47, onReceiveRemoveMember);
        //解散队伍
        Singleton<NetDispatcher>.Instance.registerMessage(8, 47, onReceiveDispose);
        //拉取好友列表
        Singleton<NetDispatcher>.Instance.registerMessage(9, 47, onReceiveFriends);
        //拉取陌生人列表
        Singleton<NetDispatcher>.Instance.registerMessage(10, 47, onReceiveFriends);
        //接收邀请
        Singleton<NetDispatcher>.Instance.registerMessage(11, 47, onReceiveInvite);
        //发出邀请
        Singleton<NetDispatcher>.Instance.registerMessage(12, 47, onReceiveInvite);
        //拉取成员详情
        Singleton<NetDispatcher>.Instance.registerMessage(15, 47, onReceiveFight);
        //加入队伍
        Singleton<NetDispatcher>.Instance.registerMessage(16, 47, onReceiveJoinTeam);
        //接收推送队伍信息
        Singleton<NetDispatcher>.Instance.registerMessage(-1, 47, onReceivePushTeamInfo);
        //主人同意加入队伍
        Singleton<NetDispatcher>.Instance.registerMessage(13, 47, onReceiveAgreeJoin);
        //点击小队打开队伍信息
        Singleton<NetDispatcher>.Instance.registerMessage(17, 47, onReceiveOtherTeam);
    }

    /// <summary>
    /// Returns the field itself, not a copy, so callers see later adds and clears.
    /// </summary>
    public static List<SummonerData> getTeammateList() {
        return teammateSummonerDataList;
    }

    /// <summary>
    /// Appends without a duplicate check, so adding the same summoner twice keeps two entries.
    /// </summary>
    public static void addTeammate(SummonerData data) {
        if (teammateSummonerDataList == null) {
            teammateSummonerDataList = new List<SummonerData>();
        }
        teammateSummonerDataList.Add(data);
    }

    public static void clearTeammate() {
        if (teammateSummonerDataList != null) {
            teammateSummonerDataList.Clear();
        }
    }

    /// <summary>
    /// Each setter replaces the previous callback instead of adding to it. Passing null turns off
    /// delivery of that reply.
    /// </summary>
    public void setReceiveTeamList(ReceiveNetJOSONObjectCallBack callback) {
        this.receiveTeamList = callback;
    }

    public void setReceiveTeamInfo(ReceiveNetJOSONObjectCallBack callback) {
        this.receiveTeamInfo = callback;
    }

    public void setReceiveRemoveMember(ReceiveDataCallback callback) {
        this.receiveRemoveMember = callback;
    }

    public void setReceiveFriends(ReceiveNetJOSONObjectCallBack callback) {
        this.receiveFriends = callback;
    }

    public void setReceiveInvite(ReceiveNetJOSONObjectCallBack callback) {
        this.receiveInvite = callback;
    }

    public void setReceiveFight(ReceiveNetJOSONObjectCallBack callback) {
        this.receiveFight = callback;
    }
    /// <summary>
    /// Static, unlike the other setters, because the static pushTeamListMessage reads this field.
    /// </summary>
    public static void setPushTeamList(ReceiveNetCallBack callback) {
        onPushTeamList = callback;
    }

    //收到队伍列表
    private void onReceiveTeamList(Packet packet) {
        // Every handler uses this gate. A reply with no keys, or with a non-zero code, is ignored
        // silently: no callback runs and no panel changes.
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            if (receiveTeamList != null) {
                receiveTeamList(jsonContent);
            }
        }
    }

    //收到队伍信息
    private void onReceiveTeamMessage(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            // Shared by ids 2 and 5. The team panel opens, and the instance list closes, only when
            // parsing succeeds and the player is captain and sole member. Any other team leaves
            // the UI unchanged.
            TeamData teamData = TeamData.ParseTeam(jsonContent);
            if (teamData != null && teamData.IsOnlyHasMe()) {
                UIPanelTeamInformation.OpenMyTeamInfo(teamData);
                NGUIManager.instance.ClosePanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_TEAM_INSTANCE));
            }
        }
    }

    //移除成员
    private void onReceiveRemoveMember(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            // The content is parsed only when a callback is set. Without one, an error is logged
            // and the content is ignored.
            if (receiveRemoveMember != null) {
                TeamData teamData = TeamData.ParseTeam(jsonContent);
                if (teamData != null) {
                    receiveRemoveMember(teamData);
                }
            }else {
                Debuger.LogError("接收的队伍信息为空");
            }
        }
    }

    // 开始战斗 、加入队伍(邀请成功后也会得到消息，此时队伍信息界面肯定没有打开，所以改成在下面逻辑关闭)
    private void onReceiveJoinTeam(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            // Nothing is read from the content; a successful code alone closes the join panel.
            NGUIManager.instance.ClosePanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_JOIN_TEAM));
        }
    }

    //发布队伍
    private void onReceivePublishTeam(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            // Shows a fixed hint by key; the reply content is not used.
            ClientCodeMessage.DefaultHint("team_require_hasSend");
        }
    }

    /// <summary>
    /// Shared by ids 6 and 8. The instance list is shown before the information panel closes, which
    /// returns the player to instance selection.
    /// </summary>
    private void onReceiveDispose(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_TEAM_INSTANCE);
            NGUIManager.instance.ClosePanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_TEAM_INFORMATION));
        }
    }

    //好友列表
    private void onReceiveFriends(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            // Ids 9 and 10 both arrive here. The callback gets only the content object, so the
            // call itself does not say which list came back.
            if (receiveFriends != null) {
                receiveFriends(jsonContent);
            }
        }
    }

    //接收邀请成员
    private void onReceiveInvite(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            // Ids 11 and 12 both arrive here, with the same limit as the friends callback.
            if (receiveInvite != null) {
                receiveInvite(jsonContent);
            }
        }
    }

    //拉取成员详情
    private void onReceiveFight(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            if (receiveFight != null) {
                receiveFight(jsonContent);
            }
        }
    }

    //收到队伍信息
    private void onReceiveTeamInformation(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            // Empty content means no team, so the instance list is shown. Otherwise the team panel
            // opens with the parsed data, and a failed parse changes nothing.
            if (jsonContent.length()<= 0) {
                NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_TEAM_INSTANCE);
            }
            else {
                TeamData teamData = TeamData.ParseTeam(jsonContent);
                if (teamData != null) {
                    UIPanelTeamInformation.OpenMyTeamInfo(teamData);
                }
            }
        }
    }

    //收到推送队伍
    private void onReceivePushTeamInfo(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            // Panels are checked in order. The instance-list case returns early. The
            // information-panel case has no return, so the join-panel check still runs after it.
            UIPanelBase panel = NGUIManager.instance.GetPanel(UIPanelName.PanelNameType.PANEL_TEAM_INSTANCE);
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            // For example, a push that carries a team while the instance list is visible closes
            // the list and opens that team. An empty push there only logs.
            if (panel != null && panel.gameObject.activeInHierarchy) {
                panel.ClosePanel();
                if (jsonContent.length() > 0) {
                    TeamData teamData = TeamData.ParseTeam(jsonContent);
                    if (teamData != null) {
                        UIPanelTeamInformation.OpenMyTeamInfo(teamData);
                    }
                }
                else {
                    Debuger.LogError("组队副本界面接收的数据为空，组队模块，协议：-1");
                }
                return;
            }
            panel = NGUIManager.instance.GetPanel(UIPanelName.PanelNameType.PANEL_TEAM_INFORMATION);
            if (panel != null && panel.gameObject.activeInHierarchy) {
                // Empty content while a team is being viewed means the player no longer has one,
                // so the view goes back to the instance list. Otherwise the open panel is
                // refreshed in place.
                if (jsonContent.length() <= 0) {
                    panel.ClosePanel();
                    NGUIManager.instance.ShowPanel(UIPanelName.PanelNameType.PANEL_TEAM_INSTANCE);
                }else {
                    // A direct cast, so it throws if the panel registered as
                    // PANEL_TEAM_INFORMATION is not a UIPanelTeamInformation.
                    UIPanelTeamInformation panelTeamInformation = (UIPanelTeamInformation)panel;
                    TeamData teamData = TeamData.ParseTeam(jsonContent);
                    if (teamData != null) {
                        panelTeamInformation.updateTeammate(teamData);
                    }else {
                        Debuger.LogError("有队伍信息，说明有其他人离开，但队伍列表信息出错！！！");
                    }
                }
            }
            // Same handling as the instance-list case: close the panel, then open the pushed team,
            // or log if the push is empty.
            panel = NGUIManager.instance.GetPanel(UIPanelName.PanelNameType.PANEL_JOIN_TEAM);
            if (panel != null && panel.gameObject.activeInHierarchy) {
                panel.ClosePanel();
                if (jsonContent.length() > 0) {
                    TeamData teamData = TeamData.ParseTeam(jsonContent);
                    if (teamData != null) {
                        UIPanelTeamInformation.OpenMyTeamInfo(teamData);
                    }
                }else {
                    Debuger.LogError("组队副本界面接收的数据为空，组队模块，协议：-1");
                }
                return;
            }
        }
    }

    //收到确认加入的消息
    private void onReceiveAgreeJoin(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            // Empty content shows the expired-invite hint and returns before parsing, so the chat
            // panel stays open.
            if (jsonContent.Count() <= 0) {
                NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("该组队邀请已失效"), 0f);
                return;
            }
            TeamData team = TeamData.ParseTeam(jsonContent);
            if (team != null) {
                UIPanelTeamInformation.OpenMyTeamInfo(team);
            }
            // The chat panel closes after any non-empty content, even if parsing failed.
            if (UIChatPanel.instance != null && UIChatPanel.instance.gameObject.activeSelf) {
                UIChatPanel.instance.ClosePanel();
            }
        }
    }

    //收到其他队伍信息
    public void onReceiveOtherTeam(Packet packet) {
        int code = packet.jsonObj.getInt("code");
        if (packet.jsonObj.Count() > 0 && code == 0) {//协议产生的错误
            JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
            if (jsonContent.Count() <= 0) {
                NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("该组队已解散"), 0f);
                return;
            }
            TeamData team = TeamData.ParseTeam(jsonContent);
            if (team != null) {
                // The checks run in order. A full team wins over the level check, and the level
                // check wins over membership, so even a member of a full team gets the full hint.
                // A level 20 player facing openLevel 25 gets the level hint with 25.
                if (team.IsTeamFull()) {
                    ClientCodeMessage.DefaultHint("team_hasFull");
                }else if (!team.IsOnLevelCondition((int)GameData.instance.summoner.level)) {
                    ClientCodeMessage.DefaultHint("team_noReachLevel", team.m_teamLevelInfo.openLevel);
                }else if (team.IsHasMe()) {
                    UIPanelTeamInformation.OpenMyTeamInfo(team);
                }else {
                    UIPanelTeamInformation.OpenOtherTeamInfo(team);
                }
            }
        }
    }

    //请求队伍信息
    public void requestTeamInformation() {
        // Sends an empty body under id 1, whose reply goes to onReceiveTeamInformation. When
        // MainThread.instance is null, nothing is sent and no error is raised.
        JSONObject jsonObj = new JSONObject();
        Packet packet = new Packet(1, 47, jsonObj);
        if (MainThread.instance != null) {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    //请求加入队伍
    public static void joinTeam(long nCaptionID) {
        // Sent under id 13, whose reply is handled by onReceiveAgreeJoin.
        JSONObject jsonObj = new JSONObject();
        jsonObj.put("targetId", nCaptionID);
        Packet packet = new Packet(13, 47, jsonObj);
        if (MainThread.instance != null) {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    //请求队伍信息
    public static void showTeam(long nCaptionID) {
        // Sent under id 17. onReceiveOtherTeam handles the reply and chooses the player's own team
        // view or the other-team view.
        JSONObject jsonObj = new JSONObject();
        jsonObj.put("headId", nCaptionID);
        Packet packet = new Packet(17, 47, jsonObj);
        if (MainThread.instance != null) {
            MainThread.instance.net.SocketSend(packet);
        }
    }

    /// <summary>
    /// Stamps the newest entry of chatAgent.teamChatCacheArrayOther with local DateTime ticks under
    /// pushTime, then runs the static push callback. A null or empty cache does neither.
    /// </summary>
    public static void pushTeamListMessage() {
        JSONArray JSONArray = NGUIManager.instance.chatAgent.teamChatCacheArrayOther;
        if (JSONArray != null && JSONArray.Count() > 0) {
            int length = JSONArray.Count();
            if (length > 0) {
                // Only the last entry is stamped; earlier entries keep their existing pushTime.
                JSONObject jsonObj = JSONArray.getJSONObject(length - 1);
                jsonObj.put("pushTime", DateTime.Now.Ticks);
            }
            if (onPushTeamList != null) {
                onPushTeamList();
            }
        }
    }
}
