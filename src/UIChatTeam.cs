using UnityEngine;
using JALVIVO;

/// <summary>
/// The team tab of the chat: the team calls kept by the chat agent (newest last), each as
/// "name: invites you into [level] — click to enter", the click joining that player's team.
/// A team call: {id, name, iconId, content = the team room id}.
/// </summary>
public class UIChatTeam : MonoBehaviour
{
    public NGUISymbolText symbolText;
    public UIChatPanel chatPanel;

    public void Init()
    {
        symbolText.Clear();
        JSONArray calls = MainThread.instance.nguiManager.chatAgent.teamChatCacheArrayOther;
        for (int i = 0; calls != null && i < calls.Count(); i++)
        {
            JSONObject call = calls.getJSONObject(i);
            string line = GetLine(call);
            if (line != null)
            {
                symbolText.Append(line);
            }
        }
        symbolText.autoScroll = NGUISymbolText.AutoScrollType.AUTO_BOTTOM;
    }

    static string GetLine(JSONObject call)
    {
        if (!call.has("id") || !call.has("content"))
        {
            return null;
        }
        long roleid = call.getLong("id");
        string name = call.has("name") ? call.getString("name").Replace("#", "##") : string.Empty;
        string room = call.getString("content");
        MapLevelInfo level = MapLevelInfo.Get(room);
        ConfigTeam.TeamInstance team = ConfigTeam.instance.getTeamInstance(room);
        string invite = (level != null && team != null)
            ? StrUtil.GetStr("邀请您进入【{0}】({1}-{2})级", level.levelName, team.openLevel, team.commendatoryLevel)
            : string.Empty;
        string click = StrUtil.GetStr("【点击进入】");
        return "#y0#c34e3c1" + name + "#c929292:" + invite + "#cff8840#h" + click + "{team_player=" + roleid + "[no]}#h#r";
    }
}
