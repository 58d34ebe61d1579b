/*
 * Keeps the client's copy of the treasure-hunt task list and keeps the adventure panel and the
 * war-studio flag in step with server data. The constructor hands the agent to
 * AdventureNetMessage. The methods that take JSON rewrite the shared AdventureData and, except for
 * the push handler, end in CheckFlagState. IsRefresh is set by sweep callbacks before they request
 * data; it makes the next OpenAdventurePanel update the panel that is already open instead of
 * showing it again. AdventureData turns the JSON task array into SeekTask objects ordered by
 * SortDetail.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIAdventureAgent
{
    /// <summary>
    /// Set only by InitPanel. RefreshAdventurePanel, RefreshDataByGetReward and the IsRefresh
    /// branch of OpenAdventurePanel all call it directly, so the panel must be registered before
    /// any of them runs.
    /// </summary>
    public UIAdventurePanel nowXunbaoPanel;
    /// <summary>
    /// Null until the first OpenAdventurePanel. The refresh, reward and push handlers dereference
    /// it, while CheckFlagState does nothing and returns false while it is null.
    /// </summary>
    private AdventureData nowAdventureData;

    public Action<WarStudioBossType> fun;
    /// <summary>
    /// Set to true when a level is entered from the adventure UI. BackAdventurePanel uses it up
    /// once, so the boss panel is reopened at most once per entry.
    /// </summary>
    public bool isAdventureBack;
    public bool isAdLastPanel;
    //是否是探索出来的战斗
    public bool isFighting;
    /// <summary>
    /// One-shot switch that OpenAdventurePanel reads and clears; it is set before a data request
    /// whose reply should only refresh the open panel.
    /// </summary>
    public bool IsRefresh;
    public UIAdventureAgent()
    {
        Singleton<AdventureNetMessage>.Instance.InitAgent(this);
    }

    public void InitPanel(UIAdventurePanel panel)
    {
        nowXunbaoPanel = panel;
    }

    /// <summary>
    /// 请求探宝数据
    /// </summary>
    public void SendAdventureDataRequest(bool isOpen)
    {
        Singleton<AdventureNetMessage>.Instance.SendGetAdventureDataRequest(isOpen);
    }

    //返回探宝面板
    public void BackAdventurePanel() {
        if (!isAdventureBack) return;
        MainThread.instance.nguiManager.warStudioAgent.SendOpenBossPanel(WarStudioBossType.TreasureHunt);
        isAdventureBack = false;
    }

    public void OpenAdventurePanel(JSONObject json, bool isOpen = false)
    {
        // Every call replaces the stored data with a new object built from the reply, so any task
        // states changed locally by pushes are discarded.
        nowAdventureData = new AdventureData(json.getLong("refreshDate"), json.getInt("refreshNums"), json.getInt("seekNums"), json.getJSONArray("tasks"));
        if (!IsRefresh)
        { 
            // The panel is shown only when the war-studio panel exists and is active, or when the
            // caller passed isOpen; otherwise the data is just stored and the flag is checked.
            if ((MainThread.instance.nguiManager.warStudioAgent.warStutioPanel != null && MainThread.instance.nguiManager.warStudioAgent.warStutioPanel.gameObject.activeSelf) || isOpen) 
            {
                
                MainThread.instance.nguiManager.SetOffsetZ(true, -500);

                UIPanelBase.Show<UIAdventurePanel>(nowAdventureData,UIPanelSkipDepthControl.isImmed);
                // The immediate-depth switch is spent on this one Show call and reset at once.
                UIPanelSkipDepthControl.isImmed = false;
            }
        }
        else 
        {
            // Cleared before the update, so only the one reply that follows a sweep is treated as
            // a refresh.
            IsRefresh = false;
            nowXunbaoPanel.UpdatePanel(nowAdventureData);
        }

        CheckFlagState();
    }

    public void RefreshAdventurePanel(JSONObject json, bool isAni=true)
    {
        // Only refreshNums and the tasks come from this reply; seekNums keeps its last value.
        nowAdventureData.refreshNums = json.getInt("refreshNums");
        JSONArray tasks = json.getJSONArray("tasks");
        // Unlike SetSeekTaskList, this rebuild filters nothing, so entries in the DoneAward state
        // stay in the list.
        List<AdventureData.SeekTask> tempList = new List<AdventureData.SeekTask>();
        for (int i = 0; i < tasks.Count(); i++)
        {
            JSONObject obj = tasks.getJSONObject(i);
            AdventureData.SeekTask temp = new AdventureData.SeekTask();
            temp.Init(obj.getString("barrierId"), obj.getInt("nums"), obj.getInt("id"), obj.getJSONArray("items"), i);
            tempList.Add(temp);
        }

        nowAdventureData.seekTaskList.Clear();
        nowAdventureData.seekTaskList.AddRange(tempList);
        nowAdventureData.seekTaskList.Sort(AdventureData.SortDetail);


        // The next automatic refresh time is worked out locally as server time plus the whole
        // minutes in the Seek:cron config entry, so content "30" read at 12:00 gives 12:30. If the
        // key is missing or its content is not an integer, an error is logged and refreshDate
        // keeps its old value.
        int refreshMinute = 0;
        if (SeekConfigLoad.seekConfigDic.ContainsKey("Seek:cron"))
        {
            if (int.TryParse(SeekConfigLoad.seekConfigDic["Seek:cron"].content, out refreshMinute))
            {
                nowAdventureData.refreshDate = ServerTimeSynch.GetServerTime().AddMinutes(refreshMinute);
            }
            else
            {
                Debuger.LogError("Config_xunbao.csv配置表探宝任务自动刷新时间内容需要为整数，配置出错");
            }
        }
        else 
        {
            Debuger.LogError("Config_xunbao.csv配置表没有'探宝任务自动刷新时间(分钟)'的说明");
        }
       
        nowXunbaoPanel.RefreshPanelData(nowAdventureData, isAni);
        CheckFlagState();
    }

    public void RefreshDataByGetReward(JSONObject json)
    {
        string barrierId = json.getString("barrierId");
        JSONArray tasks = json.getJSONArray("tasks");

        // Only the first task whose barrierId matches is handled. The break right after Remove
        // stops the foreach before it can continue over the changed list.
        foreach (AdventureData.SeekTask temp in nowAdventureData.seekTaskList)
        {
            if (temp.barrierId == barrierId)
            {
                #region 获得探宝奖励时 加载获得物品的界面
                // During a seek double-reward activity every amount is doubled, so a drop of 5
                // shows as 10.
                int doubleNum = ActivityDoubleReward.haveActivity(DoubleType.SEEK) ? 2 : 1;
                List<string> rewardItemList = UIGetRewardTip.FormRewardListS(SeekTreasureRewardConfigLoad.seekTreasureRewardDic[temp.id].rewardId, doubleNum);
                // Only the first drop item is added, written as itemId|count, so every task must
                // carry at least one drop item.
                rewardItemList.Add(temp.dropItemList[0].itemId + "|" + temp.dropItemList[0].itemNum * doubleNum);

                MainThread.instance.nguiManager.SetOffsetZ(true, -500);

                MainThread.instance.nguiManager.ShowPanel(UIPanelName.GetPanelName(UIPanelName.PanelNameType.PANEL_GETREWARD_NEW), rewardItemList, false);
                #endregion

                nowAdventureData.seekTaskList.Remove(temp);
                break;
            }
        }

        // The tasks array in the reply is used only once the last local task is claimed; until
        // then the local list, minus the claimed task, is kept.
        if (nowAdventureData.seekTaskList.Count == 0)
        {
            
            nowAdventureData.RefreshSeekTaskList(tasks);
        }

        nowXunbaoPanel.RefreshPanelData(nowAdventureData, false);
        CheckFlagState();
    }

    /// <summary>
    /// Marks the first matching task as level cleared. It calls neither the panel nor
    /// CheckFlagState, so the flag changes only on the next call that checks it.
    /// </summary>
    public void GetChangeDataByPush(string barrierId)
    {
        foreach (AdventureData.SeekTask temp in nowAdventureData.seekTaskList)
        {
            if (temp.barrierId == barrierId)
            {
                temp.taskState = AdventureData.SeekTask.TaskState.DoneGuanQia;
                break;
            }
        }
  
    }

    /// <summary>
    /// Returns true if any task is in DoneGuanQia. It shows or hides the treasure-hunt flag to
    /// match, but only while the main-city agent exists.
    /// </summary>
    public bool CheckFlagState()
    {
        bool showFlag = false;
        if (nowAdventureData != null)
        {
            foreach (AdventureData.SeekTask temp in nowAdventureData.seekTaskList)
            {
                if (temp.taskState==AdventureData.SeekTask.TaskState.DoneGuanQia)
                {
                    showFlag = true; break;
                }
            }

            UIMainCityAgent mainAgent = MainThread.instance.nguiManager.mainCityAgent;
            if (mainAgent != null)
            {
                if (showFlag)
                    MainThread.instance.nguiManager.warStudioAgent.ShowWarStudioFlag(WarStudioBossType.TreasureHunt);
                else
                    MainThread.instance.nguiManager.warStudioAgent.HideWarStudioFlag(WarStudioBossType.TreasureHunt);
            }
        }
        return showFlag;
    }
}

public class AdventureData
{
    public DateTime refreshDate;
    public int refreshNums;
    public int seekNums;
    public List<SeekTask> seekTaskList = new List<SeekTask>();

    public AdventureData(long refreshDate, int refreshNums, int seekNums, JSONArray array)
    {
        this.refreshDate = UIHelper.JavaTicks2DateTime(refreshDate);
        this.refreshNums = refreshNums;
        this.seekNums = seekNums;
        SetSeekTaskList(array);
    }

    public void RefreshSeekTaskList(JSONArray array)
    {
        seekTaskList.Clear();
        SetSeekTaskList(array);
    }

    /// <summary>
    /// Appends without clearing and skips DoneAward entries, which is why RefreshSeekTaskList
    /// clears the list first. The position i in the array becomes each task's index, which
    /// SortDetail uses to break ties.
    /// </summary>
    private void SetSeekTaskList(JSONArray array)
    {
        for (int i = 0; i < array.Count(); i++)
        {
            JSONObject obj = array.getJSONObject(i);
            SeekTask temp = new SeekTask();
            temp.Init(obj.getString("barrierId"), obj.getInt("nums"), obj.getInt("id"), obj.getJSONArray("items"), i);
            if (temp.taskState!=SeekTask.TaskState.DoneAward)
            {
                seekTaskList.Add(temp);
            }   
        }

        seekTaskList.Sort(SortDetail);
    }

    /// <summary>
    /// Sorts by nums from high to low, then by array index from low to high. A task with nums 1
    /// comes before one with 0, and two tasks with 0 keep their array order (index 2 before index
    /// 5).
    /// </summary>
    public static int SortDetail(SeekTask a, SeekTask b)
    {
        if (b.nums != a.nums)
        {
            return b.nums - a.nums;
        }
        return a.index - b.index;
    }
    public class SeekTask 
    {
        public int index;
        public string barrierId;
        public int nums;
        public TaskState taskState;
        public int id;
        public struct dropItemStruct
        {
            public string itemId;
            public int itemNum;
            public void Init(string itemId, int itemNum)
            {
                this.itemId = itemId;
                this.itemNum = itemNum;
            }
        }
        public List<dropItemStruct> dropItemList = new List<dropItemStruct>();

        public enum TaskState
        { 
            NoDoGuanQia=0,
            DoneGuanQia=1,
            DoneAward=-1
        }
        public void Init(string barrierId, int nums, int id, JSONArray itemIdList, int index)
        {
            this.barrierId = barrierId;
            this.nums = nums;
            // The state is nums cast directly to TaskState, so a nums of 1 means the level is
            // cleared, 0 means it is not, and -1 means the reward has been taken.
            taskState = (TaskState)nums;
            this.id = id;
            dropItemList.Clear();
            for(int i = 0; i < itemIdList.Count();i++)
            {
                JSONObject obj = itemIdList.getJSONObject(i);
                dropItemStruct temp;
                temp= new dropItemStruct();
                // Item ids arrive as integers and are stored as strings.
                temp.Init(obj.getInt("id").ToString(), obj.getInt("nums"));
                dropItemList.Add(temp);
            }
            this.index = index;
        }
    }
}
