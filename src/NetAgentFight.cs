/*
 * Registers a handler for network message 1/15. On receipt, the handler copies 26 numeric values
 * from the packet's content object into a new ComAttribute.
 */
using UnityEngine;

using NetCore;
using CE;

public class NetAgentFight
{
	public static NetAgentFight instance;
	
	public static void Init()
	{
		instance = new NetAgentFight();
		Singleton<NetDispatcher>.Instance.registerMessage(1,15,ReceiveAttribute);
	}

	static void ReceiveAttribute(Packet packet)
	{
	    JSONObject jsonContent = packet.jsonObj.getJSONObject("content");
		//设置属性
	    ComAttribute attribute = new ComAttribute();
        // Index i picks both the attribute slot and its JSON key in ComAttribute.code, so code
        // must hold at least 26 keys.
        for (int i = 0; i < 26; i++)
        {
            attribute.SetAttribute(i, (float)jsonContent.getDouble(ComAttribute.code[i]));
        }
	}
}
