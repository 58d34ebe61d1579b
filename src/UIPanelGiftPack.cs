/*
 * Gift-code redemption panel. It sends the entered code as message (1, 45). When GiftPackAgent
 * reports success, it opens the reward panel with the granted items and then closes itself.
 * InitImp makes this panel the agent's success callback, which replaces any callback set before.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelGiftPack : UIPanelBase {

    public UIButton m_btnExchange;
    public UIButton m_btnClose;
    public UIInput m_iptCode;
    
    protected override void InitImp(MainThread thread, object parms) {
        mainThread = thread;
        isLayerOne = false;
        EventDelegate.Set(m_btnClose.onClick, ClosePanel);
        EventDelegate.Set(m_btnExchange.onClick,onClickExchange);
        NGUIManager.instance.giftPackAgent.receiveGiftPacksSuccess =
                                           onReceiveGiftPacksSuccess;
    }

    void onClickExchange(){
        // An empty code only shows a hint, and nothing is sent.
        if(string.IsNullOrEmpty(m_iptCode.value)){
            NGUIManager.instance.hintPanel.ShowHint(StrUtil.GetStr("请输入有效礼包码"),0);
            return;
        }
        JSONObject jsonObj = new JSONObject();
		jsonObj.put("giftPacksCode", m_iptCode.value);
		Packet msg = new Packet(1, (byte)45,jsonObj);
        // If there is no MainThread, the request is not sent and no message is shown.
        if(MainThread.instance != null){
		    MainThread.instance.net.SocketSend(msg);
        }
    }

    void onReceiveGiftPacksSuccess(JSONArray jsonArray){
        List<string> str = new List<string>();
        for(int i = 0;i < jsonArray.Count();i++){
            JSONObject receiveObject = jsonArray.getJSONObject(i);
            int id = receiveObject.getInt("id");
            int num = receiveObject.getInt("nums");
            // Each item becomes "id|count"; for example, id 1001 with 3 units becomes "1001|3".
            // The list of these strings is passed to the reward panel.
            string temp = id+"|"+num;
            str.Add(temp);
        }
        MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), str , false);
        // The panel closes only after the reward panel has been opened.
        ClosePanel();
    }
    
    public override void UpdatePanel(object parms) {
        
    }
}
