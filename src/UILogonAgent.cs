/*
 * Holds the login flow's data models and network handlers. ServerInfoEx can be written to and read
 * back from a pipe-separated line, AreaInfoEx groups servers, and the agent's lists feed the
 * server select pages. A static address list is rotated by GetAddress, and SetConnectIp moves the
 * rotation to a given address. The constructor hooks three packet handlers into the dispatcher
 * singleton: login failures trigger a relogin, forced-logout pushes show a confirm that returns to
 * login, and reconnect replies are unpacked and passed to the network layer.
 */
using System;
using System.Collections.Generic;
using NetCore;
using UnityEngine;

public class UILogonAgent
{
    public class ServerInfoEx
    {
        public enum NetState
        {
            Operate,
            Maintain,
            Unkown
        }

        public enum CreateState
        {
            Old,
            New
        }

        public enum ServerFlag
        {
            Tuijian,
            Hot,
            New,
            Old,
            Empty
        }

        public string ip;

        public string port;

        public string area;

        public string name;

        public UILogonAgent.ServerInfoEx.NetState state;

        public UILogonAgent.ServerInfoEx.ServerFlag flag;

        /// <summary>
        /// Not written by FormatString, so a round trip through ConstructFromFormat keeps whatever
        /// value the target object already had.
        /// </summary>
        public UILogonAgent.ServerInfoEx.CreateState createState;

        public int serverId;

        public string FormatString()
        {
            // Field order is name, ip, port, area, serverId, state, flag, with the enums written
            // as integers; a Maintain server flagged Hot ends in "|1|1".
            return string.Concat(new string[]
            {
                this.name,
                "|",
                this.ip,
                "|",
                this.port,
                "|",
                this.area,
                "|",
                this.serverId.ToString(),
                "|",
                ((int)this.state).ToString(),
                "|",
                ((int)this.flag).ToString()
            });
        }

