/*
 * Holds one team as parsed from a server team object: the instance id with its map and team
 * config, the member list, the captain id and, when present, the local player's own entry.
 * ParseTeam builds it. The query methods give the answers TeamAgent relies on when it decides
 * which team panel to open.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamData
{
    public string m_mapLevelID; //队伍副本ＩＤ
    public MapLevelInfo m_mapLevelInfo; //队伍副本静态数据
    public ConfigTeam.TeamInstance m_teamLevelInfo; //队伍静态数据
    public List<TeammateData> m_teammateDataList; //队员列表
    /// <summary>
    /// Set only when a member's uId equals the local summoner's dbid, so null means the player is
    /// not in this team.
    /// </summary>
    public TeammateData m_selfTeammateData; //自己是否在队伍中
    public long m_captainId; //队长Id

    public TeamData() {
    
    }
    public bool IsSelfCaptain() {
        if (m_selfTeammateData != null && m_selfTeammateData.type == TeammateData.TeammateType.Captain) {
            return true;
        }
        return false;
    }

    public bool IsOnlyHasMe() {
        // True only when this player is captain and the list holds exactly one entry, that is, a
        // team of one.
        if (m_selfTeammateData != null && m_selfTeammateData.type == TeammateData.TeammateType.Captain && m_teammateDataList.Count == 1) {
            return true;
        }
        return false;
    }

    //已经加入队伍
    public bool IsHasMe() {
        if (m_selfTeammateData != null) {
            return true;
        }
        return false;
    }

    //是否满员
    public bool IsTeamFull() {
        // Three or more members count as full; a null list counts as not full.
        if (m_teammateDataList != null && m_teammateDataList.Count >= 3) {
            return true;
        }
        return false;
    }

    //等级达到队伍要求的等级
    public bool IsOnLevelCondition(int level) {
        // The comparison is inclusive, so level 25 with openLevel 25 passes. It needs
        // m_teamLevelInfo to be set, as ParseTeam does.
        if ( level >= m_teamLevelInfo.openLevel) {
            return true;
        }
        return false;
    }

    public static TeamData ParseTeam(JSONObject jsonTeam) {
        string mapLevelID = jsonTeam.getString("barrierId");
        MapLevelInfo mapLevelInfo = MapLevelInfo.Get(mapLevelID);
        // Returns null after logging when the map level or its team config is missing, so callers
        // check the result for null.
        if (mapLevelInfo == null) {
            Debuger.LogError("组队队伍信息出错——组队副本不存在：" + mapLevelID);
            return null;
        }
        ConfigTeam.TeamInstance teamLevelInfo = ConfigTeam.instance.getTeamInstance(mapLevelID);
        if (teamLevelInfo == null) {
            Debuger.LogError("组队队伍信息出错——组队副本没有配置关卡：" + mapLevelID);
            return null;
        }

        TeamData teamData = new TeamData();
        teamData.m_mapLevelID = mapLevelID;
        teamData.m_mapLevelInfo = mapLevelInfo;
        teamData.m_teamLevelInfo = teamLevelInfo;
        teamData.m_selfTeammateData = null;
        teamData.m_teammateDataList = new List<TeammateData>();
        JSONArray teammateList = jsonTeam.getJSONArray("teamMemberList");
        // Members keep server order. If several have type 1, the last one becomes captain, and
        // m_captainId stays 0 when none does.
        for (int i = 0; i < teammateList.Count(); i++) {
            JSONObject jsonObj = teammateList.getJSONObject(i);
            TeammateData teammate = new TeammateData();
            teammate.name = jsonObj.getString("name");
            teammate.heroId = jsonObj.getString("currentHeroId");
            teammate.level = jsonObj.getInt("lv");
            teammate.capacity = jsonObj.getInt("fight");
            teammate.type = (TeammateData.TeammateType)jsonObj.getInt("type");
            teammate.teammateID = jsonObj.getLong("uId");
            teammate.hasBattleNum = jsonObj.getInt("transcriptNums");
            teammate.maxBattleNum = jsonObj.getInt("maxNum");
            teamData.m_teammateDataList.Add(teammate);
            if (teammate.type == TeammateData.TeammateType.Captain) {
                teamData.m_captainId = teammate.teammateID;
            }
            if (teammate.teammateID == GameData.instance.summoner.id.dbid) {
                teamData.m_selfTeammateData = teammate;
            }
        }

        return teamData;
    }
}
