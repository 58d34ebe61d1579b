/*
 * Sends equipment upgrade, strengthen, decompose, forward, recast and awaken requests and applies
 * the server's replies. The constructor registers a handler for each command id. Each send builds
 * a JSON body and sends a Packet with that id and 6. Each handler checks for code 0, looks up the
 * Equip by the returned equipId, changes it and refreshes the panel involved, usually followed by
 * CheckTabFlagPrompt. Most replies carry their own equipId, so only the one-key upgrade keeps
 * request state, in nowRoleData. Forward and recast replies use forwardAgent and awaken replies
 * use awakenAgent, so those must be set before such replies arrive.
 */
using UnityEngine;
using System.Collections.Generic;
public class UpgradeNetMessge : Singleton<UpgradeNetMessge>
{

    Equip nowEquip;
    RoleData nowRoleData;
    /// <summary>
    /// Filled with the items sent by AllEquipUpgradeToMax and cleared at the start of each such
    /// call.
    /// </summary>
    List<Equip> nowEquipList = new List<Equip>();	//一键满级用

    /// <summary>
    /// Public, and also set through InitForwardAgent and InitAwakenAgent below.
    /// </summary>
    public UIEquipForwardAgent forwardAgent;
    public UIEquipAwakenAgent awakenAgent;

    public UpgradeNetMessge()
    {
        // Single-step (6) and to-max (7) upgrade replies share one handler, which just applies the
        // level the server returns.
        RegediterMessage(6, ReceiveUpgrade);
        RegediterMessage(7, ReceiveUpgrade);
        RegediterMessage(10, ReceiveOnceUpgrade);
        RegediterMessage(11, ReceiveStrengthResult);
        RegediterMessage(4, ReceiveDecompositionResult);
        RegediterMessage(14, ReceiveForwardResult);
        RegediterMessage(21, RecastForwardResult);
        //进阶相关
        RegediterMessage(15, ReceiveWakeOnceResult);
        RegediterMessage(16, ReceiveWakeTenResult);
        RegediterMessage(17, ReceiveWakeLevelUpResult);
        RegediterMessage(18, ReceiveWakeReplResult);
        // This handler forwards to ReceiveWakeLevelUpResult, since both replies are read the same
        // way.
        RegediterMessage(19, ReceiveWakeLevelUpToMaxResult);
    }

    static void RegediterMessage(int cmdid, NetCore.NetDispatcher.OnMessage fun)
    {
        NetCore.NetDispatcher.RegisterMessage(cmdid, 6, fun);
    }

    //单个装备升级
    public void EquipUpgradeToNext(Equip equip)
    {
        // No request state is kept; ReceiveUpgrade finds the item through the equipId in the
        // reply.
        JSONObject json = new JSONObject();
        json.put("equipId", equip.equipid);
        MainThread.instance.net.SocketSend(new Packet(6, 6, json));
    }

    public void EquipUpgradeToMax(Equip equip)
    {
        JSONObject json = new JSONObject();
        json.put("equipId", equip.equipid);
        MainThread.instance.net.SocketSend(new Packet(7, 6, json));
    }

    //全部升级 x 可替换为满级
    public void AllEquipUpgradeToMax(RoleData roleData, Dictionary<int, Equip> m_slotsEquip)
    {
        // Clearing first limits nowEquipList to this request's items; nowRoleData tells
        // ReceiveOnceUpgrade whose items the reply updates.
        nowEquipList.Clear();
        nowRoleData = roleData;
        JSONArray json = new JSONArray();
        // Only ids are sent, in the dictionary's enumeration order; e.g. slots {1: id 101, 3: id
        // 205} send {"equipIds":[101,205]}. An empty dictionary sends an empty array.
        foreach(KeyValuePair<int,Equip> item in m_slotsEquip)
        {
            json.put(item.Value.equipid);
            nowEquipList.Add(item.Value);
        }
        JSONObject json1 = new JSONObject();
        json1.put("equipIds", json);
        MainThread.instance.net.SocketSend(new Packet(10, 6, json1));
    }

