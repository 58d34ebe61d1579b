/*
 * Handles the server side of role creation: it asks for a faction recommendation and sends the
 * create-role request with the chosen name and hero. The constructor registers the reply handlers
 * with NetDispatcher under the same message IDs the send methods use, (25,2) and (4,2).
 * SendCreateSummoner stores the name and role before sending because the reply handler reads only
 * code and success and builds the local summoner from those stored values. On failure it calls
 * ResetUIPanel, which the panel points at its own SetUIActive, so the panel's controls come back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetCore;
using NtUniSdk.Unity3d;

public class UISelectPlayerAgent
{
    private int m_selectFaction = 0;
    private string m_playerName = string.Empty;
    private string m_playerRoleID = string.Empty;
    public UISelectPlayerScene m_selectPlayerScene;
    public Action<bool> ResetUIPanel;

    public UISelectPlayerAgent()
    {
        m_selectFaction = 0;
        NetDispatcher.Instance.registerMessage(25, 2, new NetDispatcher.OnMessage(ReceiveFactionRecommend));
        NetDispatcher.Instance.registerMessage(4, 2, new NetDispatcher.OnMessage(ReceiveCreateSummonerResult));
    }

    public void SendCreateSummoner(string name, string roleID)
    {
        m_playerName = name;
        m_playerRoleID = roleID;
        // Requests the scene reward for the current map level just before the create-role packet
        // goes out.
        NetMap.SendReqSceneReward(LevelLogicManage.instance.GetMapLevelInfo().levelId);
        Dictionary<string, object> info = new Dictionary<string, object>();
        info.Add("name", name);
        // camp is sent as 1 whatever value ReceiveFactionRecommend stored.
        info.Add("camp", 1);
        info.Add("currentHeroId", roleID);
        Packet packet = new Packet(4, (byte)2, new JSONObject(info));
        MainThread.instance.net.SocketSend(packet);
    }

    public void ReceiveCreateSummonerResult(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        JSONObject json = packet.jsonObj.getJSONObject("content");
        // A nonzero code, or code 0 with success false, resets the panel so the player can retry.
        if (code == 0)
        {
            bool success = json.getBoolean("success");
            if (success)
            {
                SdkU3d.setPropStr("USERINFO_NAME", m_playerName); // 用于渠道统计宏
                // The local faction is set directly here rather than read from the reply content.
                GameData.instance.summoner.SetFaction(SummonerData.FactionType.Noxus);
                GameData.instance.summoner.SetUserName(m_playerName);
                // The chosen hero is unlocked and becomes the sole battle-list entry, the selected
                // role and firstHeroId.
                GameData.instance.summoner.UnLockHero(m_playerRoleID, true);
                List<string> heroList = new List<string>();
                heroList.Add(m_playerRoleID);
                GameData.instance.summoner.SetBattleList(heroList);
                GameData.instance.summoner.SelectRole(m_playerRoleID);
                
                GameData.instance.summoner.firstHeroId = m_playerRoleID;
                GameData.instance.summoner.battleRecord.UpdateRecord("100000", 3, 1, 0, 0, false);
                UniSDKU3DManager.Instance.UpdateUserInfo(LMSdkChannelConst.USERINFO_DATATYPE_create_role);
                UniSDKU3DManager.Instance.UpdateUserInfo(LMSdkChannelConst.USERINFO_DATATYPE_normal_user_data);
                // Lifts the pause that the panel's InitImp set, before ChangeZhucheng moves on.
                if (MainTime.instance.IsGamePause())
                {
                    MainTime.instance.ResumeGamePause();
                }
                MainThread.instance.ChangeZhucheng(null);
            }
            else if (ResetUIPanel != null)
            {
                ResetUIPanel(true);
            }
        }
        else
        {
            Debuger.LogError("服务器：创建角色失败！");
            if (ResetUIPanel != null)
            {
                ResetUIPanel(true);
            }
        }
    }

    public void SendFactionRecommend()
    {
        Packet packet = new Packet(25, (byte)2, new JSONObject());
        MainThread.instance.net.SocketSend(packet);
    }

    public void ReceiveFactionRecommend(Packet packet)
    {
        int code = packet.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject json = packet.jsonObj.getJSONObject("content");
            m_selectFaction = json.getInt("camp");
            // Whatever camp the server recommends, the stored faction ends up as 1.
            if (m_selectFaction != 1)
            {
                m_selectFaction = 1;
            }
        }
    }

    /// <summary>
    /// Checks a name in order (empty, length, character pattern, shielded words) and returns false
    /// at the first failure; every failure except length shows a hint from this method.
    /// </summary>
    public static bool CheckRandomName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            ClientCodeMessage.DefaultHint("Faction_00");
            return false;
        }
        if (StringUtils.CheckPlayerNameLength(name) == false)
        {
            return false;
        }
        if(StringUtils.CheckNameStringMatch(name) == false)
        {
            ClientCodeMessage.DefaultHint("Faction_03");
            return false;
        }
        if (UIShieldFontConfig.CanTextBeShield(name,ShiledFontType.NickName))
        {
            ClientCodeMessage.DefaultHint("Faction_01");
            return false;
        }
        return true;
    }
}
