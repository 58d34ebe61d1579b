/*
 * Holds the player's seven-day task state from the server and the static seven-day task table read
 * from a CSV file. `Init` reads the end time, the current day and the job list. It then works out
 * whether the main-city icon and flag should show, from the job statuses and the table's day of
 * each job. The static `SevenDaysInfo.Init` must run first, because `IsGetReward` looks up each
 * job's day through `GetInfo`. The table is indexed by id and by day, and the day lists are handed
 * out sorted by sub-event and then numeric id.
 */
using System;
using System.Collections.Generic;

public class SevenDaysData{
    public class JobsState
    {
        public string jobId;
        public string progress;
        public int status;
    }  

    public DateTime m_timeEnd;
    public int m_day;
    private bool showIcon = false;
    private Dictionary<string, JobsState> m_jobsDic = new Dictionary<string, JobsState>();
    public SevenDaysData() {
    
    }
    /// <summary>
    /// The order matters: `InitPanel` must fill `m_jobsDic` before `IsShowIcon` and `IsShowFlag`
    /// run, since both read the job statuses it stores.
    /// </summary>
    public void Init(JSONObject json) {
        long endDate = json.getLong("endDate");
        m_day = json.getInt("day");
        m_timeEnd = UIHelper.JavaTicks2DateTime(endDate);

        JSONArray jobListArr = json.getJSONArray("jobList");
        InitPanel(jobListArr);
        IsShowIcon();
        IsShowFlag();

    }
    //初始化面板上的信息
    public void InitPanel(JSONArray jsonArr) {
            // Rebuilds the job map from scratch, so jobs missing from the new array are dropped.
            // Entries with an empty `jobId` are skipped, and for a duplicate `jobId` the first
            // entry wins.
            m_jobsDic.Clear();
            for (int i = 0; i < jsonArr.Count(); i++) {
                JSONObject json = jsonArr.getJSONObject(i);
                JobsState eachJobs = new JobsState();
                eachJobs.jobId = json.getString("jobId");
                eachJobs.progress = json.getString("progress");
                eachJobs.status = json.getInt("status");
                if (!string.IsNullOrEmpty(eachJobs.jobId) && !m_jobsDic.ContainsKey(eachJobs.jobId)) {
                    m_jobsDic.Add(eachJobs.jobId,eachJobs);
                }
                
            }
    }
    //返回某个任务的状态
    public int ReturnJobsState(string id) {
        int stateId = 0;
        JobsState serverEvent;
        if (m_jobsDic.TryGetValue(id, out serverEvent)) {
            return serverEvent.status;
        }

        return stateId;
    }

    /// <summary>
    /// Unknown ids give an empty string rather than null.
    /// </summary>
    public string ReturnJobsProgress(string id) {
        string jobProgress = string.Empty;
        JobsState serverEvent;
        if (m_jobsDic.TryGetValue(id, out serverEvent))
        {
            return serverEvent.progress;
        }

        return jobProgress;
    }

//改变某个事件的状态
public void ChangeEventState(string id, int status) {
        foreach (var eachJobs in m_jobsDic) {
            if (eachJobs.Value.jobId == id) {
                eachJobs.Value.status = status;
            }
        }
    }

    //是否该显示图标
    public bool IsShowIcon(bool isFirst) {
        return showIcon;
    }

    /// <summary>
    /// The icon is hidden only when no status-2 job is unlocked and the server time has reached
    /// `m_timeEnd`. In every other case it is shown. Both branches call `CheckShow` so the main
    /// city re-reads `showIcon`.
    /// </summary>
    public void IsShowIcon() {
        DateTime serverTime = ServerTimeSynch.GetServerTime();
        if (!IsGetReward() && serverTime >= m_timeEnd) {
            UnityEngine.Debug.Log("***********隐藏七日图标");
            showIcon = false;
            MainThread.instance.nguiManager.mainCityAgent.CheckShow(SystemManager.SystemEnum.SevenDays);
        } else {
            UnityEngine.Debug.Log("***********显示七日图标");
            showIcon = true;
            MainThread.instance.nguiManager.mainCityAgent.CheckShow(SystemManager.SystemEnum.SevenDays);
        }


    }