    /// <summary>
    /// Sets the stored item to the returned level and passes that level to the upgrade panel.
    /// </summary>
    public void ReceiveUpgrade(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            int id = content.getInt("equipId");
            int level = content.getInt("level");
            string itemid = content.getString("id");
            int star = content.getInt("star");
            Equip equip = GameData.instance.summoner.equip.GetEquip(id);
            equip.SetLevel(level);
            UIHeroInfoEquipUpgrade.instance.UpgradeSuccess(level);
            MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
        }
    }

    /// <summary>
    /// Hands the whole content array to the hero's upgrade agent. Then, unless a guide is already
    /// running, it looks for a tutorial to start.
    /// </summary>
    public void ReceiveOnceUpgrade(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONArray content = packet.jsonObj.getJSONArray("content");
            nowRoleData.equipAgent.m_upgradeAgentNew.SetUpgradeData(content);
            MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
            if(UIGuideMgr.IsGuidePlaying == false)
            {
                Dictionary<int, Equip> equipDic = nowRoleData.equipAgent.GetSlotEquips();
                if(equipDic.Count > 0)
                {
                    // Slots are checked in dictionary order, and the loop stops at the first item
                    // that starts a guide, so at most one guide starts. For each item the forward
                    // guide 13005 is tested before the awaken guide 13003, so an item meeting both
                    // conditions starts 13005.
                    foreach(KeyValuePair<int,Equip> item in equipDic)
                    {
                        if(SystemManager.IsModuleOpened(SystemManager.SystemEnum.equipAdvanced)
                            &&ItemQualityLoad.GetQualityIDByItemId((string)item.Value.itemid) >= UIEquipForwardConfigLoad.needMinQuality
                            && item.Value.level >= UIEquipForwardConfigLoad.needMinLevel
                            && item.Value.star >= UIEquipForwardConfigLoad.needMinStar
                            && UIGuideCheckFinish.IsUnfinishGuide("13005"))
                        {
                            // The slot key minus 1 selects the detail entry; e.g. slot 3 shows
                            // entry 2.
                            UIHeroInfoEquipRight.instance.ShowItemDetail(item.Key - 1);
                            UIGuideMgr.PlayGuideImmidiately("13005", null);
                            
                            break;
                        }
                        else if(SystemManager.IsModuleOpened(SystemManager.SystemEnum.EquipAwaken)
                            && ItemQualityLoad.GetQualityIDByItemId((string)item.Value.itemid) >= UIEquipAwakenConfigValueLoad.configValue.continuousAwakenEndQuality
                            && item.Value.level >= UIEquipAwakenConfigValueLoad.configValue.AwakenLevelLimit[0]
                            && UIGuideCheckFinish.IsUnfinishGuide("13003"))
                        {
                            UIHeroInfoEquipRight.instance.ShowItemDetail(item.Key - 1);
                            UIGuideMgr.PlayGuideImmidiately("13003", null);
                            break;
                        }
                    }
                }
            }

        }
    }

    //装备强化请求
    public void SendStrengthRequest(Equip equip,List<int> dissEquipIds)
    {
        // Sends the target item and the dissEquipIds list as an array in list order; an empty list
        // sends an empty array.
        JSONObject json = new JSONObject();
        json.put("equipId", equip.equipid);
        JSONArray jsonArray = new JSONArray();
        foreach (int equipId in dissEquipIds) {
            jsonArray.put(equipId);
        }
        json.put("dissEquipIds", jsonArray);
        MainThread.instance.net.SocketSend(new Packet(11, 6, json));
    }

    //强化结果
    public void ReceiveStrengthResult(Packet packet)
    {
        // A code 0 reply with success false shows the failure hint and changes nothing.
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = packet.jsonObj.getJSONObject("content");
            bool result = content.getBoolean("success");
            if (result)
            {
                int equipId=content.getInt("equipId");
                // The reply's id arrives as an int and is turned into a string for the Equip
                // constructor.
                string id=content.getInt("id").ToString();
                int level=content.getInt("level");
                int star = content.getInt("star");
                int forwardType = content.getInt("forwardType");
                int forwardLevel = content.getInt("forwardLevel");
                Equip equip = GameData.instance.summoner.equip.GetEquip(equipId);
                // Only the star is written to the stored item. The tip panel gets a separate Equip
                // built from all returned fields, including both awaken data objects.
                equip.SetStar(star);
                UIEquipStrengthTip.instance.SuccessRefresh(new Equip(equipId,id,level,star,forwardType,forwardLevel,content.getJSONObject("wakeCurr"),content.getJSONObject("wakeMap")));
                MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
                // The strength tip is checked only for an item that some hero wears.
                if (equip.roleData != null)
                {
                    MainThread.instance.nguiManager.strengthTipAgent.CheckIsOpenTip(equip.roleData);
                }
            }
            else {
                UIEquipStrengthTip.instance.FailRefresh();
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("非常抱歉，强化失败"),0);
            }

        }
    }

    //装备分解请求
    public void SendDecompositionRequest(List<int> equipList)
    {
        JSONObject json = new JSONObject();
        JSONArray jsonArray = new JSONArray();
        foreach (int id in equipList) {
            jsonArray.put(id);
        }
        json.put("equipIds", jsonArray);
        MainThread.instance.net.SocketSend(new Packet(4, 6, json));
    }

    //分解结果
    public void ReceiveDecompositionResult(Packet packet)
    {
        // The reply content is not read; on code 0 the decompose manager handles the result
        // itself.
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            UIEquipWillDecompItemManager.instance.SuccessDecomposition();
            MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();

        }
    }


    //装备进阶接收消息
    public void InitForwardAgent(UIEquipForwardAgent forwardAgent)
    {
        // Must run before a forward or recast reply arrives, since both handlers call
        // forwardAgent.
        this.forwardAgent = forwardAgent;
    }
    /// <summary>
    /// forwardType is sent as "type"; the reply is applied by ReceiveForwardResult.
    /// </summary>
    public void SendForwardRequest(Equip equip,int forwardType)
    {
        JSONObject json = new JSONObject();
        json.put("equipId", equip.equipid);
        json.put("type", forwardType);
        MainThread.instance.net.SocketSend(new Packet(14, 6, json));
    }

    /// <summary>
    /// A success reply applies the returned forward type and level and refreshes with true; a
    /// failed one only shows a hint.
    /// </summary>
    public void ReceiveForwardResult(Packet packet)
    {

        JSONObject json = packet.jsonObj;

        int code = json.getInt("code");
        if (code == 0)
        {
            JSONObject content = json.getJSONObject("content");
            bool result = content.getBoolean("success");
            if (result)
            {
                int equipId = content.getInt("equipId");
                string id = content.getInt("id").ToString();
                int level = content.getInt("level");
                int star = content.getInt("star");
                int forwardType = content.getInt("forwardType");
                int forwardLevel = content.getInt("forwardLevel");
                Equip equip = GameData.instance.summoner.equip.GetEquip(equipId);
                equip.SetForward(forwardType, forwardLevel);
                forwardAgent.RefreshData(equip,true);
               
                MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
            }
            else
            {
                MainThread.instance.nguiManager.hintPanel.ShowHint(StrUtil.GetStr("非常抱歉，进阶失败"),0);
            }
        }
    }


    //洗练

    public void RecastForwardRequest(int equipId)
    {
        JSONObject json = new JSONObject();
        json.put("equipId", equipId);
        MainThread.instance.net.SocketSend(new Packet(21, 6, json));
    }

    /// <summary>
    /// Unlike the forward reply, there is no success flag here: code 0 always applies the new
    /// forward values, and the panel is refreshed with false.
    /// </summary>
    public void RecastForwardResult(Packet packet)
    {
        JSONObject json = packet.jsonObj;
        int code = json.getInt("code");
        if (code == 0)
        {
            JSONObject content = json.getJSONObject("content");
            int equipId = content.getInt("equipId");
            string id = content.getInt("id").ToString();
            int level = content.getInt("level");
            int star = content.getInt("star");
            int forwardType = content.getInt("forwardType");
            int forwardLevel = content.getInt("forwardLevel");
            Equip equip = GameData.instance.summoner.equip.GetEquip(equipId);
            equip.SetForward(forwardType, forwardLevel);
            forwardAgent.RefreshData(equip,false);
          
            MainThread.instance.nguiManager.heroInfoAgent.CheckTabFlagPrompt();
        }
    }


    //装备进阶
    public void InitAwakenAgent(UIEquipAwakenAgent awakenAgent)
    {
        // Needed before any awaken reply arrives, as those handlers call awakenAgent.
        this.awakenAgent = awakenAgent;
    }

    public void SendWakeOnceRequest(int equipId)
    {
        JSONObject json = new JSONObject();
        json.put("equipId", equipId);
        MainThread.instance.net.SocketSend(new Packet(15, 6, json));
    }

    /// <summary>
    /// Reads the item id and the current awaken data from the equipVO object inside content, and
    /// stores that data on the item.
    /// </summary>
    public void ReceiveWakeOnceResult(Packet packet)
    {
        JSONObject json = packet.jsonObj;
        int code = json.getInt("code");
        if (code == 0)
        {
            JSONObject content = json.getJSONObject("content");
            JSONObject equipInfo = content.getJSONObject("equipVO");
            JSONObject wakeCurr = equipInfo.getJSONObject("wakeCurr");
            int equipId = equipInfo.getInt("equipId");
            Equip equip = GameData.instance.summoner.equip.GetEquip(equipId);
            equip.SetNewAwakenData(wakeCurr);
            awakenAgent.DealAwakenResult(equip);
        }
    }

    /// <summary>
    /// Same body as the single awaken request; only the command id differs.
    /// </summary>
    public void SendWakeTenRequest(int equipId)
    {
        JSONObject json = new JSONObject();
        json.put("equipId", equipId);
        MainThread.instance.net.SocketSend(new Packet(16, 6, json));
    }

    /// <summary>
    /// Reads count, then hands the same packet to ReceiveWakeOnceResult, which does the code check
    /// and applies the awaken data once.
    /// </summary>
    public void ReceiveWakeTenResult(Packet packet)
    {
        JSONObject json = packet.jsonObj;
        JSONObject content = json.getJSONObject("content");
        int resultStarCount = content.getInt("count");
        ReceiveWakeOnceResult(packet);    //新的进阶只需要刷新一次
    }

    public void SendWakeLevelUpRequest(int equipId, int wakeId)
    {
        JSONObject json = new JSONObject();
        json.put("equipId", equipId);
        json.put("wakeId", wakeId);
        MainThread.instance.net.SocketSend(new Packet(17, 6, json));
    }

    /// <summary>
    /// The level and wakeId come from content, and the item id from its nested equipVO.
    /// </summary>
    public void ReceiveWakeLevelUpResult(Packet packet)
    {
        JSONObject json = packet.jsonObj;
        int code = json.getInt("code");
        if (code == 0)
        {
            JSONObject content = json.getJSONObject("content");
            JSONObject equipInfo = content.getJSONObject("equipVO");
            int equipId = equipInfo.getInt("equipId");
            Equip equip = GameData.instance.summoner.equip.GetEquip(equipId);
            equip.EquipAwakenDataUpLevel(content.getInt("level"), content.getInt("wakeId"));
            awakenAgent.DealLevelUpResult(equip);
        }
    }

    /// <summary>
    /// Same body as SendWakeLevelUpRequest but sent under id 19, whose reply shares that request's
    /// handler.
    /// </summary>
    public void SendWakeLevelUpToMaxRequest(int equipId,int wakeId)
    {
        JSONObject json = new JSONObject();
        json.put("equipId", equipId);
        json.put("wakeId", wakeId);
        MainThread.instance.net.SocketSend(new Packet(19, 6, json));
    }

    public void ReceiveWakeLevelUpToMaxResult(Packet packet)
    {
        ReceiveWakeLevelUpResult(packet);
    }

    /// <summary>
    /// Sends the item and the wakeId of the awaken entry; the reply is applied by
    /// ReceiveWakeReplResult.
    /// </summary>
    public void SendWakeReplRequest(int equipId, int wakeId)
    {
        JSONObject json = new JSONObject();
        json.put("equipId", equipId);
        json.put("wakeId", wakeId);
        MainThread.instance.net.SocketSend(new Packet(18, 6, json));
    }

    /// <summary>
    /// SetEquipAwakenDataDic reports whether wakeRepl added an entry or replaced one, and that flag
    /// goes to the panel along with the same data.
    /// </summary>
    public void ReceiveWakeReplResult(Packet packet)
    {
        JSONObject json = packet.jsonObj;
        int code = json.getInt("code");
        if (code == 0)
        {
            JSONObject content = json.getJSONObject("content");
            JSONObject equipInfo = content.getJSONObject("equipVO");

            int equipId = equipInfo.getInt("equipId");
            Equip equip = GameData.instance.summoner.equip.GetEquip(equipId);
            bool isNewRepl = equip.SetEquipAwakenDataDic(content.getJSONObject("wakeRepl"));      //返回的数据可能是新的条目，也可能是替换旧条目
            awakenAgent.DealChangeResult(equip, content.getJSONObject("wakeRepl"),isNewRepl);
        }
    }
}
