/*
 * Owns the game's main socket and at most one reconnect attempt at a time. SocketSend stamps each
 * packet with a rising sequence number, records non-ignored packets with MessageConfig and
 * LoadingMgr, and starts a reconnect if the socket is not connected. Connection errors, drops and
 * receive timeouts show a prompt whose OK action either retries the connection or sends the player
 * back to login. A successful reconnect sends a resume request; OnReconnected then either adopts
 * the new socket and resends packets, or releases everything. Release resets the sockets, the
 * static sequence counter and the login flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//------------------MainNet类: 其方法---------------//
public class MainNet {
    private NetCore.SocketClient mSocket;
    private ReConnect mReSocket;
    private ParsePacket parsePacket;
    public bool isLoginEnd;

    //------------connet-----------//
    public bool isAutoConnect = true;   //是否自动连接。
    /// <summary>
    /// Server sequence taken from MessageConfig when a reconnect succeeds and sent in the resume
    /// request.
    /// </summary>
    private int send_server_seq = 0;        //main thread only.
    private float last_rec_time = 0;
    /// <summary>
    /// Static counter shared by all instances; Release sets it back to 0 so numbering restarts at
    /// 1.
    /// </summary>
    private static int s_seq = 0;

    public MainNet(MainThread mainThread)
    {
      // Release runs on application quit, so both sockets are closed.
      PackTool.MonoGlobalEvent.Instance.RegAppQuit (AppQuit, -1);
      parsePacket = new ParsePacket();
      Singleton<LoadingMgr>.CreateInstance();
      Singleton<NetCore.NetDispatcher>.CreateInstance();
      // Every packet handed out by the dispatcher reaches OnMessage through this hook.
      Singleton<NetCore.NetDispatcher>.Instance.GlobalDispatcher = OnMessage;
    }

    private bool AppQuit(CE.EventArgs args)
    {
      Release();
      return true;
    }

  public void Offline()
  {
    if (mSocket != null)
    {
      mSocket.Close();
    }
  }

  void OnConnected()
  {
    // Balances the AddRef done in OnBeginReConnect, before any early return can skip it.
    SubRef();
    if (mReSocket == null)
    {
      Debuger.ErrorLog("OnConnected mReSocket == null!");
      return;
    }
    send_server_seq = MessageConfig.CurrentServerSeq;
    if (GameData.instance == null || GameData.instance.summoner == null)
    {
      Debuger.ErrorLog("OnConnected GameData.instance == null || GameData.instance.summoner == null");
      return;
    }
    // Resume request on the new socket carries the player ID, server name, last server sequence
    // and session token.
    Dictionary<string, object> req = new Dictionary<string, object>();
    req.Add("playId",    GameData.instance.summoner.id.dbid);
    req.Add("server",    "Carlen");
    req.Add("sn",      send_server_seq);
    req.Add("uuid",    GameData.instance.summoner.s2cTokenUUID);
    var packet = new Packet (3, 2, new JSONObject (req));
    packet.seq = GetNextSeq ();//ReComeIn时，应使用reset的seq
    mReSocket.socket.SendMessage(packet);
  }

  public void OnReconnected(int code, List<Packet> relist, int maxrecseq)
  {
    if (mReSocket == null)
    {
      Debuger.LogError("重连:没有在重连当中，却收到了重连成功的协议!");
      return;
    }
    // Code 0 means the resume was accepted. The new socket becomes the main one with MainNet's
    // handlers, packets in relist go to the dispatcher, and packets from
    // MessageConfig.GetFailPacket for maxrecseq are sent again. Any other code releases everything
    // and asks for a fresh login.
    if (code == 0)
    {
      MainThread.instance.nguiManager.hintPanel.ShowHint(ClientCodeMessage.GetText("outoff_2"), 0f);
      mSocket = mReSocket.socket;
      mSocket.ResetEvent(new NetCore.SocketDefaultEvent(OnConnected, OnConnectedError, OnOffline));
      if (relist != null)
      {
        Singleton<NetCore.NetDispatcher>.Instance.AddPackList(relist);
      }
      List<Packet> lastpacket = MessageConfig.GetFailPacket(maxrecseq);
      foreach (Packet packet in lastpacket)
      {
        mSocket.SendMessage(packet);
      }
    }
    else
    {
      Release();
      ShowOfflineUI("outoff_1", LoginManager.Instance.InGameRefreshLogin);
    }
    // Cleared in both branches, so isReing reports false and a later reconnect can start.
    mReSocket = null;
  }

  void AddRef()
  {
    Singleton<LoadingMgr>.Instance.AddRef();
  }

  void SubRef()
  {
    Singleton<LoadingMgr>.Instance.SubRef();
  }

  void OnConnectedError(string message, System.Net.Sockets.SocketError error)
  {
    SubRef();
    if (mReSocket != null)
    {
      mReSocket.Close();
      mReSocket = null;
    }
    // A refused connection leads to a fresh login. An unreachable network, and any other error,
    // offers another 10-second reconnect window.
    switch (error)
    {
    case System.Net.Sockets.SocketError.ConnectionRefused:
      ShowOfflineUI("outoff_3", LoginManager.Instance.InGameRefreshLogin);
      break;
    case System.Net.Sockets.SocketError.NetworkUnreachable:
      ShowOfflineUI("outoff_4", () => OnBeginReConnect(10f));
      break;
    default:
      //被动执行处理发生异常
      ShowOfflineUI("outoff_6", () => OnBeginReConnect(10f));
      break;
    }
  }
  public void RecTimeOut()
  {
    // Closes the socket, then offers the same 10-second reconnect prompt as an unexpected
    // connection error.
    Offline();
    //被动执行处理发生异常
    ShowOfflineUI("outoff_6", () => OnBeginReConnect(10f));
  }

  public void ShowOfflineUI(string code, System.Action action)
  {
    MainThread.instance.nguiManager.hintPanel.ShowComfirm(ClientCodeMessage.GetText(code), UIPanelHint.ComfirmType.OK, action);
  }

  void OnBeginReConnect(float totaltime)
  {
    // Nothing happens while the main socket still reports Connected. A second call during a
    // running attempt does not start another one.
    if (mSocket.State == NetCore.SocketClient.EState.Connected)
    {
      Debuger.LogError("重连:当前网络连接正常，不需要重连!");
      return;
    }
    if (mReSocket == null)
    {
      // This AddRef is matched by SubRef in OnConnected or OnConnectedError.
      AddRef();
      mReSocket = new ReConnect();
      mReSocket.BeginConnect(mSocket.mAddress, mSocket.mPort, totaltime, OnConnected, OnConnectedError, OnOffline);
    }
  }

  public void CanReConnect()
  {
    if (!isLoginEnd)
    {
      return;
    }
    if (!isAutoConnect)
    {
      return;
    }
    OnBeginReConnect(0f);
  }

  void OnOffline(System.Net.Sockets.SocketError error)
  {
    // Before login has finished, a drop only matters when the SDK reports an in-game login. With
    // no hint panel the app quits; otherwise the player is sent back to login.
    if (!isLoginEnd)
    {
      if (UniSDKU3DManager.Instance.game_login_state != DallavikLoginState.Login_At_In_Game)
      {
        return;
      }
      if (MainThread.instance == null || MainThread.instance.nguiManager == null || MainThread.instance.nguiManager.hintPanel == null){
        Application.Quit();
        return;
      }
      //被动执行，正常退出。
      ShowOfflineUI("outoff_5", LoginManager.Instance.InGameRefreshLogin);
      return;
    }
    if (!isAutoConnect)
    {
      return;
    }

    // A reconnect starts right away only when LoadingMgr's ListenNum is non-zero. The old socket
    // is closed either way.
    if (Singleton<LoadingMgr>.Instance.ListenNum != 0)
    {
      OnBeginReConnect(0f);  
    }

    if (mSocket != null)
    {
      mSocket.Close();
    }
  }

  public void ConnectToServer(string address, int port, Action onConnected, Action<string, System.Net.Sockets.SocketError> onConnectFail)
  {
    // Any previous socket, reconnect attempt and sequence state are dropped first.
    Release();
    mSocket = new NetCore.SocketClient(address, port, new NetCore.SocketDefaultEvent(onConnected, onConnectFail, OnOffline), 5f);
    mSocket.Connect();
  }

  public bool isReing
  {
    get
    {
      if (mReSocket != null)
      {
        return true;
      }
      return false;
    }
  }

  private static int GetNextSeq()
  {
    // After Release, the first packet gets 1, the next gets 2, and so on.
    s_seq++;
    //seq从1开始，确保每次服务端则是全局从0开始![1, MaxInt]
    return s_seq;
  }

  public void SocketSend(Packet packet)
  {
    // In single mode nothing is sent. Packets that are not ignored are recorded with
    // MessageConfig.AddLastPacket and LoadingMgr.OnListenPacket before sending. Ignored packets
    // still get a sequence number but are sent without being recorded.
    if (!Config.instance.IsSingleMode())
    {
      if (mSocket != null)
      {
        packet.seq = GetNextSeq();
        if (!MessageConfig.isIgnore(packet.module, packet.cmdid))
        {            
          MessageConfig.AddLastPacket(packet);
          Singleton<LoadingMgr>.Instance.OnListenPacket(packet);
          mSocket.SendMessage(packet);

          if (mSocket.State != NetCore.SocketClient.EState.Connected)
          {
            CanReConnect();
          }
        }
        else
        {
          mSocket.SendMessage(packet);
        }        
      }       
      else
      {
        Debuger.LogError("重连:mSocket = null! SocketSend:" + packet.ToString());
      }      
    }
  }

  public void Release()
  {
    //网络释放,关闭网络连接
    if (mSocket != null)
    {
      mSocket.Close();
      mSocket = null;
    }
    if (mReSocket != null)
    {
      mReSocket.Close();
      mReSocket = null;
    }
    // Clearing isLoginEnd makes CanReConnect do nothing and makes OnOffline take its pre-login
    // branch until the flag is set again.
    s_seq = 0;
    this.isLoginEnd = false;
    
    this.last_rec_time = 0;
    this.send_server_seq = 0;
  }

  public NetCore.SocketClient.EState GetConnectionState()
  {
    if (mSocket != null)
    {
      return mSocket.State;
    }
    return NetCore.SocketClient.EState.NotConnect;
  }

  void OnMessage(Packet message)
  {
    ParsePacket(message);
  }

  public void ParsePacket(Packet packet)
  {
  }

    public void Update() {
        // Packets queued in the dispatcher are handled on the calling thread from here, ending up
        // in OnMessage.
        Singleton<NetCore.NetDispatcher>.Instance.UpdateMainThread();
    }

  /// <summary>
  /// Holds one reconnect attempt. On each connect error it retries with a fresh socket while
  /// begin_time's delay is within total_time, then forwards the error. Successful connects and
  /// drops go straight to the callbacks MainNet supplied.
  /// </summary>
  private class ReConnect
  {
    public NetCore.SocketClient socket;
    private string address;
    private int port;
    private PackTool.TimeCheck begin_time;
    private Action Connected;
    private Action<string, System.Net.Sockets.SocketError> Connecterror;
    private Action<System.Net.Sockets.SocketError> Offline;
    private float total_time = 10f;

    public void Close()
    {
      if (socket != null)
      {
        socket.Close();
      }
      socket = null;
    }

    void BeginConnect()
    {
      socket = new NetCore.SocketClient(address, port, new NetCore.SocketDefaultEvent(OnConnected, OnConnectedError, OnOffline), 5f);
      socket.Connect();
    }

    public void BeginConnect(string ip, int p, float totaltime, Action connected, Action<string, System.Net.Sockets.SocketError> connecterror, Action<System.Net.Sockets.SocketError> offline)
    {
      Connected = connected;
      Connecterror = connecterror;
      Offline = offline;
      total_time = totaltime;
      address = ip;
      port = p;
      BeginConnect();
      begin_time = new PackTool.TimeCheck(true);
    }

    void OnConnected()
    {
      Connected();
    }

    void OnConnectedError(string name, System.Net.Sockets.SocketError error)
    {
      if (begin_time.delay <= total_time)
      {
        BeginConnect();
      }
      else
      {
        Connecterror(name, error);
      }
    }

    void OnOffline(System.Net.Sockets.SocketError error)
    {
      Offline(error);
    }
  }
}
