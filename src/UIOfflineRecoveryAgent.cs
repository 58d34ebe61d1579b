/*
 * Handles the offline recovery network traffic in module 40. Command 8 fetches how many recoveries
 * remain for each type, and command 9 performs a recovery. Each reply is turned into
 * OfflineRecoveryData objects built from the local OutReturnProcess config. Replies reach the
 * panel only while one is registered through InitPanel, which UIOfflineRecovery does on init and
 * undoes on dispose.
 */
using NetCore;
using System.Collections.Generic;

/// <summary>
/// 离线回收代理
/// </summary>
public class UIOfflineRecoveryAgent
{
    private UIOfflineRecovery offlineRecovery;

    public UIOfflineRecoveryAgent()
    {
        //回收列表
        AddSocketListener(8, PanelDataResult);
        //回收（单个或一键全部），type：1代表钻石回收，2代表金币回收
        AddSocketListener(9, OffLineRewardResult);
    }

    public void InitPanel(UIOfflineRecovery offlineRecovery)
    {
        this.offlineRecovery = offlineRecovery;
    }

    #region 注册网络监听
    /// <summary>
    /// 增加对应Socket监听
    /// </summary>
    /// <param name="cmdId">网络协议号</param>
    /// <param name="msgCallback">通用回调</param>
    public void AddSocketListener(int cmdId, NetDispatcher.OnMessage msgCallback)
    {
        NetDispatcher.RegisterMessage(cmdId, 40, msgCallback);
    }
    #endregion

    #region Message处理相关
    public void PanelDataRequest()
    {
        // The list request carries no body.
        MainThread.instance.net.SocketSend(new Packet(8, 40, null));
    }

    public void PanelDataResult(Packet packet)
    {
        JSONObject json = packet.jsonObj;

        int code = json.getInt("code");
        if (code == 0)
        {
            JSONObject jsonContent = json.getJSONObject("content");
            JSONObject jsonReturnMap = jsonContent.getJSONObject("returnMap");
            List<OfflineRecoveryData> offlineRecoveryDataList = new List<OfflineRecoveryData>();

            // The list follows the local config table, not the server map. A configured type
            // missing from returnMap is logged and left out, and server types with no local config
            // are never read.
            foreach (UIOffineRecoveryConfig uiOffineRecoveryConfig in UIOffineRecoveryConfigLoad.offlineRecoveryConfigDic.Values)
            {
                if (jsonReturnMap.has(uiOffineRecoveryConfig.typeId.ToString()))
                {
                    // The server value is stored as the remaining count, and the obtained count
                    // starts at 0.
                    offlineRecoveryDataList.Add(new OfflineRecoveryData(uiOffineRecoveryConfig.typeId, jsonReturnMap.getInt(uiOffineRecoveryConfig.typeId.ToString()), 0));
                }
                else
                {
                    Debuger.LogError("前后端表不一致,后端OutReturnProcess表不存在type:" + uiOffineRecoveryConfig.typeId);
                }
            }

            if (offlineRecovery != null)
            {
                offlineRecovery.SetList(offlineRecoveryDataList);
            }
        }
    }

    public void OffLineRewardRequest(int id, int type)
    {
        JSONObject jsonObj = new JSONObject();
        // id is a config typeId for a single row, or -1 for all rows.
        jsonObj.put("id", id);
        jsonObj.put("type", type);
        MainThread.instance.net.SocketSend(new Packet(9, 40, jsonObj));
    }

    public void OffLineRewardResult(Packet packet)
    {
        JSONObject json = packet.jsonObj;

        int code = json.getInt("code");
        if (code == 0)
        {
            JSONObject jsonContent = json.getJSONObject("content");
            JSONObject jsonReturn = jsonContent.getJSONObject("returnMap");

            Dictionary<int, OfflineRecoveryData> offlineRecoveryDic = new Dictionary<int, OfflineRecoveryData>();

            List<string> getItemStrList = new List<string>();
            foreach (UIOffineRecoveryConfig uiOffineRecoveryConfig in UIOffineRecoveryConfigLoad.offlineRecoveryConfigDic.Values)
            {
                if (jsonReturn.has(uiOffineRecoveryConfig.typeId.ToString()))
                {
                    // Here the server value is how many recoveries were just done, so the
                    // remaining count is set to 0 and the obtained count holds the value.
                    OfflineRecoveryData offlineRecoveryData = new OfflineRecoveryData(uiOffineRecoveryConfig.typeId, 0, jsonReturn.getInt(uiOffineRecoveryConfig.typeId.ToString()));
                    offlineRecoveryDic.Add(uiOffineRecoveryConfig.typeId, offlineRecoveryData);

                    foreach (RewardData.ItemData itemData in offlineRecoveryData.rewardDataList)
                    {
                        // Each reward entry becomes an id|count string scaled by the count
                        // obtained; 5 of an item recovered 3 times gives a count of 15.
                        getItemStrList.Add(itemData.itemId + "|" + (itemData.itemCnt * offlineRecoveryData.haveGetNum));
                    }
                }
            }

            if (offlineRecovery != null)
            {
                offlineRecovery.UpdateList(offlineRecoveryDic);
            }

            // The reward popup opens only when exactly one type came back; a reply covering
            // several types shows no popup.
            if (offlineRecoveryDic.Count == 1)
            {
                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), getItemStrList);
            }
        }
    }
    #endregion
}

public class OfflineRecoveryData
{
    public UIOffineRecoveryConfig recoveryConfig;
    public int lastBackNum;
    public int haveGetNum;
    public List<RewardData.ItemData> rewardDataList = new List<RewardData.ItemData>();

    /// <summary>
    /// Looks up the config and the reward list by id. Both come from UIOffineRecoveryConfigLoad and
    /// are null for an id the table lacks.
    /// </summary>
    public OfflineRecoveryData(int id, int lastBackNum, int haveGetNum)
    {
        recoveryConfig = UIOffineRecoveryConfigLoad.Get(id);
        rewardDataList = UIOffineRecoveryConfigLoad.GetShowRewardIdList(id);
        this.lastBackNum = lastBackNum;
        this.haveGetNum = haveGetNum;
    }
}
