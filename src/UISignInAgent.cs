/*
 * Keeps the client's sign-in state in step with the server. It requests the month data and parses
 * the reply into ableGetPrize, loginCount and dateMonth. It also sends a claim request and reports
 * the outcome back to the tile that asked. The panel and the tiles read these fields directly.
 */
using UnityEngine;

public class UISignInAgent
{

    #region property && field
    public UISignInPanel signInPanel;
    public int dateMonth;
    /// <summary>
    /// Static, so the panel and the reward tiles read and update the same count.
    /// </summary>
    public static int loginCount = 0;

    public bool ableGetPrize = true;//是否能够领取财富
    
    private UISignInRewardData signInData;

    #endregion


    public UISignInAgent()
    {
        RegediterMessage(2, ReceiveResult);
        RegediterMessage(-2, ReceiveMonthInitData);
        // The reply to SendMonthDataRequest (command 3) is parsed by the same method as the -2
        // message.
        RegediterMessage(3, ReceiveMonthDataResult);
    }

    private static void RegediterMessage(int cmdid, NetCore.NetDispatcher.OnMessage fun)
    {
        NetCore.NetDispatcher.RegisterMessage(cmdid, (int)System.MacroDefine.ModuleDefine.MODULE_SIGNIN, fun);
    }


	public void InitPanel(UISignInPanel signInPanel)
    {
        this.signInPanel = signInPanel;
    }

    public void SendMonthDataRequest(object p)
    {
        MainThread.instance.net.SocketSend(new Packet(3, (int)System.MacroDefine.ModuleDefine.MODULE_SIGNIN, null));
    }

    public void ReceiveMonthDataResult(Packet packet)
    {
        ReceiveMonthInitData(packet);
    }

    public void ReceiveMonthInitData(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0)
        {
            return;
        }
        var content = packet.jsonObj.getJSONObject("content");
        ableGetPrize = content.getBoolean("ableGetUnSeqPrize");
        loginCount = content.getInt("unSeqLoginCount");

        // lastLoginTime is milliseconds from 1970-01-01, converted from UTC to local time, and
        // only the month is kept. For example, 86400000 gives January 2 and month 1.
        long l = content.getLong("lastLoginTime");
        System.DateTime dt = new System.DateTime(1970, 1, 1);
        dt = dt.AddMilliseconds(l);
        dt = System.TimeZone.CurrentTimeZone.ToLocalTime(dt);
        dateMonth = dt.Month;
    }

    public void sendInfms(UISignInRewardData signInData)
    {
        MainThread.instance.net.SocketSend(new Packet(2, (int)System.MacroDefine.ModuleDefine.MODULE_SIGNIN, null));
        // The tile is remembered so ReceiveResult can hand the outcome back to it.
        this.signInData = signInData;
    }

    public void ReceiveResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code != 0)
        {
            return;
        }
        var content = packet.jsonObj.getJSONObject("content");

        bool vipDouble = content.getBoolean("vipdouble");

        int result = content.getInt("result");

        // A result of -1 means the claim failed. Any other value passes the VIP double flag to the
        // stored tile.
        if (result == -1)
            MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("领取失败!"), 0);
        else
            signInData.ReceiveResult(vipDouble);
    }
}