    private bool IsCanGetFinish() {
        foreach (var eachJobs in m_jobsDic)
        {
            if (eachJobs.Value.status == 2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows the main-city flag while at least one status-2 job belongs to a day already reached,
    /// and hides it otherwise.
    /// </summary>
    public void IsShowFlag() {
        if (IsGetReward())
        {
            MainThread.instance.nguiManager.mainCityAgent.ShowFlag(SystemManager.SystemEnum.SevenDays);
        }
        else
        {
            MainThread.instance.nguiManager.mainCityAgent.HideFlag(SystemManager.SystemEnum.SevenDays);
        }
    }

    /// <summary>
    /// True when some job has status 2 and its configured `jobsDay` is at most `m_day`. For
    /// example, with `m_day` 3, a status-2 job of day 4 does not count.
    /// </summary>
    bool IsGetReward() {
        foreach (var eachJobs in m_jobsDic)
        {
            if (eachJobs.Value.status == 2)
            {
                SevenDaysInfo jobsInfo = SevenDaysInfo.GetInfo(eachJobs.Value.jobId);
                if (jobsInfo.jobsDay <= m_day)
                {
                    return true;
                }
            }
        }
        return false;
    }
    public bool GetRuneHintSign() {
        return false;
    }

    /// <summary>
    /// A day is open once it is reached. With `m_day` 3, days 1 to 3 return true and day 4 returns
    /// false.
    /// </summary>
    public bool IsOpenDay(int day){
        if (m_day < day) {
           return false;
        }
        return true;
    }
}


public class SevenDaysInfo {
    public string id;
    public string name;
    public string des;
    public int eventId;
    public string jobsId;
    public int jobsDay;
    public int eventSonId;
    public string activateCondition;
    public string rewardsId;
    public string finishCondition;
    public static int m_allDay;
    public static Dictionary<string, SevenDaysInfo> sevenDic = new Dictionary<string, SevenDaysInfo>();
    private static Dictionary<int, List<SevenDaysInfo>> dayDic = new Dictionary<int, List<SevenDaysInfo>>();

    /// <summary>
    /// Clears both indexes and reloads every row. Column order is id, name, des, eventId, jobsId,
    /// jobsDay, eventSonId, activateCondition, rewardsId, finishCondition. `m_allDay` is computed
    /// only after all rows are in.
    /// </summary>
    public static void Init() {

        SevenDaysInfo.sevenDic.Clear();
        dayDic.Clear();
        Csv.CsvReader cr = new Csv.CsvReader();
        cr.LoadURL("Data/Config/sevenJob.csv", ',', false);
        int index = 0;
        for (int i = 0; i < cr.getYCount(); i++) {
            index = 0;
            SevenDaysInfo eachJobs = new SevenDaysInfo();
            eachJobs.id = cr.getStr(i, index++);

            // Rows whose id reads "-1" are logged and skipped before any other column is read.
            if (eachJobs.id == "-1") {
                Debuger.ErrorLog("七日任务表的任务ID出错了");
                continue;
            }
            eachJobs.name = cr.getStr(i, index++);
            eachJobs.des = cr.getStr(i, index++);
            eachJobs.eventId = cr.getInt(i, index++);
            eachJobs.jobsId = cr.getStr(i, index++);
            eachJobs.jobsDay = cr.getInt(i, index++);
            eachJobs.eventSonId = cr.getInt(i, index++);
            eachJobs.activateCondition = cr.getStr(i, index++);
            eachJobs.rewardsId = cr.getStr(i, index++);
            eachJobs.finishCondition = cr.getStr(i, index++);
            if (!string.IsNullOrEmpty(eachJobs.id) && !SevenDaysInfo.sevenDic.ContainsKey(eachJobs.id)) {
                SevenDaysInfo.sevenDic.Add(eachJobs.id, eachJobs);
                AddToDic(eachJobs);
            }
        }
        m_allDay = DayNum();
    }

    /// <summary>
    /// Groups entries by `jobsDay`. The new list is stored only when the day has no list yet, and
    /// the entry is then appended to whichever list is stored.
    /// </summary>
    private static void AddToDic(SevenDaysInfo info) {
        List<SevenDaysInfo> list = new List<SevenDaysInfo>();
        if (!dayDic.ContainsKey(info.jobsDay))
        {
            dayDic.Add(info.jobsDay, list);
        }
        dayDic[info.jobsDay].Add(info);
    }
    //通过ID获取 配置信息
    public static SevenDaysInfo GetInfo(string id) {

        if (id == null)
            return null;
        SevenDaysInfo info = null;
        sevenDic.TryGetValue(id, out info);
        if (info != null)
            return info;
        else
            return null;
    }
    
    /// <summary>
    /// Days outside 1..`m_allDay` get a fresh empty list. Otherwise the stored list is sorted in
    /// place and returned itself, so callers share it.
    /// </summary>
    public static List<SevenDaysInfo> GetInfoDaysList(int day) {
        List<SevenDaysInfo> list = new List<SevenDaysInfo>();
        if (day <=0 || day > m_allDay) {
            return list;
        }
        List<SevenDaysInfo> dayList;
        if (dayDic.TryGetValue(day, out dayList)) {
            dayList.Sort(OrderByThis);
            return dayList ;
        }
        return list;
    }

    /// <summary>
    /// Returns the distinct `eventSonId` values of the day in first-seen order. Because the day
    /// list is sorted, this is ascending order.
    /// </summary>
    public static List<int> EventStype(int day) {
        List<int> listEventNum = new List<int>();
        if (day <= 0 || day >m_allDay){
            return listEventNum;
        }
        List<SevenDaysInfo> infoList = GetInfoDaysList(day);
        for (int i = 0; i < infoList.Count; i++) {
            if (!listEventNum.Contains(infoList[i].eventSonId)) {
                listEventNum.Add(infoList[i].eventSonId);
            }
        }
        return listEventNum;
    }

    public static List<SevenDaysInfo> GetInfoEventList(int eventStype, int day) {
        List<SevenDaysInfo> evenSonList = new List<SevenDaysInfo>();
        List<SevenDaysInfo> infoList = null ;
        infoList = GetInfoDaysList(day);
        foreach(var eachInfo in infoList) {
            if(eachInfo.eventSonId == eventStype) {
                evenSonList.Add(eachInfo);
            }
        }
        return evenSonList;
    }

    /// <summary>
    /// Comparer that puts entries with `eventSonId` 3 ahead of the other entry. Other pairs compare
    /// equal.
    /// </summary>
    private static int PriorityPay(SevenDaysInfo infoOne, SevenDaysInfo infoTwo)
    {
        if (infoOne.eventSonId == 3)
        {
            return -1;
        }
        else if (infoTwo.eventSonId == 3)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns the name of the first entry of that day, in sorted order, whose `eventSonId`
    /// matches, or an empty string if none does.
    /// </summary>
    public static string Name(int eventStype, int day)
    {
        string name = string.Empty;
        List<SevenDaysInfo> infoList = null;
        infoList = GetInfoDaysList(day);
        foreach (var eachInfo in infoList)
        {
            if (eachInfo.eventSonId == eventStype && eachInfo.jobsDay == day)
            {
                return eachInfo.name;
            }
        }
        return name;
    }

    /// <summary>
    /// Orders by `eventSonId`, then by id read as an integer. Ids in the same sub-event must
    /// therefore parse as integers, or `int.Parse` throws.
    /// </summary>
    private static int OrderByThis(SevenDaysInfo infoOne, SevenDaysInfo infoTwo) {
        if (infoOne.eventSonId < infoTwo.eventSonId) {
            return -1;
        } else if (infoOne.eventSonId > infoTwo.eventSonId){
            return 1;
        } else
        {
            if (int.Parse(infoOne.id) < int.Parse(infoTwo.id)) {
                return -1;
            }
            else if (int.Parse(infoOne.id) > int.Parse(infoTwo.id))
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Counts each change of `jobsDay` while walking `sevenDic` in enumeration order. Entries added
    /// day by day, such as days 1,1,2,2,3, give 3.
    /// </summary>
    private static int DayNum() {
        int dayCount = 0;
        int day = 0;
        foreach (var eachInfo in sevenDic) {
            if (eachInfo.Value.jobsDay != day) {
                day = eachInfo.Value.jobsDay;
                dayCount++;
            }
        }
        return dayCount;
    }

    /// <summary>
    /// `activateCondition` is read as "level|stage" only when it splits into exactly two parts.
    /// Other conditions always pass. With "10|5", a level-8 player gets false, as does a level-12
    /// player whose current level node is below 5.
    /// </summary>
    public static bool isActivity(string id) {
        string levelData = GameData.instance.summoner.battleRecord.GetCurrentLevelNode(false);
        int lv = (int)GameData.instance.summoner.level;
        SevenDaysInfo tempInfo = SevenDaysInfo.GetInfo(id);
        string[] str = tempInfo.activateCondition.Split('|');
        if (str.Length == 2)
        {
            if (lv < int.Parse(str[0]) || int.Parse(levelData) < int.Parse(str[1]))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Returns the raw parts of `activateCondition` split on '|', the same parts `isActivity`
    /// compares.
    /// </summary>
    public static string[] PassLevel(string id) {
        SevenDaysInfo tempInfo = SevenDaysInfo.GetInfo(id);
        string[] str = tempInfo.activateCondition.Split('|');
        return str;
    }
}