        public void ConstructFromFormat(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return;
            }
            // Needs at least seven fields in the same order as FormatString, or the indexing
            // throws; any extra fields are ignored.
            string[] fields = format.Split(new char[]
            {
                '|'
            });
            this.name = fields[0];
            this.ip = fields[1];
            this.port = fields[2];
            this.area = fields[3];
            int.TryParse(fields[4], out this.serverId);
            int stateValue = -1;
            // TryParse writes 0 on failure, so the -1 start value never survives; an unparsable
            // state becomes Operate and an unparsable flag becomes Tuijian. Numbers outside the
            // enums are cast unchecked.
            int.TryParse(fields[5], out stateValue);
            this.state = (UILogonAgent.ServerInfoEx.NetState)stateValue;
            int flagValue = -1;
            int.TryParse(fields[6], out flagValue);
            this.flag = (UILogonAgent.ServerInfoEx.ServerFlag)flagValue;
        }
    }

    public class AreaInfoEx
    {
        public string area;

        public List<UILogonAgent.ServerInfoEx> serverInfos = new List<UILogonAgent.ServerInfoEx>();
    }

    public class RoleServerInfo
    {
        public UILogonAgent.ServerInfoEx serverInfo;

        public UILogonAgent.HistoryRoleData roleData;
    }

    public class ServerData
    {
        public string serverName;

        public string serverNetState;

        public string serverHot;

        public string serverIP;

        public string serverPort;
    }

    public class HistoryRoleData
    {
        public string roleName;

        public string career;

        public string level;

        public string fight;

        public string server;

        public long serverId;
    }

    public delegate void WWWRequestSucDelegate();

    public delegate void WWWRequestFailDelegate();

    private const string LOGIN = "http://{0}/loginserver/login?user=";

    private const string REGISTER = "http://{0}/loginserver/register?user=";

    /// <summary>
    /// Next position GetAddress will read; -1 or any out-of-range value restarts the rotation at 0.
    /// </summary>
    public static int s_index = -1;

    private UILogonAgent.WWWRequestSucDelegate wwwSuc;

    private UILogonAgent.WWWRequestFailDelegate wwwFail;

    private string lastUid;

    private GameObject tempObj;

    private List<GameObject> isCheckArea;

    private GameObject tempObj2;

    private UIServerItem serveritem;

    public List<UILogonAgent.AreaInfoEx> areaInfos;

    public List<UILogonAgent.ServerInfoEx> tuijianServerInfos = new List<UILogonAgent.ServerInfoEx>();

    public UILogonAgent.RoleServerInfo lastServerInfo;

    public List<UILogonAgent.RoleServerInfo> hisServerInfos;

    private static string[] address = new string[]
    {
        "192.168.1.222:8080",
        "203.0.113.10:8080"
    };

    public static void SetConnectIp(string ip)
    {
        List<string> addresses = new List<string>(UILogonAgent.address);
        // A known address points the rotation at its last occurrence; an unknown one is appended
        // and selected, so the next GetAddress returns it.
        UILogonAgent.s_index = addresses.LastIndexOf(ip);
        if (UILogonAgent.s_index == -1)
        {
            addresses.Add(ip);
            UILogonAgent.address = addresses.ToArray();
            UILogonAgent.s_index = addresses.Count - 1;
        }
    }

    public static string GetAddress()
    {
        if (UILogonAgent.s_index >= UILogonAgent.address.Length || UILogonAgent.s_index < 0)
        {
            UILogonAgent.s_index = 0;
        }
        // Returns the current entry and then advances, so repeated calls cycle through the list;
        // with two entries and a start of -1, calls return entry 0, entry 1, then entry 0 again.
        string result = UILogonAgent.address[UILogonAgent.s_index];
        UILogonAgent.s_index++;
        return result;
    }

    public UILogonAgent()
    {
        Singleton<NetDispatcher>.Instance.registerMessage(1, 2, new NetDispatcher.OnMessage(this.ReceiveLoginResult));
        Singleton<NetDispatcher>.Instance.registerMessage(3, 2, new NetDispatcher.OnMessage(this.ReceiveReconnectResult));
        Singleton<NetDispatcher>.Instance.registerMessage(-6, 2, new NetDispatcher.OnMessage(this.PushLogout));
    }

    private void ReceiveLoginResult(Packet message)
    {
        int code = message.jsonObj.getInt("code");
        // Only a nonzero code is acted on; a zero code does nothing here.
        if (code != 0)
        {
            LoginManager.Instance.LoginFailRelogin();
        }
    }

    private void PushLogout(Packet message)
    {
        int code = message.jsonObj.getInt("code");
        if (code != 0)
        {
            return;
        }
        int reason = message.jsonObj.getInt("content");
        // Auto-reconnect is turned off before the reason is checked, so it stays off even for an
        // unknown reason, which only logs an error and shows no dialog.
        MainThread.instance.net.isAutoConnect = false;
        string pMessage = string.Empty;
        // Reasons 0, 1 and 2 each pick their own text key and show the same kind of OK dialog,
        // which goes back to login.
        if (reason == 0)
        {
            pMessage = ClientCodeMessage.GetText("outoff_logout0", new object[0]);
            MainThread.instance.nguiManager.hintPanel.ShowComfirm(pMessage, UIPanelHint.ComfirmType.OK, new Action(this.Back2Login), string.Empty);
        }
        else
        {
            if (reason == 1)
            {
                pMessage = ClientCodeMessage.GetText("outoff_logout1", new object[0]);
                MainThread.instance.nguiManager.hintPanel.ShowComfirm(pMessage, UIPanelHint.ComfirmType.OK, new Action(this.Back2Login), string.Empty);
                return;
            }
            if (reason == 2)
            {
                pMessage = ClientCodeMessage.GetText("outoff_logout2", new object[0]);
                MainThread.instance.nguiManager.hintPanel.ShowComfirm(pMessage, UIPanelHint.ComfirmType.OK, new Action(this.Back2Login), string.Empty);
                return;
            }
            Debuger.LogError("PUSH_COMMAND_ENFORCE_LOGOUT协议里服务器没定义的类型：" + reason);
        }
    }

    private void Back2Login()
    {
        LoginManager.Instance.InGameRefreshLogin(DallavikLoginState.Login_At_In_Game_Account_Replace);
    }

    public void SDKHttpConnectFail()
    {
        // The confirm has only an OK choice, and OK quits the game.
        MainThread.instance.nguiManager.hintPanel.ShowComfirm(StrUtil.GetStr("登陆服连接失败，即将退出!", new object[0]), UIPanelHint.ComfirmType.OK, new Action(MainThread.instance.QuitGame), string.Empty);
    }

    private void ReceiveReconnectResult(Packet message)
    {
        int code = message.jsonObj.getInt("code");
        List<Packet> packets = new List<Packet>();
        int sn = -1;
        // Only a zero code with a valid sn yields packets; an invalid sn turns the code into -2,
        // and any other code passes through with sn -1 and no packets.
        if (code == 0)
        {
            JSONObject content = message.jsonObj.getJSONObject("content");
            sn = content.getInt("sn");
            if (MessageConfig.isVaild(sn))
            {
                JSONArray messages = content.getJSONArray("messages");
                for (int i = 0; i < messages.length(); i++)
                {
                    string encoded = messages.getString(i);
                    // Each missed message arrives as Base64 text, is decoded into a Message and is
                    // wrapped as a packet in arrival order.
                    byte[] buffer = Convert.FromBase64String(encoded);
                    Message missedMessage = Message.Get();
                    missedMessage.Write(buffer, 0, buffer.Length);
                    packets.Add(Packet.To(missedMessage, 0));
                }
            }
            else
            {
                code = -2;
            }
        }
        // Runs on every reply, success or not, so the network layer gets a result each time.
        MainThread.instance.net.OnReconnected(code, packets, sn);
    }
}
