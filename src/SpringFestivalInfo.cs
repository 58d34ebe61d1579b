/*
 * Loads the static activity config from two CSV files into static dictionaries, one keyed by ring
 * id and one by sub-task id, and answers lookups on them. Init must run before ReturnMission or
 * ReturnOneMisson, because both only read the dictionaries and give null for an unknown or null
 * id. m_huanCount counts distinct ring ids and feeds the panel's progress bar. IsCanGo checks the
 * player's level and stage progress against a sub-task's unlock rule.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpringFestivalInfo
{
    public class SpringMission
    {
        public string m_id;
        public string m_des;
        public string[] m_missonList;
        public string m_rewardId;
        public string ui_itemIcon;
    }

    public class SpringOneMission
    {
        public string m_idT;
        public string m_desT;
        public bool m_canCost;
        public int m_costNum;
        public string m_rewardId;
        public int m_missonSon;
        public string m_activateGo;
    }

    private static Dictionary<string, SpringMission> springMissionDic = new Dictionary<string, SpringMission>();
    private static Dictionary<string, SpringOneMission> springOneDic = new Dictionary<string, SpringOneMission>();
    public static int m_huanCount;
    public static void Init()
    {
        // Clearing lets a repeated Init start from empty instead of keeping earlier rows.
        springMissionDic.Clear();
        springOneDic.Clear();
        Csv.CsvReader cr = new Csv.CsvReader();
        cr.LoadURL("Data/Config/SpringTask.csv", ',', false, true);
        int n = 0;
        m_huanCount = 0;
        for (int i = 0; i < cr.getYCount(); i++)
        {
            n = 0;
            SpringMission spring = new SpringMission();
            spring.m_id = cr.getStr(i, n++);
            spring.m_des = cr.getStr(i, n++);
            string str = cr.getStr(i, n++);
            // Trimming the trailing comma keeps Split from producing an empty last id; for
            // example, "a,b," becomes ["a","b"].
            spring.m_missonList = str.TrimEnd(new char[] { ',' }).Split(new char[] { ',' });
            spring.m_rewardId = cr.getStr(i,n++);
            // Two columns between the reward id and the icon name are skipped.
            n++;
            n++;
            spring.ui_itemIcon = cr.getStr(i, n++);
            // When an id repeats, the first row is kept and the count is not increased.
            if (!springMissionDic.ContainsKey(spring.m_id))
            {
                springMissionDic.Add(spring.m_id, spring);
                m_huanCount++;
            }
        }

        Csv.CsvReader cr1 = new Csv.CsvReader();
        cr1.LoadURL("Data/Config/SpringTaskConfig.csv", ',', false, true);
        for (int i = 0; i < cr1.getYCount(); i++)
        {
            n = 0;
            SpringOneMission one = new SpringOneMission();

            one.m_idT = cr1.getStr(i, n++);
            one.m_desT = cr1.getStr(i, n++);
            one.m_canCost = cr1.getBool(i, n++);
            one.m_costNum = cr1.getInt(i, n++);
            one.m_rewardId = cr1.getStr(i, n++);
            // One column between the reward id and the task-type value is skipped.
            n++;
            one.m_missonSon = cr1.getInt(i, n++);
            one.m_activateGo = cr1.getStr(i, n++);
            if (!springOneDic.ContainsKey(one.m_idT))
            {
                springOneDic.Add(one.m_idT, one);
            }
        }
    }

    public static SpringMission ReturnMission(string id)
    {
        if (id == null)
        {
            return null;
        }
        SpringMission mission = null;
        if (springMissionDic.TryGetValue(id, out mission))
        {
            return mission;
        }
        return mission;
    }

    public static SpringOneMission ReturnOneMisson(string id)
    {
        if (id == null)
        {
            return null;
        }
        SpringOneMission mission = null;
        if (springOneDic.TryGetValue(id, out mission))
        {
            return mission;
        }
        return mission;
    }

    /// <summary>
    /// m_activateGo is read as two parts split by "|". For example, "20|105" needs level 20 or more
    /// and a current node of at least 105. The node comes from the elite or the normal record,
    /// depending on the event type of m_missonSon. A value that does not split into exactly two
    /// parts means no requirement.
    /// </summary>
    public static bool IsCanGo(SpringOneMission missionOne)
    {
        MissionConfig.EventType type = SevenJobGoTo.GetEvrntType(missionOne.m_missonSon);
        string m_currentFuNum = string.Empty;
        if (type == MissionConfig.EventType.GoEliteCheckpointMap)
            m_currentFuNum = GameData.instance.summoner.battleRecord.GetCurrentLevelHardNode(false);
        else
            m_currentFuNum = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(false);
        int m_level = (int)GameData.instance.summoner.level;
        string[] mm = missionOne.m_activateGo.Split('|');

        if (mm.Length == 2)
        {
            if (m_level < int.Parse(mm[0]) || int.Parse(m_currentFuNum) < int.Parse(mm[1]))
            {
                return false;
            }
        }

        return true;
    }
}
