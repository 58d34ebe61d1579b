/*
 * Registers three network message handlers and forwards each notice packet with a code of 0 to the
 * hint panel. One handler adds a game notice from the packet's content, one sets the server
 * notice, and one shuts the server notice down; packets with any other code are ignored.
 */
using UnityEngine;
using NetCore;

public class UIHintAgent 
{
    /// <summary>
    /// Registration happens in the constructor, so handlers are live as soon as an instance is
    /// created.
    /// </summary>
    public UIHintAgent()
    {
        Singleton<NetDispatcher>.Instance.registerMessage(-1, 22, ReceiveGameNotice);
        Singleton<NetDispatcher>.Instance.registerMessage(-2, 22, ReceiveServerNotice);
        Singleton<NetDispatcher>.Instance.registerMessage(-3, 22, ReceiveCloseServerNotice);
    }

    private void ReceiveGameNotice(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            // The content object goes on to AddGameNotice, which may cache it as a repeating
            // notice.
            MainThread.instance.nguiManager.hintPanel.AddGameNotice(content);
        }
    }

    private void ReceiveServerNotice(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            MainThread.instance.nguiManager.hintPanel.SetServerNotice(content);
        }
    }

    private void ReceiveCloseServerNotice(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            // No content is read; only the code decides whether the server notice is shut down.
            MainThread.instance.nguiManager.hintPanel.ShutdownServerNotice();
        }
    }
}
