/// <summary>
/// Sends item sell requests and hands the server's reply to the registered panel. The constructor
/// registers ReceiveSellResult for the reply, and RequestSellGoods sends the item id and count as
/// JSON. A reply whose code is not 0 is ignored; otherwise its boolean content goes to
/// goodPanel.sellConfirmBos, so InitGoodPanel must run before a reply arrives.
/// </summary>
public class UIWuPingInfmsAgent
{
	public UIWuPingInfmsPanel goodPanel;

	public UIWuPingInfmsAgent()
	{
		UIWuPingInfmsAgent.RegediterMessage(3, new NetCore.NetDispatcher.OnMessage(this.ReceiveSellResult));
	}

	private static void RegediterMessage(int cmdid, NetCore.NetDispatcher.OnMessage fun)
	{
		NetCore.NetDispatcher.RegisterMessage(cmdid, 6, fun);
	}

	public void InitGoodPanel(UIWuPingInfmsPanel panel)
	{
		this.goodPanel = panel;
	}

	public void RequestSellGoods(string id, int num)
	{
		JSONObject jSONObject = new JSONObject();
		jSONObject.put("itemId", id);
		jSONObject.put("itemNum", num);
		MainThread.instance.net.SocketSend(new Packet(3, 6, jSONObject));
	}

	public void ReceiveSellResult(Packet packet)
	{
		JSONObject jSONObject = packet.jsonObj;
		int @int = jSONObject.getInt("code");
		if (@int != 0)
		{
			return;
		}
		bool @boolean = jSONObject.getBoolean("content");
		this.goodPanel.sellConfirmBos.ReceiveSellResult(@boolean);
	}
}
