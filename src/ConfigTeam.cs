/*
 * Loads the rows of Team.csv into a table of TeamInstance records keyed by roomID, and serves
 * lookups through one shared instance. The constructor only creates an empty table. Init clears
 * the table and then reloads it from the file, so lookups and enumeration find nothing until Init
 * has run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ConfigTeam {
    public class TeamInstance
    {
        public string roomID;
        public int openLevel;
        public int commendatoryLevel;
        public string pictureName1;
        public string pictureName2;
    }

    private ConfigTeam()
    {
        Reset();
    }
    public static ConfigTeam instance = new ConfigTeam();
    
    /// <summary>
    /// Keyed by roomID. When IDs repeat, the first row read is the one kept.
    /// </summary>
    private Dictionary<string, TeamInstance> teamInstance;

    private void Reset()
    {
        teamInstance = new Dictionary<string, TeamInstance>();
    }

    /// <summary>
    /// Returns null rather than throwing when the room ID is not in the table.
    /// </summary>
    public TeamInstance getTeamInstance( string roomID){
        TeamInstance obj;
        if(teamInstance.TryGetValue(roomID,out obj) ) {
            return obj;
        }else{
            return null;
        }
    }

    public Dictionary<string,TeamInstance>.Enumerator getTeamInstanceEnumerator(){
        return teamInstance.GetEnumerator();
    }

    public static void Init() {
        instance.Reset();
        instance.loadTeamConfig();
    }

    void loadTeamConfig()
    {
        Csv.CsvReader reader = new Csv.CsvReader();
        reader.LoadURL("Data/Config/Team.csv", ',', false, true);
        for (int i = 0; i < reader.getYCount(); i++)
        {
            try
            {
                TeamInstance param = new TeamInstance();
                // cfgid moves one column to the right per read, so these reads must stay in the
                // same order as the CSV columns.
                int cfgid = 0;
                param.roomID = reader.getStr(i, cfgid++);
                param.openLevel = reader.getInt(i, cfgid++, 0);
                param.commendatoryLevel = reader.getInt(i, cfgid++, 0);
                param.pictureName1 = reader.getStr(i, cfgid++);
                param.pictureName2 = reader.getStr(i, cfgid++);
                // A repeated roomID is logged and its row skipped, which leaves the earlier row in
                // place.
                if(teamInstance.ContainsKey(param.roomID))
                {
                    Debuger.LogError("Team.csv配置表出错：\"" + param.roomID + "\" 已经存在.");
                    continue;
                }
                teamInstance.Add(param.roomID, param);
            }
            catch (Exception ex)
            {
                // A failing row is logged by its first column, and the loop goes on with the next
                // row.
                Debuger.LogError(string.Format("Team.csv id:{0} error:{1}!", reader.getStr(i, 0), ex.Message));
            }
        }
    }
}
