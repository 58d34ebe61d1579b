/*
 * Receives the server's replies to GM commands and applies their effects on the client. The
 * constructor registers ParseGMMessage with NetDispatcher for message 1/12. For each reply with
 * code 0, the content's reqString and optional object go to ParseResult, which picks the effect by
 * that string. A reply with any other code, or a request string with no case, changes nothing.
 */
using NetCore;          // 网络模块服务接口
using UnityEngine;

public class GMCMDAgent
{

    /// <summary>
    /// Set by a fightWithId reply. When parsing yields null, no level is loaded.
    /// </summary>
    public SummonerData m_pvpTestData    /* 测试用, PVP数据模拟 */;

    public GMCMDAgent()
    {
        NetDispatcher.RegisterMessage(1, 12, ParseGMMessage);
    }

    private void ParseGMMessage(Packet message)
    {
        int code = message.jsonObj.getInt("code");
        if (code == 0)
        {
            JSONObject content = message.jsonObj.getJSONObject("content");
            bool result = content.getBoolean("result");
            string req = content.getString("reqString");
            object obj = null;
            if (content.has("object"))
            {
                // The object key is optional; obj stays null when the content lacks it.
                obj = content.get("object");
            }
            ParseResult(req, obj);
        }

    }

    void ParseResult(string reqString, object obj)
    {
        switch (reqString)
        {
            // Each array entry is a comma-separated role string. It is split, parsed into a role
            // and added to the summoner's active roles.
            case "deblockAllHero":
                {
                    JSONArray roleStrArray = obj as JSONArray;
                    for (int i = 0; i < roleStrArray.length(); ++i)
                    {
                        string[] roleStr = roleStrArray.getString(i).Split(',');
                        RoleData data = RoleData.ParseRoleData(GameData.instance.summoner, roleStr);
                        GameData.instance.summoner.AddActiveRole(data);
                    }
                    break;
                }
            case "testmode":
                {
                    GameData.instance.summoner.battleRecord.openAllBarrier = true;
                    break;
                }
            case "openGoldAdventrue":
                {
                    MainThread.instance.nguiManager.qiyuAgent.SendGetAll();
                    break;
                }
            case "resetbarrier":
                {
                    UILevelAgent.SendRequstSceneProgress();
                    break;
                }
            // Item and FuWen grants both refresh the same rune view.
            case "addItem":
            case "addFuWen":
                {
                    MainThread.instance.nguiManager.runeAgent.CheckShow(null, false);
                    break;
                }
            case "fightWithId":
                {
                    m_pvpTestData = SummonerDataParse.ParseBattle((JSONObject)obj);
                    if (m_pvpTestData != null)
                    {
                        MainThread.instance.ChangeLevel("test_play_CrossServerPVP", null);
                    }
                    break;
                }
        }
    }
}
