/*
 * Registers a handler for network message (1, 45), but only if the dispatcher already exists. Each
 * reply to that message becomes either a call to receiveGiftPacksSuccess with the granted items or
 * an on-screen hint. The gift-pack panel sets the callback; if no callback is set, a successful
 * reply is dropped.
 */
using UnityEngine;
using System;

public class GiftPackAgent {
    public delegate void ReceiveGiftPacksCallBack(JSONArray jsonArray);

    public GiftPackAgent(){
        // If the dispatcher has not been created yet, no handler is registered and replies to this
        // message are never received.
        if(Singleton<NetCore.NetDispatcher>.Instance != null){
            Singleton<NetCore.NetDispatcher>.Instance.registerMessage(
                1, 
                    45, 
                        onReceiveGiftPacks);
        }
    }

    #region callback functions
    public ReceiveGiftPacksCallBack receiveGiftPacksSuccess { get; set; }

    #endregion

    #region 接收服务器消息包

    /**
    *接受礼包信息
    */
    void onReceiveGiftPacks(Packet packet){
        
        int code = packet.jsonObj.getInt("code");

        // A reply with a nonzero code, or an empty object, is ignored without any message.
        if(packet.jsonObj.Count() > 0 && code == 0){
            JSONObject json = packet.jsonObj.getJSONObject("content");
            if(json.getBoolean("success")){
                JSONArray jsonArray = json.getJSONArray("items");
                if(receiveGiftPacksSuccess != null){
                    receiveGiftPacksSuccess(jsonArray);
                }
            }else{
                string  notice = json.getString("notice");
                // When the server sends no notice, a local error text is shown instead.
                if(string.IsNullOrEmpty(notice)) {
                    NGUIManager.instance.hintPanel.ShowHint(
                        StrUtil.GetStr("礼包码有误"),0);
                }else{
                    NGUIManager.instance.hintPanel.ShowHint(notice,0);
                }
            }
        }
    }
    #endregion
}
